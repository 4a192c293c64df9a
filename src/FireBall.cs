using UnityEngine;

/// <summary>
/// A fire ball (and the harpoon, which uses the same component): splash damage with an explosion
/// where it lands.
/// </summary>
public class FireBall : PosTargetAmmoBase {

    protected override void OnExplode() {
        var position = target;
        float size = Mathf.Max(1f, splashRadius);
        GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ISpawnEffectHandler>((x, y) => x.SpawnEffect(EffectManager.EffectType.FireballExplosion, position, size, 0f));
    }
}
