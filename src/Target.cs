/*
 * Keeps a static per-team registry of targetable handlers and answers queries by team and
 * targeting tags. Handlers join and leave through TargetCreated and TargetDestroyed, and the tag
 * queries filter those lists by IsTargetable and by the tags, needing either all of them or any of
 * them. The position-based queries ignore the registry: they scan every game object carrying
 * ITargetHandler, drop those beyond the distance, and check team, tags and targetability on each
 * handler. GetClosestTarget picks the nearest of those results.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine;

/*
  Class to register that something is a valid target for another element to do something to.
*/
public class Target
{
    public enum Team { Attacker, Defender }
    public enum TargetTag {
        Troop,
        Room,
        Defensive,
        Projectile,
        Flying,
        Wall,
        Room_HQ,
        ResourceStorage,
        Light,
        Heavy
    }

    /// <summary>
    /// Holds one list per team, created on first registration and never removed, so a team whose
    /// handlers all left keeps an empty list.
    /// </summary>
    private static Dictionary<Team, List<ITargetHandler>> targets = new Dictionary<Team, List<ITargetHandler>>();

    public static void TargetCreated(ITargetHandler target)
    {
        // The team is read here, and TargetDestroyed reads it again. A handler whose team changed
        // in between is looked for in the wrong list.
        var team = target.GetTeam();

        if (!targets.ContainsKey(team))
        {
            targets[team] = new List<ITargetHandler>();
        }

        // Registering the same handler twice stores it twice, and each TargetDestroyed call
        // removes one occurrence.
        targets[team].Add(target);
    }

    public static void TargetDestroyed(ITargetHandler target)
    {
        var team = target.GetTeam();

        if (targets.ContainsKey(team))
        {
            targets[team].Remove(target);
        } else {
            Debug.LogWarning("Target was not added to the list when created");
        }
    }

    /// <summary>
    /// Team lists hold only that team, so the filter checks targetability and tags: all of
    /// requiredTags when requireAll is true, any of them when false. An unknown team gives a new
    /// empty list.
    /// </summary>
    public static List<ITargetHandler> GetTargetsWithAllTags(Team team, List<TargetTag> requiredTags, bool requireAll = true)
    {
        if (!targets.ContainsKey(team))
        {
            return new List<ITargetHandler>();
        }

        return targets[team]
            .Where(x => x.IsTargetable() && (requireAll ? x.HasAllTargetingTags(requiredTags.ToArray()): x.HasAnyTargetingTag(requiredTags.ToArray())) )
            .ToList();
    }

    // NOTE: Since this is a O(n) operation, use sparingly
    public static List<ITargetHandler> GetTargetsWithAllTags(Vector3 worldPosition, float maxDistance, Team team, List<TargetTag> requiredTags)
    {
        // Behaves like GetTargets with requireAll left true, so a handler must carry every tag.
        return GetTargets(worldPosition, maxDistance, team, requiredTags);
    }

    public static List<ITargetHandler> GetTargets(Vector3 worldPosition, float maxDistance, Team team, List<TargetTag> requiredTags, bool requireAll = true)
    {
        List<GameObject> allTargetableObjs = GameViewBehaviour.GetAllGameObjectsWithInterface<ITargetHandler>();
        List<ITargetHandler> results = new List<ITargetHandler>();
        
        foreach (GameObject obj in allTargetableObjs)
        {
            // Early escape
            if (maxDistance < float.PositiveInfinity && Vector3.Distance(worldPosition, obj.transform.position) > maxDistance) {
                continue;
            }

            // Execute calls the callback on each ITargetHandler component of the object, so one
            // object can add several handlers.
            ExecuteEvents.Execute<ITargetHandler>(obj, null, (x,y) => {
                bool hasRequiredTags = requireAll ? x.HasAllTargetingTags(requiredTags.ToArray()) : x.HasAnyTargetingTag(requiredTags.ToArray());

                if (x.IsTargetable() && hasRequiredTags && x.GetTeam() == team)
                {
                    results.Add(x);
                }
            });
        }

        return results;
    }

    // NOTE: Since this is a O(n) operation, use sparingly
    public static ITargetHandler GetClosestTarget(Vector3 worldPosition, float maxDistance, Team team, List<TargetTag> requiredTags)
    {
        List<ITargetHandler> targets = GetTargets(worldPosition, maxDistance, team, requiredTags);
        float closestDist = float.PositiveInfinity;
        ITargetHandler closestTarget = null;

        foreach (ITargetHandler target in targets)
        {
            float dist = Vector3.Distance(worldPosition, target.GetGameObject().transform.position);
            // The strict comparison keeps the first found on equal distance, and no results return
            // null.
            if (dist < closestDist) {
                closestDist = dist;
                closestTarget = target;
            }
        }

        return closestTarget;
    }

    public static List<ITargetHandler> GetTargetsWithAnyTag(Team team, List<TargetTag> anyOfTags)
    {
        // Passing requireAll false turns the all-tags query into an any-tag one.
        return GetTargetsWithAllTags(team, anyOfTags, false);
    }
}
