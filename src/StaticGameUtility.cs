using System.Collections.Generic;
using gameConfig;

/// <summary>
/// The player's state for the session: who they are, their castle and economy as loaded or last
/// saved, their resources, PvE progress, battle log and the castle being attacked.
/// </summary>
public static class StaticGameUtility
{
    public class BattleLogLine {
        public string attackerName;
        public long attackerUid;
        public double timestamp;
        public bool isNew;
        public GameConfigs.Outcome outcome;
        public int stolenGold;
        public int stolenMana;
    }

    public class CompletedPVELevel {
        public string levelId;
        public int lootedGold;
        public int lootedMana;
        public int stars;
    }

    /// <summary>
    /// A castle to attack: its construction and the loot it offers.
    /// </summary>
    public abstract class CastleToAttack {
        public SaveGameStateManager.ConstructionData data;
        public string name;
        public int castleLevel;
        public int gold;
        public int mana;
        public int trophy;

        public abstract bool isPve();
    }

    public class PveCastleToAttack : CastleToAttack {
        public string levelId;

        public override bool isPve() {
            return true;
        }
    }

    public class PlayerCastleToAttack : CastleToAttack {
        public long cid;

        public override bool isPve() {
            return false;
        }
    }

    public static string username;
    public static double lastLogin;
    public static int castleLevel = 1;
    public static bool dataLoaded = false;

    public static SaveGameStateManager.ConstructionData castleData;
    public static SaveGameStateManager.EconomyData economyData = new SaveGameStateManager.EconomyData();

    public static List<CompletedPVELevel> completedPVELevels = new List<CompletedPVELevel>();
    public static List<BattleLogLine> battleLog = new List<BattleLogLine>();
    public static bool newBattleLog = false;

    public static CastleToAttack targetCastle;

    static Dictionary<ResourceManager.ResourceType, int> resources = new Dictionary<ResourceManager.ResourceType, int>();

    public static void SetResource(ResourceManager.ResourceType type, int value) {
        resources[type] = value;
    }

    public static int GetResource(ResourceManager.ResourceType type) {
        int value;
        return resources.TryGetValue(type, out value) ? value : 0;
    }

    /// <summary>
    /// Gold and mana stop at the storage capacity (a stock already above it is kept); crystals have
    /// no cap. A negative amount takes away, never below 0.
    /// </summary>
    public static void AddResource(ResourceManager.ResourceType type, int amount) {
        int current = GetResource(type);
        int value = current + amount;
        ResourceManager manager = ResourceManager.GetSingleton();
        if (amount > 0 && manager != null && type != ResourceManager.ResourceType.CRYSTAL) {
            value = System.Math.Min(value, System.Math.Max(current, manager.GetCapacity(type)));
        }
        SetResource(type, System.Math.Max(0, value));
    }
}
