using System.Collections.Generic;
using UnityEngine;

/// Place on popovers that need to be highlighted.
public class TutorialHighlightTarget : GameViewBehaviour {
  /// <summary>
  /// Shared by all instances; registration order decides which duplicate id wins.
  /// </summary>
  private static List<TutorialHighlightTarget> allTargets;

  public string id;

  protected override void Awake() {
    base.Awake();
    
    // keep track of all targets
    if (allTargets == null) allTargets = new List<TutorialHighlightTarget>();
    allTargets.Add(this);
  }
  
  /// <summary>
  /// Unity's == reports destroyed objects as null, so the purge below drops them even though the
  /// list still holds their references.
  /// </summary>
  public static TutorialHighlightTarget GetTarget(string id) {
    // remove any destroyed targets so we don't accidentally grab them
    allTargets.RemoveAll(x => x == null);

    // iterate backwards, latest targets would have been created last and should take precedence
    for (int i = allTargets.Count - 1; i >= 0; i--) {
      if (allTargets[i].id == id) {
        return allTargets[i];
      }
    }

    Debug.LogError("no highlight target found: " + id);
    return null;
  }
}
