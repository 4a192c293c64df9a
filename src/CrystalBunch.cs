using UnityEngine;

/// <summary>
/// A bunch of crystals lying in the world, as ICrystalBunchPickHandler names it.
/// </summary>
public class CrystalBunch : MonoBehaviour
{
}
