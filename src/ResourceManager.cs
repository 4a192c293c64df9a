using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Spends and adds the player's gold, mana and crystals (kept in StaticGameUtility), knows the
/// storage capacity of gold and mana, and offers crystals to cover a shortfall or a wait.
/// Every change is shown through GameViewData and saved with the economy.
/// Crystal prices: a wait costs one crystal per started minute (0 for no wait); a lacking amount
/// of gold or mana costs one crystal per started 100 units.
/// </summary>
public class ResourceManager : MonoBehaviour
{
    public enum ResourceType { GOLD, MANA, CRYSTAL }

    public const int resourcesPerCrystal = 100;
    public const int secondsPerCrystal = 60;

    static ResourceManager singleton;

    // Requests waiting for the player's answer to the crystal prompt, by their callback.
    Dictionary<Action<bool>, KeyValuePair<ResourceType, int>> pending = new Dictionary<Action<bool>, KeyValuePair<ResourceType, int>>();
    Dictionary<ResourceType, int> shownValues = new Dictionary<ResourceType, int>();
    Dictionary<ResourceType, int> shownCapacities = new Dictionary<ResourceType, int>();
    Dictionary<ResourceType, int> ownCapacities = new Dictionary<ResourceType, int>();

    public static ResourceManager GetSingleton() {
        if (singleton == null) {
            singleton = FindObjectOfType<ResourceManager>();
        }
        return singleton;
    }

    void Awake() {
        singleton = this;
    }

    void OnDestroy() {
        if (singleton == this) {
            singleton = null;
        }
    }

    // Values set straight into StaticGameUtility (castle load, loot) reach the bars here too.
    void Update() {
        // Nothing is shown before a castle is loaded, so the labels' first value is the real one.
        if (StaticGameUtility.castleData != null) {
            ReportChanges(false);
        }
    }

    void ReportChanges(bool force) {
        foreach (ResourceType type in Enum.GetValues(typeof(ResourceType))) {
            int value = StaticGameUtility.GetResource(type);
            int capacity = GetCapacity(type);
            int shown, shownCapacity;
            if (!force && shownValues.TryGetValue(type, out shown) && shown == value
                && shownCapacities.TryGetValue(type, out shownCapacity) && shownCapacity == capacity) {
                continue;
            }
            shownValues[type] = value;
            shownCapacities[type] = capacity;
            GameViewData.SetResource(type, value, 0, capacity);
        }
    }

    #region capacity

    /// <summary>
    /// Gold and mana: the sum of every built ResourceStorage of the type (the throne room carries
    /// one for each, its base capacity). Crystals have no cap (int.MaxValue). While
    /// another castle stands in the scene, the own castle's last capacity is kept.
    /// </summary>
    public int GetCapacity(ResourceType type) {
        if (type == ResourceType.CRYSTAL) {
            return int.MaxValue;
        }
        SaveGameStateManager saver = SaveGameStateManager.GetSingleton();
        int known;
        if (saver != null && !saver.IsOwnCastleShown() && ownCapacities.TryGetValue(type, out known)) {
            return known;
        }
        int capacity = 0;
        foreach (ResourceStorage storage in FindObjectsOfType<ResourceStorage>()) {
            if (storage.resourceType == type && storage.isBuilt) {
                capacity += storage.capacity;
            }
        }
        if (saver == null || saver.IsOwnCastleShown()) {
            ownCapacities[type] = capacity;
        }
        return capacity;
    }

    /// <summary>
    /// How much more of the type fits in storage.
    /// </summary>
    public int GetFreeCapacity(ResourceType type) {
        return Mathf.Max(0, GetCapacity(type) - StaticGameUtility.GetResource(type));
    }

    #endregion

    #region spending

