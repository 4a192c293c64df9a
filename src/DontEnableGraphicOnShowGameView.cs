using UnityEngine;

/// <summary>
/// Marks a Graphic that UIGameView leaves as it is when its view shows or hides.
/// </summary>
public class DontEnableGraphicOnShowGameView : MonoBehaviour {
}
