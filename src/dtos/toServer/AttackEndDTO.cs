/*
 * Plain data fields for an attack's outcome, castle id, gold, mana and stars.
 */
using gameConfig;

namespace dtos.toServer
{
	public class AttackEndDTO: BaseToServerDTO {
		public GameConfigs.Outcome outcome;
		public long castleId;
		public int gold;
		public int mana;
		public int stars;
    }
}
