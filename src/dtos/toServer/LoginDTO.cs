/*
 * Request payloads for the server. Every class carries clientVersion, and all except LoginDTO and
 * RegisterDTO also carry uid and sessionId through BaseToServerDTO.
 */
namespace dtos.toServer {
	public class VersionedToServerDTO {
		public int clientVersion;
	}

	public class BaseToServerDTO : VersionedToServerDTO {
		public long uid;
		public long sessionId;
	}

	/// <summary>
	/// Empty subclasses send only the inherited version and session fields.
	/// </summary>
	public class CastleLoadDTO : BaseToServerDTO {

	}

	public class CastleSaveDTO : BaseToServerDTO {
		public long castleId;
		public string data;
		public int level;
		public string tutorialProgress;
	}
	
	public class EconomySaveDTO : BaseToServerDTO {
		public long castleId;
		public int gold;
		public int mana;
		public int crystal;
		public string economyData;
	}

	public class ListAttacksDTO : BaseToServerDTO {
		
	}

	public class AttackStartDTO : BaseToServerDTO {
	}

	/// <summary>
	/// Derives from VersionedToServerDTO directly, so login sends a uid and version but no
	/// sessionId.
	/// </summary>
	public class LoginDTO : VersionedToServerDTO {
		public long uid;
	}
	
	public class SelectUsernameDTO : BaseToServerDTO {
		public string username;
	}
	
	/// <summary>
	/// Registration sends only the client version.
	/// </summary>
	public class RegisterDTO : VersionedToServerDTO {
	}

	public class PVELevelCompletedDTO : BaseToServerDTO {
		public dtos.toClient.CastleLoadResultDTO.PVELevelInfo levelInfo;
	}

	public class TutorialProgressSaveDTO : BaseToServerDTO {
		public long castleId;
		public string tutorialProgress;
	}
}
