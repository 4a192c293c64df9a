/// <summary>
/// Sets a TroopTrainer's capacity and allowed units from the Configurations singleton entry
/// matching its BuildingPiece type and the given level.
/// </summary>
public class TrainingConfigurations {
    public TrainingConfigurations() { }
    
    public static void SetConfigs(TroopTrainer trainer, int level) {
        Configurations.TrainingConfiguration configs = Configurations.GetSingleton().GetTrainingConfigurations(trainer.GetComponent<BuildingPiece>().type, level);
        trainer.capacity = configs.capacity;
        trainer.allowedUnits = configs.allowedUnitsArray;
    }
}
