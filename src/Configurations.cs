/*
 * Loads the game's balance data from four XML text resources the first time it is requested, then
 * serves that data by type and level. The private constructor runs four loaders. Each loader
 * copies a TextAsset into a MemoryStream and deserializes it with XmlSerializer into one of the
 * nested schema classes. The building and troop loaders then flatten each per-type list into a
 * dictionary keyed by building, piece or ammo type. While flattening, they parse comma-separated
 * tag and unit strings into enum lists stored on the same configuration objects. Getters take
 * 1-based levels and read index level - 1 from those lists.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds all loaded data in instance fields. The constructor is private, so outside code reaches an
/// instance only through GetSingleton.
/// </summary>
public class Configurations {

    /// <summary>
    /// Root of the BuildingConfigurations resource. XmlSerializer maps each list to XML elements
    /// named after its field, and each entry pairs one type with its levels.
    /// </summary>
    public class BuildingConfigSchema{
        public List<BuildingSchema> buildings = new List<BuildingSchema>();
    	public List<PieceSchema> pieces = new List<PieceSchema>();
    	public List<StorageSchema> storages = new List<StorageSchema>();
    	public List<GeneratorSchema> generators = new List<GeneratorSchema>();
        public List<ConstructionEnablerSchema> enablers = new List<ConstructionEnablerSchema>();
        public List<DefensiveSchema> defensives = new List<DefensiveSchema>();
        public List<HousingSchema> housings = new List<HousingSchema>();
        public List<TrainingSchema> trainings = new List<TrainingSchema>();
    }

    /// <summary>
    /// Root of the TroopConfigurations resource. Troops and ammos are both keyed by
    /// AerialLauncher.AmmoType, so both can feed trainedConfigurations.
    /// </summary>
    public class TroopConfigSchema{
        public List<TroopSchema> troops = new List<TroopSchema>();
        public List<AmmoSchema> ammos = new List<AmmoSchema>();
    }

    /// <summary>
    /// One building type and its levels in file order: once loaded, the n-th configPerLevel entry
    /// becomes level n of that type.
    /// </summary>
    public class BuildingSchema{
    	public BuildingPiece.BuildingType type;
    	public List<BuildingConfiguration> configPerLevel = new List<BuildingConfiguration>();
    }

    public class PieceSchema{
    	public ConstructionPiece.PieceType type;
    	public List<PieceConfiguration> configPerLevel = new List<PieceConfiguration>();
    }

    public class StorageSchema{
    	public BuildingPiece.BuildingType type;
    	public List<StorageConfiguration> configPerLevel = new List<StorageConfiguration>();
    }

    public class GeneratorSchema{
    	public BuildingPiece.BuildingType type;
    	public List<GeneratorConfiguration> configPerLevel = new List<GeneratorConfiguration>();
    }

    public class ConstructionEnablerSchema{
        public BuildingPiece.BuildingType type;
        public List<ConstructionEnablerConfiguration> configPerLevel = new List<ConstructionEnablerConfiguration>();
    }

    public class DefensiveSchema{
        public BuildingPiece.BuildingType type;
        public List<DefensiveConfiguration> configPerLevel = new List<DefensiveConfiguration>();
    }

    public class HousingSchema{
        public BuildingPiece.BuildingType type;
        public List<HousingConfiguration> configPerLevel = new List<HousingConfiguration>();
    }

    public class TrainingSchema{
        public BuildingPiece.BuildingType type;
        public List<TrainingConfiguration> configPerLevel = new List<TrainingConfiguration>();
    }
    
    public class TroopSchema{
        public AerialLauncher.AmmoType type;
        public List<TroopConfiguration> configPerLevel = new List<TroopConfiguration>();
    }

    public class AmmoSchema{
        public AerialLauncher.AmmoType type;
        public List<AmmoConfiguration> configPerLevel = new List<AmmoConfiguration>();
    }

    /// <summary>
    /// Root of the AudioConfigurations resource. Its list is taken over as read, with no per-type
    /// grouping.
    /// </summary>
    public class AudioSchema{
        public List<AudioEventConfiguration> audioEventConfigurations;
    }

    /// <summary>
    /// Root of the PveLevelConfigs resource. The levels list keeps file order.
    /// </summary>
    public class LevelSchema{
        public List<LevelConfiguration> levels;
    }

    /// <summary>
    /// Created by the first GetSingleton call and reused by every later call.
    /// </summary>
    static Configurations singleton;
    /// <summary>
    /// Per-type level tables. Each list holds a type's levels in the order read, so index 0 is
    /// level 1. A type becomes a key only after at least one level entry has been read for it.
    /// </summary>
    Dictionary<BuildingPiece.BuildingType, List<BuildingConfiguration>> buildingConfigurations = new Dictionary<BuildingPiece.BuildingType, List<BuildingConfiguration>>();
    Dictionary<ConstructionPiece.PieceType, List<PieceConfiguration>> pieceConfigurations = new Dictionary<ConstructionPiece.PieceType, List<PieceConfiguration>>();
    Dictionary<BuildingPiece.BuildingType, List<StorageConfiguration>> storageConfigurations = new Dictionary<BuildingPiece.BuildingType, List<StorageConfiguration>>();
    Dictionary<BuildingPiece.BuildingType, List<GeneratorConfiguration>> generatorConfigurations = new Dictionary<BuildingPiece.BuildingType, List<GeneratorConfiguration>>();
    Dictionary<BuildingPiece.BuildingType, List<ConstructionEnablerConfiguration>> enablerConfigurations = new Dictionary<BuildingPiece.BuildingType, List<ConstructionEnablerConfiguration>>();
    Dictionary<BuildingPiece.BuildingType, List<DefensiveConfiguration>> defensiveConfigurations = new Dictionary<BuildingPiece.BuildingType, List<DefensiveConfiguration>>();
    Dictionary<BuildingPiece.BuildingType, List<HousingConfiguration>> housingConfigurations = new Dictionary<BuildingPiece.BuildingType, List<HousingConfiguration>>();
    Dictionary<BuildingPiece.BuildingType, List<TrainingConfiguration>> trainingConfigurations = new Dictionary<BuildingPiece.BuildingType, List<TrainingConfiguration>>();
    Dictionary<AerialLauncher.AmmoType, List<TroopConfiguration>> troopConfigurations = new Dictionary<AerialLauncher.AmmoType, List<TroopConfiguration>>();
    Dictionary<AerialLauncher.AmmoType, List<AmmoConfiguration>> ammoConfigurations = new Dictionary<AerialLauncher.AmmoType, List<AmmoConfiguration>>();
    /// <summary>
    /// Troop and ammo entries stored under their shared base class, so callers can read cost, time
    /// and size without knowing which kind a type is.
    /// </summary>
    Dictionary<AerialLauncher.AmmoType, List<BaseTrainedConfiguration>> trainedConfigurations = new Dictionary<AerialLauncher.AmmoType, List<BaseTrainedConfiguration>>();
    List<AudioEventConfiguration> audioEventConfigurations = new List<AudioEventConfiguration>();
    List<LevelConfiguration> levelConfigurations = new List<LevelConfiguration>();

    /// <summary>
    /// Runs each loader once. If a resource is missing, its text read throws; malformed XML makes
    /// Deserialize throw. Either exception leaves the constructor before singleton is assigned, so
    /// the next GetSingleton call builds a new instance.
    /// </summary>
    private Configurations(){
        LoadAudioConfigurations();
        LoadBuildingConfigurations();
        LoadTroopConfigurations();
        LoadPveLevelConfigurations();
    }

    /// <summary>
    /// Creates the instance on the first call; later calls return the same object. All callers
    /// therefore share the lists and configuration objects it hands out.
    /// </summary>
    public static  Configurations GetSingleton(){
        if(singleton == null){
            singleton = new Configurations();
        }
        return singleton;
    }

    /// <summary>
    /// Returns the stored list itself, so changes a caller makes are seen by every other caller.
    /// </summary>
    public List<AudioEventConfiguration> GetAudioEventConfigurations(){
        return audioEventConfigurations;
    }

    public List<LevelConfiguration> GetLevelConfigs(){
        return levelConfigurations;
    }

	/// <summary>
	/// Builds a new dictionary mapping every building type to its level 1 entry. Index 0 always
	/// exists, because a type's list is only created when its first level entry is added.
	/// </summary>
	public Dictionary<BuildingPiece.BuildingType, BuildingConfiguration> GetLevelOneConfigs(){
		Dictionary<BuildingPiece.BuildingType, BuildingConfiguration> levelOneConfigs = new Dictionary<BuildingPiece.BuildingType, BuildingConfiguration>();
		foreach(KeyValuePair<BuildingPiece.BuildingType, List<BuildingConfiguration>> buildPair in buildingConfigurations){
			levelOneConfigs.Add(buildPair.Key, buildPair.Value[0]);
		}
		return levelOneConfigs;
	}


    private string GetAudioConfigText(){
        // Resources.Load takes a path inside a Resources folder, without file extension. The
        // result is cast to TextAsset to read its text.
        TextAsset bindata = (TextAsset) Resources.Load("AudioConfigurations");
        return bindata.text;
    }

    /// <summary>
    /// Follows the same pattern as the other loaders. The resource text is written into a
    /// MemoryStream through a StreamWriter, and the deserialized list replaces the field's initial
    /// empty list.
    /// </summary>
    private void LoadAudioConfigurations(){
        XmlSerializer serializer = new XmlSerializer(typeof(AudioSchema));
        using (MemoryStream stream = new MemoryStream())
        {
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(GetAudioConfigText());
            // Flush pushes the buffered text into the stream. Without it, the deserializer could
            // see an empty or cut-off document.
            writer.Flush();
            // Rewind, because writing left the position at the end and Deserialize reads from the
            // current position.
            stream.Position = 0;
            AudioSchema audioSchema = serializer.Deserialize(stream) as AudioSchema;
            audioEventConfigurations = audioSchema.audioEventConfigurations;

        }
    }

    private string GetPveLevelConfigText(){
        TextAsset bindata = (TextAsset) Resources.Load("PveLevelConfigs");
        return bindata.text;
    }

    /// <summary>
    /// Loads PveLevelConfigs the same way. The file's level order is the order GetLevelConfigs
    /// returns.
    /// </summary>
    private void LoadPveLevelConfigurations(){
        XmlSerializer serializer = new XmlSerializer(typeof(LevelSchema));
        using (MemoryStream stream = new MemoryStream())
        {
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(GetPveLevelConfigText());
            writer.Flush();
            stream.Position = 0;
            LevelSchema allLevelConfigurations = serializer.Deserialize(stream) as LevelSchema;
            levelConfigurations = allLevelConfigurations.levels;
        }
    }

    private string GetTroopConfigText(){
        TextAsset bindata = (TextAsset) Resources.Load("TroopConfigurations");
        return bindata.text;
    }

    /// <summary>
    /// Fills troopConfigurations, ammoConfigurations and trainedConfigurations. Levels of a type
    /// are appended in read order. If the same type appears in two troop entries, the second
    /// entry's levels continue the numbering: 3 levels then 2 levels give levels 1 to 5.
    /// </summary>
    private void LoadTroopConfigurations(){
        XmlSerializer serializer = new XmlSerializer(typeof(TroopConfigSchema));
        using (MemoryStream stream = new MemoryStream())
        {
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(GetTroopConfigText());
            writer.Flush();
            stream.Position = 0;
            TroopConfigSchema troopConfigSchema = serializer.Deserialize(stream) as TroopConfigSchema;

            foreach(TroopSchema troopSchema in troopConfigSchema.troops){
                AerialLauncher.AmmoType currentType = troopSchema.type;
                foreach(TroopConfiguration troopConfig in troopSchema.configPerLevel){
                    // Creates the type's lists on its first level. The trained list is created at
                    // the same time, so for troop types both lists line up by index.
                    if(!troopConfigurations.ContainsKey(currentType)){
                        troopConfigurations[currentType] = new List<TroopConfiguration>();
                        trainedConfigurations[currentType] = new List<BaseTrainedConfiguration>();
                    }
                    // An empty string means no preferred targets. Otherwise each comma-separated
                    // piece must be a TargetTag name, or Enum.Parse throws. Split keeps empty
                    // pieces, so a doubled or trailing comma also throws. "A,B" adds two tags in
                    // that order.
                    if(troopConfig.preferredTargets.Length != 0){
                        foreach(string type in troopConfig.preferredTargets.Split(',')){
                            Target.TargetTag? targetTag = (Target.TargetTag?) Enum.Parse(typeof(Target.TargetTag), type);
                            if(targetTag != null){
                                troopConfig.preferredTargetsArray.Add(targetTag.Value);
                            }
                        }
                    }
                    // Same rule for targetTags: empty means none, otherwise every piece must name
                    // a TargetTag.
                    if(troopConfig.targetTags.Length != 0){
                        foreach(string type in troopConfig.targetTags.Split(',')){
                            Target.TargetTag? targetTag = (Target.TargetTag?) Enum.Parse(typeof(Target.TargetTag), type);
                            if(targetTag != null){
                                troopConfig.targetTagsArray.Add(targetTag.Value);
                            }
                        }
                    }
                    // The same object goes into both tables, so the parsed tag lists are also
                    // visible through GetBaseTrainedConfigurations.
                    troopConfigurations[currentType].Add(troopConfig);
                    trainedConfigurations[currentType].Add(troopConfig);
                }
            }

            // Ammo entries fill their own table and share trainedConfigurations with troops, one
            // appended entry per level.
            foreach(AmmoSchema ammoSchema in troopConfigSchema.ammos){
                AerialLauncher.AmmoType currentType = ammoSchema.type;
                foreach(AmmoConfiguration ammoConfig in ammoSchema.configPerLevel){
                    if(!ammoConfigurations.ContainsKey(currentType)){
                        ammoConfigurations[currentType] = new List<AmmoConfiguration>();
                        trainedConfigurations[currentType] = new List<BaseTrainedConfiguration>();
                    }
                    ammoConfigurations[currentType].Add(ammoConfig);
                    trainedConfigurations[currentType].Add(ammoConfig);
                }
            }
        }
    }

	private string GetBuildingConfigText(){
		TextAsset bindata = (TextAsset) Resources.Load("BuildingConfigurations");
        return bindata.text;
	}

	/// <summary>
	/// Fills all eight building-side tables from one resource. Every section appends levels per
	/// type in read order. Only the buildings, defensives and trainings sections also parse a
	/// string field into an enum list.
	/// </summary>
	private void LoadBuildingConfigurations(){
        XmlSerializer serializer = new XmlSerializer(typeof(BuildingConfigSchema));
       
        using (MemoryStream stream = new MemoryStream())
        {
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(GetBuildingConfigText());
            writer.Flush();
            stream.Position = 0;
            BuildingConfigSchema buildingConfigSchema = serializer.Deserialize(stream) as BuildingConfigSchema;

            foreach(BuildingSchema buildingSchema in buildingConfigSchema.buildings){
                BuildingPiece.BuildingType currentType = buildingSchema.type;
                foreach(BuildingConfiguration buildingConfig in buildingSchema.configPerLevel){
                    if(!buildingConfigurations.ContainsKey(currentType)){
                        buildingConfigurations[currentType] = new List<BuildingConfiguration>();
                    }
                    // An empty targetTags means no tags. Otherwise each comma-separated piece must
                    // name a TargetTag, and an empty piece from a stray comma makes Enum.Parse
                    // throw.
                    if(buildingConfig.targetTags.Length != 0){
                        foreach(string type in buildingConfig.targetTags.Split(',')){
                            Target.TargetTag? targetTag = (Target.TargetTag?) Enum.Parse(typeof(Target.TargetTag), type);
                            if(targetTag != null){
                                buildingConfig.targetTagsArray.Add(targetTag.Value);
                            }
                        }
                    }

                    buildingConfigurations[currentType].Add(buildingConfig);
                }
            }
            foreach(PieceSchema pieceSchema in buildingConfigSchema.pieces){
                ConstructionPiece.PieceType currentType = pieceSchema.type;
                foreach(PieceConfiguration pieceConfig in pieceSchema.configPerLevel){
                    if(!pieceConfigurations.ContainsKey(currentType)){
                        pieceConfigurations[currentType] = new List<PieceConfiguration>();
                    }
                    pieceConfigurations[currentType].Add(pieceConfig);
                }
            }
            foreach(StorageSchema storageSchema in buildingConfigSchema.storages){
                BuildingPiece.BuildingType currentType = storageSchema.type;
                foreach(StorageConfiguration storageConfig in storageSchema.configPerLevel){
                    if(!storageConfigurations.ContainsKey(currentType)){
                        storageConfigurations[currentType] = new List<StorageConfiguration>();
                    }
                    storageConfigurations[currentType].Add(storageConfig);
                }
            }
            foreach(GeneratorSchema generatorSchema in buildingConfigSchema.generators){
                BuildingPiece.BuildingType currentType = generatorSchema.type;
                foreach(GeneratorConfiguration generatorConfig in generatorSchema.configPerLevel){
                    if(!generatorConfigurations.ContainsKey(currentType)){
                        generatorConfigurations[currentType] = new List<GeneratorConfiguration>();
                    }
                    generatorConfigurations[currentType].Add(generatorConfig);
                }
            }
            foreach(ConstructionEnablerSchema enablerSchema in buildingConfigSchema.enablers){
                BuildingPiece.BuildingType currentType = enablerSchema.type;
                foreach(ConstructionEnablerConfiguration enablerConfig in enablerSchema.configPerLevel){
                    if(!enablerConfigurations.ContainsKey(currentType)){
                        enablerConfigurations[currentType] = new List<ConstructionEnablerConfiguration>();
                    }
                    enablerConfigurations[currentType].Add(enablerConfig);
                }
            }
            foreach(DefensiveSchema defensiveSchema in buildingConfigSchema.defensives){
                BuildingPiece.BuildingType currentType = defensiveSchema.type;
                foreach(DefensiveConfiguration defensiveConfig in defensiveSchema.configPerLevel){
                    if(!defensiveConfigurations.ContainsKey(currentType)){
                        defensiveConfigurations[currentType] = new List<DefensiveConfiguration>();
                    }
                    // Same parsing rule for a defensive level's preferredTargets: empty means
                    // none, otherwise every piece must be a TargetTag name.
                    if(defensiveConfig.preferredTargets.Length != 0){
                        foreach(string type in defensiveConfig.preferredTargets.Split(',')){
                            Target.TargetTag? targetTag = (Target.TargetTag?) Enum.Parse(typeof(Target.TargetTag), type);
                            if(targetTag != null){
                                defensiveConfig.preferredTargetsArray.Add(targetTag.Value);
                            }
                        }
                    }
                    defensiveConfigurations[currentType].Add(defensiveConfig);
                }
            }
            foreach(HousingSchema housingSchema in buildingConfigSchema.housings){
                BuildingPiece.BuildingType currentType = housingSchema.type;
                foreach(HousingConfiguration housingConfig in housingSchema.configPerLevel){
                    if(!housingConfigurations.ContainsKey(currentType)){
                        housingConfigurations[currentType] = new List<HousingConfiguration>();
                    }
                    housingConfigurations[currentType].Add(housingConfig);
                }
            }
            foreach(TrainingSchema trainingSchema in buildingConfigSchema.trainings){
                BuildingPiece.BuildingType currentType = trainingSchema.type;
                foreach(TrainingConfiguration trainingConfig in trainingSchema.configPerLevel){
                    if(!trainingConfigurations.ContainsKey(currentType)){
                        trainingConfigurations[currentType] = new List<TrainingConfiguration>();
                    }
                    // Empty names are skipped, so an empty allowedUnits allows no unit.
                    foreach(string type in trainingConfig.allowedUnits.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries)){
                        // Each remaining name must be an AmmoType name, or Enum.Parse throws.
                        AerialLauncher.AmmoType? ammoType = (AerialLauncher.AmmoType?) Enum.Parse(typeof(AerialLauncher.AmmoType), type);
                        if(ammoType != null){
                            trainingConfig.allowedUnitsArray.Add(ammoType.Value);
                        }
                    }
                    trainingConfigurations[currentType].Add(trainingConfig);
                }
            }
        }
	}
		
	/// <summary>
	/// Level is 1-based: level 1 reads index 0. A type with no entries throws KeyNotFoundException.
	/// Level 0, or a level above MaxLevel, throws ArgumentOutOfRangeException.
	/// </summary>
	public BuildingConfiguration GetBuildingConfigurations(BuildingPiece.BuildingType type, int level){
		return buildingConfigurations[type][level - 1];
	}

	/// <summary>
	/// Same 1-based lookup and exceptions as GetBuildingConfigurations, over the piece table.
	/// </summary>
	public PieceConfiguration GetPieceConfigurations(ConstructionPiece.PieceType type, int level){
		return pieceConfigurations[type][level - 1];
	}

	public GeneratorConfiguration GetGeneratorConfigurations(BuildingPiece.BuildingType type, int level){
		return generatorConfigurations[type][level - 1];
	}

	public StorageConfiguration GetStorageConfigurations(BuildingPiece.BuildingType type, int level){
		return storageConfigurations[type][level - 1];
	}

    public DefensiveConfiguration GetDefensiveTowerConfigurations(BuildingPiece.BuildingType type, int level){
        return defensiveConfigurations[type][level - 1];
    }

    public HousingConfiguration GetHousingConfigurations(BuildingPiece.BuildingType type, int level){
        return housingConfigurations[type][level - 1];
    }

    public TrainingConfiguration GetTrainingConfigurations(BuildingPiece.BuildingType type, int level){
        return trainingConfigurations[type][level - 1];
    }

    public TroopConfiguration GetTroopConfigurations(AerialLauncher.AmmoType type, int level){
        return troopConfigurations[type][level - 1];
    }

    public AmmoConfiguration GetAmmoConfigurations(AerialLauncher.AmmoType type, int level){
        return ammoConfigurations[type][level - 1];
    }

    /// <summary>
    /// Serves troop and ammo types alike, with the same 1-based level rule.
    /// </summary>
    public BaseTrainedConfiguration GetBaseTrainedConfigurations(AerialLauncher.AmmoType type, int level){
        return trainedConfigurations[type][level - 1];
    }

	/// <summary>
	/// Number of level entries read for the type, which is also the highest level the building
	/// getter accepts. A type with no entries throws KeyNotFoundException.
	/// </summary>
	public int MaxLevel(BuildingPiece.BuildingType type){
		return buildingConfigurations[type].Count;
	}

	/// <summary>
	/// Same count for a construction piece type, matching the highest level GetPieceConfigurations
	/// accepts.
	/// </summary>
	public int MaxLevel(ConstructionPiece.PieceType type){
		return pieceConfigurations[type].Count;
	}
    
    /// <summary>
    /// Reads the enabler's entry at the 1-based buildingLevel and scans its buildingsAllowed list.
    /// The first entry whose type matches gives the amount; an unlisted type yields 0. Example: if
    /// the enabler's level 2 lists the type with amount 3, passing buildingLevel 2 returns 3.
    /// </summary>
    public int GetAllowedBuildingsAmount(BuildingPiece.BuildingType buildingType, int buildingLevel, BuildingPiece.BuildingType typeToCheck){
        List<AllowBuildingConfiguration> buildingsAllowed = enablerConfigurations[buildingType][buildingLevel-1].buildingsAllowed;
        foreach(AllowBuildingConfiguration buildingsAllowedConfig in buildingsAllowed){
            if(buildingsAllowedConfig.type == typeToCheck){
                return buildingsAllowedConfig.amount;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same search as GetAllowedBuildingsAmount, returning maxLevel from the first match, or 0 when
    /// the type is not listed.
    /// </summary>
    public int GetAllowedBuildingsLevel(BuildingPiece.BuildingType buildingType, int buildingLevel, BuildingPiece.BuildingType typeToCheck){
        List<AllowBuildingConfiguration> buildingsAllowed = enablerConfigurations[buildingType][buildingLevel-1].buildingsAllowed;
        foreach(AllowBuildingConfiguration buildingsAllowedConfig in buildingsAllowed){
            if(buildingsAllowedConfig.type == typeToCheck){
                return buildingsAllowedConfig.maxLevel;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same search over piecesAllowed, returning the first matching amount or 0.
    /// </summary>
    public int GetAllowedPiecesAmount(BuildingPiece.BuildingType buildingType, int buildingLevel, ConstructionPiece.PieceType typeToCheck){
        List<AllowPieceConfiguration> piecesAllowed = enablerConfigurations[buildingType][buildingLevel-1].piecesAllowed;
        foreach(AllowPieceConfiguration pieceAllowedConfig in piecesAllowed){
            if(pieceAllowedConfig.type == typeToCheck){
                return pieceAllowedConfig.amount;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same search over piecesAllowed, returning the first matching maxLevel or 0.
    /// </summary>
    public int GetAllowedPiecesLevel(BuildingPiece.BuildingType buildingType, int buildingLevel, ConstructionPiece.PieceType typeToCheck){
        List<AllowPieceConfiguration> piecesAllowed = enablerConfigurations[buildingType][buildingLevel-1].piecesAllowed;
        foreach(AllowPieceConfiguration pieceAllowedConfig in piecesAllowed){
            if(pieceAllowedConfig.type == typeToCheck){
                return pieceAllowedConfig.maxLevel;
            }
        }
        return 0;
    }
	    
	/// <summary>
	/// One PvE level as read from PveLevelConfigs. Each field maps to an XML element of the same
	/// name.
	/// </summary>
	public class LevelConfiguration{
        public string id;
        public string fileName;
        public string name;
        public int gold;
        public int mana;
        public int crystal;
        public int castleLevel;
        public UILevelButton.LevelIconType iconType;
    }

    /// <summary>
    /// One audio event entry, kept exactly as deserialized. Lookup by eventKey happens outside this
    /// class.
    /// </summary>
    public class AudioEventConfiguration{
        public string eventKey;
        public List<string> clipNames;
        public float volume;
        public float volumeVariation;
        public float pitchMod;
        public float pitchVariation;
    }

	/// <summary>
	/// Common stats of one building level. LoadBuildingConfigurations fills targetTagsArray from
	/// the comma-separated targetTags.
	/// </summary>
	public class BuildingConfiguration{
		public int buildingCost;
        public ResourceManager.ResourceType costResource;
		public Helper.TimeToWait buildingTime;
		public int hitPoints;
		public int mass;
		public string targetTags;
        [NonSerialized] public List<Target.TargetTag> targetTagsArray = new List<Target.TargetTag>();
    }

    /// <summary>
    /// One level of a construction piece type, stored in pieceConfigurations with no
    /// post-processing.
    /// </summary>
    public class PieceConfiguration{
        public int buildingCost;
        public int materialMultiplier;
        public int hitpoints;
        public float minForceToCount;
        public float hingeBreakForce;
        public float hingeBreakAngle;
        public float hingeMotorForce;
		public bool onlyVertical;
		public float massPerMeter;
    }

    public class StorageConfiguration{
        public int capacity;
    }

    public class GeneratorConfiguration{
        public int capacity;
        public int incomePerHour;
    }

    /// <summary>
    /// One level of an enabler building: which pieces and buildings it permits, how many of each
    /// and up to what level. The GetAllowed methods query it.
    /// </summary>
    public class ConstructionEnablerConfiguration{
        public List<AllowPieceConfiguration> piecesAllowed = new List<AllowPieceConfiguration>();
        public List<AllowBuildingConfiguration> buildingsAllowed = new List<AllowBuildingConfiguration>();
    }

    /// <summary>
    /// A type appearing more than once in a list only counts through its first entry, because the
    /// GetAllowed searches stop at the first match.
    /// </summary>
    public class AllowPieceConfiguration{
        public ConstructionPiece.PieceType type;
        public int amount;
        public int maxLevel;
    }

    public class AllowBuildingConfiguration{
        public BuildingPiece.BuildingType type;
        public int amount;
        public int maxLevel;
    }

    /// <summary>
    /// preferredTargetsArray is filled from preferredTargets during loading.
    /// </summary>
    public class DefensiveConfiguration{
        public float reloadTime;
        public float maxRange;
        public float minRange;
        public float damage;
        public float splashRadius;
        public bool supportInDirect;
        public bool supportDirect;
        public float explosiveForce;
        public string preferredTargets;
        [NonSerialized] public List<Target.TargetTag> preferredTargetsArray = new List<Target.TargetTag>();
    }

    public class HousingConfiguration{
        public int capacity;
    }

    /// <summary>
    /// allowedUnitsArray holds the AmmoType values parsed from allowedUnits, in string order.
    /// </summary>
    public class TrainingConfiguration{
        public int capacity;
        public string allowedUnits;
        [NonSerialized] public List<AerialLauncher.AmmoType> allowedUnitsArray = new List<AerialLauncher.AmmoType>();
    }

    /// <summary>
    /// Fields common to trained troops and ammo, which lets both sit in trainedConfigurations.
    /// </summary>
    public abstract class BaseTrainedConfiguration{
        public int cost;
        public Helper.TimeToWait buildingTime;
        public int size;
    }

    /// <summary>
    /// Both comma-separated strings are parsed into their matching lists during loading, before the
    /// object is stored.
    /// </summary>
    public class TroopConfiguration : BaseTrainedConfiguration{
        public int hitpoints;
        public float damage;
        public float attackSpeed;
        public float movementSpeed;
        public int attackRange;
        public string preferredTargets;
        [NonSerialized] public List<Target.TargetTag> preferredTargetsArray = new List<Target.TargetTag>();
        public string targetTags;
        [NonSerialized] public List<Target.TargetTag> targetTagsArray = new List<Target.TargetTag>();
        public bool ignoreWalls;
    }

    public class AmmoConfiguration : BaseTrainedConfiguration{
        public int mass;
    }
}
