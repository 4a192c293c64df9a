using System;

/// <summary>
/// The level a troop type has been upgraded to; types without one are level 1.
/// </summary>
[Serializable]
public class TroopUpgradeModel
{
    public AerialLauncher.AmmoType type;
    public int level = 1;
}
