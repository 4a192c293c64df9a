/*
 * Runs a building's troop training queue: units are paid for in mana, queued within a size
 * capacity, trained one at a time on a timestamp clock, and moved into troop housing when done.
 * Train charges the cost and, on success, QueueTroop adds the unit. Each frame in the building
 * view, Update starts the head unit, completes it once its time passes, and carries the leftover
 * time to the next unit. A trainingStarted of positive infinity means the clock is stopped, and a
 * trainingTimeForCurrent of zero means no unit is prepared. A static list shared by every trainer
 * records which ones wait for housing room, and troopHousingsFull reports whether any does.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using static LoggingHelper;

public class TroopTrainer : BuildingFeature
{

    public Sprite trainIcon;
    public GameObject trainingDialogPrefab;
    private GameObject trainingDialog;
    /// <summary>
    /// Entry 0 is the unit in training, and QueueTroop keeps entries of the same type together.
    /// </summary>
    public List<AerialLauncher.AmmoType> trainingQueue = new List<AerialLauncher.AmmoType>();
    public List<AerialLauncher.AmmoType> allowedUnits = new List<AerialLauncher.AmmoType>();
    public double trainingStarted;
    public int capacity;
    /// <summary>
    /// Build time of the head unit, added to trainingStarted to get its finish time. It is zero
    /// when no unit is prepared.
    /// </summary>
    public float trainingTimeForCurrent;
    public float trainingTimeForEntireQueue;
    /// <summary>
    /// When true, Update copies capacity from a TroopHousing on the same object, and housed units
    /// count against it.
    /// </summary>
    public bool linkCapacityWithHousing = false;
    private TroopHousing linkedTroopHousing;

    public static bool troopHousingsFull = false;
    /// <summary>
    /// Lists trainers whose head unit has no housing room. Update and OnDestroy keep it in step.
    /// </summary>
    private static List<TroopTrainer> cantTrainNewUnits = new List<TroopTrainer>();

    /// <summary>
    /// Runs at construction start, after construction and after an upgrade, so the configuration
    /// follows the current building level.
    /// </summary>
    private void Init()
    {
        int level = GetBuilding().buildingLevel;
        TrainingConfigurations.SetConfigs(this, level);
    }

    public override bool OnClick()
    {
        // Do nothing, prevent building popup window
        return false;
    }

    public override void AfterConstructed()
    {
       Init();
    }

    public override void StartConstruction()
    {
        Init();
    }

    public override void OnUpgradeFinished()
    {
        base.OnUpgradeFinished();
        Init();
        // Restarts the head unit's clock when the upgrade ends, since Update neither starts nor
        // completes units while upgrading.
        trainingStarted = Helper.GetDebuggedTimestamp();
    }

    // Called on building upgrade after upgrade finished
    public void SetupTraining(List<AerialLauncher.AmmoType> queue)
    {
        // Items are appended without a capacity check.
        foreach (AerialLauncher.AmmoType item in queue)
        {
            trainingQueue.Add(item);
        }

        if (GUIViewController.GetSingleton().currentViewMode == GUIViewController.ViewMode.BUILDING)
        {
            PrepareNextItem();
        }
    }
    public void ShowTrainingWindow()
    {
    }

    public void Train(AerialLauncher.AmmoType type)
    {
        // Types outside allowedUnits are ignored. The cost comes from the unit's current troop
        // level, and DoTrain runs once the resource manager reports whether the mana was taken.
        if (allowedUnits.Contains(type))
        {
            var unitConfig = Configurations.GetSingleton().GetBaseTrainedConfigurations(type, UpgradeManager.GetSingleton().GetTroopLevel(type));
            ResourceManager.GetSingleton().AsyncTryConsumeResource(ResourceManager.ResourceType.MANA, unitConfig.cost, ((bool x) => DoTrain(x, type)));
        }
    }

    private void DoTrain(bool successful, AerialLauncher.AmmoType type)
    {
        // Only a successful charge queues the unit, notifies every ITrainUnitHandler and logs.
        if (successful)
        {
            QueueTroop(type);
            GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ITrainUnitHandler>((ITrainUnitHandler x, bool y) => x.OnUnitQueued(type));

            Logger.Log("train_troop", new Dictionary<string, object>{
                {"troop_type", type.ToString()}
            });
        }
    }

    public void Dequeue(AerialLauncher.AmmoType type)
    {
        // Removes only the first entry of that type. If that entry is the head, timing is cleared
        // so Update starts the new head: [A, A, B] minus A leaves [A, B] with the clock stopped.
        for (int i = 0; i < trainingQueue.Count; i++)
        {
            var queueItem = trainingQueue.ElementAt<AerialLauncher.AmmoType>(i);

            if (queueItem == type)
            {
                if (i == 0)
                {
                    // The unit in training is gone, so the next one starts its own time.
                    trainingTimeForCurrent = 0;
                    trainingStarted = double.PositiveInfinity;
                }
                trainingQueue.RemoveAt(i);
                SaveGameStateManager.GetSingleton().OnEconomyChanged();
                UpdateTotalTimeRemaining();
                break;
            }
        }
    }

    public bool HasRoomToTrain(AerialLauncher.AmmoType type)
    {
        // Sums the size of every queued unit at its current level, plus housed units when linked,
        // and allows the new unit if the total stays within capacity. With capacity 20, queued
        // sizes 5 and 5 and 6 housed, 16 are used, so size 4 fits (20) and size 5 doesn't (21).
        int queueSpace = 0;
        foreach (AerialLauncher.AmmoType itemInQueue in trainingQueue)
        {
            var queueItemConfig = Configurations.GetSingleton().GetBaseTrainedConfigurations(itemInQueue, UpgradeManager.GetSingleton().GetTroopLevel(itemInQueue));
            queueSpace += queueItemConfig.size;
        }

        if (linkCapacityWithHousing) {
          // linkedTroopHousing is set only by Update, so Update must already have run once with a
          // housing present.
          queueSpace += linkedTroopHousing.GetHousedCount();
        }

        var unitConfig = Configurations.GetSingleton().GetBaseTrainedConfigurations(type, UpgradeManager.GetSingleton().GetTroopLevel(type));
        if (queueSpace + unitConfig.size <= capacity)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gives the same total as HasRoomToTrain, without adding a new unit.
    /// </summary>
    public int GetUsedCapacity()
    {
        int queueSpace = 0;
        foreach (AerialLauncher.AmmoType itemInQueue in trainingQueue)
        {
            var queueItemConfig = Configurations.GetSingleton().GetBaseTrainedConfigurations(itemInQueue, UpgradeManager.GetSingleton().GetTroopLevel(itemInQueue));
            queueSpace += queueItemConfig.size;
        }

        if (linkCapacityWithHousing) {
          queueSpace += linkedTroopHousing.GetHousedCount();
        }

        return queueSpace;
    }

    private void QueueTroop(AerialLauncher.AmmoType type)
    {
        // Without room, nothing is queued, saved or logged.
        if (HasRoomToTrain(type))
        {
            // If there is an instance of this type enqueued, insert it before the first one, so a
            // type's entries stay together
            // Otherwise add to the rear

            var indexOfFirstMatch = trainingQueue.ToList().IndexOf(type);

            if (indexOfFirstMatch < 0)
            {
                trainingQueue.Add(type);
            } else {
                // Adding A to [A, A, B] gives [A, A, A, B]. The head stays type A, so the unit in
                // training keeps its type.
                var tempQueue = trainingQueue.ToList();
                tempQueue.Insert(indexOfFirstMatch, type);
                trainingQueue = new List<AerialLauncher.AmmoType>(tempQueue);
            }
            
            SaveGameStateManager.GetSingleton().OnEconomyChanged();

            Logger.Log("train_troop_queued", new Dictionary<string, object> {
                {"type", type}
            });
            UpdateTotalTimeRemaining();
        }
    }

    /// <summary>
    /// Expects a non-empty queue. With housing room, the clock starts now and the head's time is
    /// loaded; without it, the clock stops until Update sees room.
    /// </summary>
    private void StartTraining(){
        if (TroopHousing.HasRoom(trainingQueue[0]))
        {
            trainingStarted = Helper.GetDebuggedTimestamp();
            PrepareNextItem();
        }
        else
        {
            trainingStarted = double.PositiveInfinity;
        }
    }

    /// <summary>
    /// Loads the head unit's build time at its current level, and an empty queue leaves everything
    /// unchanged.
    /// </summary>
    private void PrepareNextItem()
    {
        if (trainingQueue.Count == 0)
        {
            return;
        }

        AerialLauncher.AmmoType type = trainingQueue[0];
        var unitConfig = Configurations.GetSingleton().GetBaseTrainedConfigurations(type, UpgradeManager.GetSingleton().GetTroopLevel(type));

        trainingTimeForCurrent = unitConfig.buildingTime.ToInt();
        UpdateTotalTimeRemaining();
    }

    private void OnDestroy()
    {
        base.OnDestroy();
        // Leaving the shared list keeps a destroyed trainer from holding troopHousingsFull true.
        if (cantTrainNewUnits.Contains(this))
        {
            cantTrainNewUnits.Remove(this);
        }
    }

    void UpdateTotalTimeRemaining()
    {
        // Totals the build time of every queued entry, head included, before the elapsed time is
        // subtracted.
        trainingTimeForEntireQueue = 0;
        for (int i = 0; i < trainingQueue.Count; i++)
        {
            var unitConfig = Configurations.GetSingleton().GetBaseTrainedConfigurations(trainingQueue[i], UpgradeManager.GetSingleton().GetTroopLevel(trainingQueue[i]));

            trainingTimeForEntireQueue += unitConfig.buildingTime.ToInt();
        }

        // Subtracts the time already spent on the head unit, e.g. queue total 60 s, started 15 s
        // ago, gives 45; a stopped clock (infinity) subtracts nothing.
        trainingTimeForEntireQueue -= trainingStarted == double.PositiveInfinity ? 0 : Mathf.RoundToInt((float)(Helper.GetDebuggedTimestamp() - trainingStarted));
    }

    void Update()
    {
        // The housing is looked up each frame until found, and capacity then follows the housing's
        // capacity.
        if (linkCapacityWithHousing) {
            // Temporary caching of housing
            if (linkedTroopHousing == null) {
                linkedTroopHousing = this.GetComponent<TroopHousing>();
            }

            if (linkedTroopHousing == null) {
                Debug.LogError("No troop housing to link!");
            } else {
                capacity = linkedTroopHousing.capacity;
            }
        }

        // Remove returns true only if this trainer was listed, so the flag is recomputed just in
        // that case.
        if (trainingQueue.Count == 0 && cantTrainNewUnits.Remove(this))
        {
            // An emptied queue no longer waits for room in housing.
            troopHousingsFull = cantTrainNewUnits.Count > 0;
        }

        // Training advances only in the building view. Because trainingStarted is a timestamp,
        // time spent elsewhere still counts once it resumes.
        if (trainingQueue.Count == 0 ||
            GUIViewController.GetSingleton().currentViewMode != GUIViewController.ViewMode.BUILDING)
        {
            return;
        }

        // A head without housing room marks this trainer as waiting, and otherwise it is unmarked.
        if (trainingQueue.Count > 0 && !TroopHousing.HasRoom(trainingQueue[0]))
        {
            if (!cantTrainNewUnits.Contains(this))
            {
                cantTrainNewUnits.Add(this);
            }
        }
        else
        {
            if (cantTrainNewUnits.Contains(this))
            {
                cantTrainNewUnits.Remove(this);
            }
        }

        // Counts the shown total down by the frame time.
        trainingTimeForEntireQueue -= Time.deltaTime;

        troopHousingsFull = cantTrainNewUnits.Count > 0;

        var now = Helper.GetDebuggedTimestamp();

        // While upgrading, nothing starts or completes.
        if (isUpgrading)
        {
            return;
        }

        // With no head prepared, this starts it now, or stops the clock if housing is full.
        if (trainingTimeForCurrent == 0 && trainingQueue.Count > 0)
        {
            StartTraining();
        }

        // A stopped clock restarts as soon as the head unit fits.
        if (trainingStarted == double.PositiveInfinity && TroopHousing.HasRoom(trainingQueue[0]))
        {
            trainingStarted = now;
            PrepareNextItem();
        }

        // Completes the head once its finish time has passed. A stopped clock never passes,
        // because infinity plus any time stays infinite.
        if (trainingStarted + trainingTimeForCurrent < now)
        {
            AerialLauncher.AmmoType itemTrained = trainingQueue[0]; // For logging purposes
            trainingQueue.RemoveAt(0);
            TroopHousing.House(itemTrained);
            Logger.Log("train_troop_completed", new Dictionary<string, object> {
                {"type", itemTrained}
            });
            if (trainingQueue.Count > 0 && TroopHousing.HasRoom(trainingQueue[0]))
            {
                // The next unit starts when the last was due, not now, and the recursive Update
                // completes further overdue units in the same frame. With 10 s units started at
                // 100 and now 135, units finish at 110, 120 and 130, and the next is due at 140.
                trainingStarted += trainingTimeForCurrent;
                PrepareNextItem();
                Update();
            }
            else
            {
                // An empty queue or a next unit without room returns to the stopped state. If
                // units remain, the next Update calls StartTraining.
                trainingTimeForCurrent = 0;
                trainingTimeForEntireQueue = 0;
                trainingStarted = double.PositiveInfinity;
            }

            SaveGameStateManager.GetSingleton().OnEconomyChanged();
        }
    }

    /// <summary>
    /// Adds the remaining time of the running head to the build time of each other queued unit with
    /// housing room. With the head started at 100 with time 30, now 110, and two more 10 s units:
    /// 20 + 10 + 10 = 40.
    /// </summary>
    public double GetTimeLeft()
    {
        double timeLeft = 0;

        // A stopped clock or an unprepared head adds nothing for the head.
        if (trainingStarted != double.PositiveInfinity && trainingTimeForCurrent > 0)
        {
            timeLeft = trainingStarted + trainingTimeForCurrent - Helper.GetDebuggedTimestamp();
        }

        // The item in progress doesn't count towards the total, nor does a unit without room in
        // housing, which InstantCompleteQueue leaves queued
        bool isFirstTraining = trainingTimeForCurrent > 0;

        foreach (AerialLauncher.AmmoType type in trainingQueue)
        {
            if (isFirstTraining || !TroopHousing.HasRoom(type)) 
            {
                isFirstTraining = false;
                continue;
            }

            var unitConfig = Configurations.GetSingleton().GetBaseTrainedConfigurations(type, UpgradeManager.GetSingleton().GetTroopLevel(type));

            timeLeft += unitConfig.buildingTime.ToInt();
        }

        return timeLeft;
    }

    public void InstantCompleteQueue()
    {
        Logger.Log("train_troop_instantly_completed");
        // Iterates a copy, so entries can be removed during the loop. Remove takes the first entry
        // of that type, which is interchangeable with any other of that type.
        foreach (AerialLauncher.AmmoType type in trainingQueue.ToList())
        {
            // A unit without room in housing stays queued, as in Update.
            if (!TroopHousing.HasRoom(type))
            {
                continue;
            }
            TroopHousing.House(type);
            trainingQueue.Remove(type);
            Logger.Log("train_troop_completed", new Dictionary<string, object> {
                {"type", type}
            });
        }
        // Any units left wait in the stopped state. Update calls StartTraining for them because
        // trainingTimeForCurrent is zero.
        trainingTimeForCurrent = 0;
        trainingTimeForEntireQueue = 0;
        trainingStarted = double.PositiveInfinity;
        SaveGameStateManager.GetSingleton().OnEconomyChanged();
    }

}
