using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

/// <summary>
/// A room feature that produces gold or mana: resourcesPerHour accumulate up to capacity (both
/// from its level's configuration) while the room is built. A tap in Main collects the stock into
/// the player's resources, as much as storage takes; the rest stays.
/// </summary>
public class ResourceGenerator : BuildingFeature, IPointerUpHandler
{
    public ResourceManager.ResourceType resourceType;
    public int resourcesPerHour;
    public int capacity;

    // The stock as it was at stockTime (Unix seconds); it grows from there while built.
    private float stock;
    private double stockTime;

    private List<Action<ResourceManager.ResourceType, int>> collectListeners = new List<Action<ResourceManager.ResourceType, int>>();

    void Start() {
        Configure();
        if (stockTime <= 0d) {
            stockTime = Helper.GetDebuggedTimestamp();
        }
    }

    void Update() {
        // Time does not count while the room is still being built.
        double now = Helper.GetDebuggedTimestamp();
        if (isBuilt) {
            stock = GetStock();
        }
        stockTime = now;
    }

    protected override void SetConfigs(int level) {
        GeneratorConfigurations.SetConfigs(this, level);
    }

    public override void StartConstruction() {
        base.StartConstruction();
        stock = 0f;
        stockTime = Helper.GetDebuggedTimestamp();
    }

    /// <summary>
    /// The stock now: what was there at stockTime plus the income since, at most capacity.
    /// </summary>
    public float GetStock() {
        if (!isBuilt) {
            return stock;
        }
        double hours = Math.Max(0d, Helper.GetDebuggedTimestamp() - stockTime) / 3600d;
        return Mathf.Min(capacity, stock + (float)(resourcesPerHour * hours));
    }

    /// <summary>
    /// Restores a saved stock as it was at the given time; the time since then counts.
    /// </summary>
    public void SetLoadedState(float savedStock, double savedTime) {
        stock = Mathf.Max(0f, savedStock);
        stockTime = savedTime > 0d ? savedTime : Helper.GetDebuggedTimestamp();
    }

    public bool CanCollect() {
        return isBuilt && GetStock() >= 1f;
    }

    /// <summary>
    /// Moves the whole units of the stock into the resources, up to the free storage; returns the
    /// amount collected.
    /// </summary>
    public int Collect() {
        if (!CanCollect()) {
            return 0;
        }
        ResourceManager manager = ResourceManager.GetSingleton();
        if (manager == null) {
            return 0;
        }
        stock = GetStock();
        stockTime = Helper.GetDebuggedTimestamp();
        int amount = Mathf.FloorToInt(stock);
        int free = manager.GetFreeCapacity(resourceType);
        if (free <= 0) {
            // Storage is full: the bars say so and the stock waits.
            GameViewData.ReportInsufficientResource(resourceType, StaticGameUtility.GetResource(resourceType), StaticGameUtility.GetResource(resourceType) + amount);
            return 0;
        }
        int collected = manager.AddResource(resourceType, Mathf.Min(amount, free));
        stock -= collected;

        foreach (Action<ResourceManager.ResourceType, int> listener in collectListeners.ToArray()) {
            listener(resourceType, collected);
        }
        SaveGameStateManager saver = SaveGameStateManager.GetSingleton();
        if (saver != null) {
            saver.OnEconomyChanged();
        }
        return collected;
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (currentGameView != GameViewController.GameView.Main) {
            return;
        }
        Collect();
        // The tutorial's generator step ends with a tap on the generator.
        if (TutorialManager.tutorialState == TutorialManager.TutorialState.GoldGeneratorIntroduction) {
            BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => x.OnTutorialObjectiveCompleted());
        }
    }

    public void RegisterResourceCollectListener(Action<ResourceManager.ResourceType, int> listener) {
        if (!collectListeners.Contains(listener)) {
            collectListeners.Add(listener);
        }
    }

    public void RemoveResourceCollectListener(Action<ResourceManager.ResourceType, int> listener) {
        collectListeners.Remove(listener);
    }
}
