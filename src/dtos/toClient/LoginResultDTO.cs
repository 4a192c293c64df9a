/*
 * Plain data classes for server responses; every one derives from BaseToClientDTO and so carries
 * the failed flag. They hold only public fields and have no behaviour of their own.
 */
namespace dtos.toClient {
	public class BaseToClientDTO {
		public bool failed;
	}

	public class CastleLoadResultDTO : BaseToClientDTO {
		public long castleId;
		public string data;
		public int level;
		public int gold;
		public int mana;
		public int crystal;
		public string economyData;
		public string tutorialProgress;
		/// <summary>
		/// One entry per completed PVE level with the loot taken and stars earned; PVELevelInfo is
		/// also sent back in PVELevelCompletedDTO.
		/// </summary>
		public CastleLoadResultDTO.PVELevelInfo[] completedPVELevels;

		public class PVELevelInfo {
			public string levelId;
			public int lootedGold;
			public int lootedMana;
			public int stars;

		}
	}

	public class AttackStartResultDTO : BaseToClientDTO {
		public long castleId;
		public string playerName;
		public string data;
		public int level;
		public int gold;
		public int mana;
	}

	public class ListAttacksResultDTO : BaseToClientDTO {
		public AttackLog[] attacks;
		
		public class AttackLog {
			public long attackerUid;
			public string attackerName;
			public int stolenGold;
			public int stolenMana;
			public long timestamp;
			public string attackData;
			/// <summary>
			/// Uses the Outcome enum defined in gameConfig.GameConfigs.
			/// </summary>
			public gameConfig.GameConfigs.Outcome outcome;
		}
	}

	public class LoginResultDTO : BaseToClientDTO {
		public long uid;
		public long sessionId;
		public string username;
		public string failReason;
		public long lastLogin;
	}

	public class SelectUsernameResultDTO : BaseToClientDTO {
		public string username;
	}
	
	public class RegisterResultDTO : BaseToClientDTO {
		public long uid;
		public string username;
	}

	public class TestConnectionResultDTO : BaseToClientDTO {
		public bool available;
	}
}