    /// <summary>
    /// Spends the amount when there is enough. A shortfall in gold or mana asks the player
    /// (ICrystalUseHandler) whether crystals should cover it; the callback gets the answer. A
    /// shortfall in crystals, or no one to ask, is a no.
    /// </summary>
    public void AsyncTryConsumeResource(ResourceType type, int amount, Action<bool> callback) {
        int have = StaticGameUtility.GetResource(type);
        if (amount <= have) {
            SetResource(type, have - amount);
            callback(true);
            return;
        }
        int lacking = amount - have;
        if (type == ResourceType.CRYSTAL) {
            GameViewData.ReportInsufficientResource(type, have, amount);
            callback(false);
            return;
        }

        int crystalCost = GetCrystalCostForResources(lacking);
        pending[callback] = new KeyValuePair<ResourceType, int>(type, amount);
        bool asked = false;
        GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ICrystalUseHandler>((x, y) => {
            asked = true;
            x.OnPromptCrystalUsage(crystalCost, lacking, type, callback);
        });
        if (!asked) {
            pending.Remove(callback);
            GameViewData.ReportInsufficientResource(type, have, amount);
            callback(false);
        }
    }

    /// <summary>
    /// The player agreed: crystals buy what was lacking and the request is spent.
    /// </summary>
    public void UseCrystalsForResources(int amount, ResourceType type, Action<bool> callback) {
        int crystalCost = GetCrystalCostForResources(amount);
        int crystals = StaticGameUtility.GetResource(ResourceType.CRYSTAL);
        KeyValuePair<ResourceType, int> request = default(KeyValuePair<ResourceType, int>);
        bool known = callback != null && pending.TryGetValue(callback, out request);
        if (callback != null) {
            pending.Remove(callback);
        }
        if (crystals < crystalCost) {
            GameViewData.ReportInsufficientResource(ResourceType.CRYSTAL, crystals, crystalCost);
            if (callback != null) {
                callback(false);
            }
            return;
        }
        SetResource(ResourceType.CRYSTAL, crystals - crystalCost);
        // The bought amount is added and the request spent; without a request it is only added.
        int have = StaticGameUtility.GetResource(type);
        int required = known ? request.Value : 0;
        SetResource(type, Mathf.Max(0, have + amount - required));
        if (callback != null) {
            callback(true);
        }
    }

    public void CancelCrystals(Action<bool> callback) {
        if (callback == null) {
            return;
        }
        KeyValuePair<ResourceType, int> request;
        if (pending.TryGetValue(callback, out request)) {
            pending.Remove(callback);
            GameViewData.ReportInsufficientResource(request.Key, StaticGameUtility.GetResource(request.Key), request.Value);
        }
        callback(false);
    }

    /// <summary>
    /// Pays crystals to skip a wait; no when there are too few.
    /// </summary>
    public void UseCrystalsForTime(double seconds, Action<bool> callback) {
        int cost = GetCrystalCostForTime(seconds);
        int crystals = StaticGameUtility.GetResource(ResourceType.CRYSTAL);
        if (crystals < cost) {
            GameViewData.ReportInsufficientResource(ResourceType.CRYSTAL, crystals, cost);
            callback(false);
            return;
        }
        SetResource(ResourceType.CRYSTAL, crystals - cost);
        callback(true);
    }

    /// <summary>
    /// One crystal per started minute: 0 s costs 0, 1-60 s cost 1, 61 s cost 2.
    /// </summary>
    public static int GetCrystalCostForTime(double seconds) {
        if (seconds <= 0) {
            return 0;
        }
        return Math.Max(1, (int)Math.Ceiling(seconds / secondsPerCrystal));
    }

    /// <summary>
    /// One crystal per started 100 units of gold or mana.
    /// </summary>
    public static int GetCrystalCostForResources(int amount) {
        if (amount <= 0) {
            return 0;
        }
        return (amount + resourcesPerCrystal - 1) / resourcesPerCrystal;
    }

    #endregion

    /// <summary>
    /// Adds gold or mana up to the storage capacity; returns what was added.
    /// </summary>
    public int AddResource(ResourceType type, int amount) {
        int have = StaticGameUtility.GetResource(type);
        int added = type == ResourceType.CRYSTAL ? amount : Mathf.Min(amount, GetFreeCapacity(type));
        if (added <= 0) {
            return 0;
        }
        SetResource(type, have + added);
        return added;
    }

    public void SetResource(ResourceType type, int value) {
        StaticGameUtility.SetResource(type, value);
        ReportChanges(false);
        SaveGameStateManager saver = SaveGameStateManager.GetSingleton();
        if (saver != null) {
            saver.OnEconomyChanged();
        }
    }
}
