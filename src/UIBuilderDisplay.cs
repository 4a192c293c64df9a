using UnityEngine;
using UnityEngine.UI;

// Shows current builders out of total.
public class UIBuilderDisplay : GameViewBehaviour {
    public Text label;


    /// <summary>
    /// Rebuilt every frame as current out of total, for example "2/5".
    /// </summary>
    private void Update() {
        label.text = string.Empty + Builder.GetCurrentBuilderCount() + "/" + Builder.GetTotalBuilderCount();        
    }
}
