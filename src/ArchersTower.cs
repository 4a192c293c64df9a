/*
 * Aims and fires arrows at soldiers from a tower that faces the side given by the sign of its x
 * scale. Every half second Update rescans. FindDirectFireTarget looks for the nearest soldier with
 * a clear straight line, and only if it finds none does FindIndirectFireTarget look for one that
 * is open from above. FireAtTarget then solves the launch angle for a fixed speed, spawns the ammo
 * with that velocity and clears target, so each scan yields at most one shot, also limited by
 * reloadTime.
 */
using UnityEngine;

public class ArchersTower : BuildingFeature
{
	[HideInInspector]
    public float reloadTime;
    [HideInInspector]
    public float maxRange;
    [HideInInspector]
    public float minRange;
    [HideInInspector]
    public float damage;
    [HideInInspector]
    public bool supportInDirect;
    [HideInInspector]
    public bool supportDirect;

    public GameObject ammo;
    public Transform launchTransform;
    public GameObject launcherToAim;

    private SoldierBaseController target;

    /// <summary>
    /// Starts at infinity so the first shot after a target is found is not held back by reloadTime.
    /// </summary>
    private float sinceLastFire = Mathf.Infinity;
    private float runSince = 0;

    private bool isDirect = true;

    // Use this for initialization
    void Start()
    {

    }
    public override void OnUpgradeFinished()
    {
        base.OnUpgradeFinished();
    }
    // Update is called once per frame
    void Update()
    {
        if (isBuilt && !isUpgrading)
        {
            runSince += Time.deltaTime;
            if (runSince > 0.5f)
            {
                runSince = 0f;
                target = null;

                if (supportDirect)
                    FindDirectFireTarget();
                if (target == null)
                {
                    if (supportInDirect)
                        FindIndirectFireTarget();
                }
                if (target == null)
                {
                    //Restore the turret default rotation
                    iTween.RotateTo(launcherToAim, new Vector3(0f, 0f, 0f), 0.8f);
                }
            }
            if (target != null)
            {
                FireAtTarget();
            }
        }
        sinceLastFire += Time.deltaTime;
    }

    void FindDirectFireTarget()
    {
        float closestDistance = Mathf.Infinity;
        foreach (SoldierBaseController soldier in FindObjectsOfType<SoldierBaseController>())
        {			
			// Skips soldiers behind the tower: with a positive x scale only soldiers at or left of
			// the launch point pass, and with a negative scale only those at or right of it.
			if ((launchTransform.position.x - soldier.transform.position.x) * Mathf.Sign(transform.localScale.x) < 0)
			{		
				continue;
			}			
            var d = Vector3.Distance(launchTransform.position, soldier.transform.position);
            // The ray is capped at maxRange and must first strike a collider on the Soldier layer
            // (any soldier, not necessarily this one) rather than a Pieces collider in between;
            // the nearest qualifying soldier beyond minRange wins.
            var hit = RaycastSoldier(soldier, launchTransform.position, maxRange);
            if (hit.collider != null)
            {
                Debug.DrawLine(launchTransform.position, hit.centroid, Color.red);
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Soldier") && d < closestDistance && d > minRange)
                {
                    target = soldier;
                    closestDistance = d;
                    isDirect = true;
                }
            }
        }
    }

    void FindIndirectFireTarget()
    {
        float closestDistance = Mathf.Infinity;
        foreach (SoldierBaseController soldier in FindObjectsOfType<SoldierBaseController>())
        {
			if ((launchTransform.position.x - soldier.transform.position.x) * Mathf.Sign(transform.localScale.x) < 0)
			{			
				continue;
			}	
            var d = Vector3.Distance(launchTransform.position, soldier.transform.position);
            // Casts straight down from high above the soldier, so the check is whether anything on
            // the Pieces layer covers it; since this ray length says nothing about range, maxRange
            // is tested separately below.
            var raycastStartPoint = soldier.transform.position;
            raycastStartPoint.y = 1000;
            var hit = RaycastSoldier(soldier, raycastStartPoint, 2000);
            if (hit.collider != null)
            {
                Debug.DrawLine(launchTransform.position, hit.centroid, Color.red);
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Soldier") && d < closestDistance && d < maxRange && d > minRange)
                {
                    target = soldier;
                    closestDistance = d;
                    isDirect = false;
                }
            }
        }
    }
    RaycastHit2D RaycastSoldier(SoldierBaseController target, Vector3 startPos, float rangeToUse)
    {
        var mask = (1 << LayerMask.NameToLayer("Pieces")) | (1 << LayerMask.NameToLayer("Soldier"));
        var hit = Physics2D.Raycast(startPos, target.transform.position - startPos, rangeToUse, mask);
        return hit;
    }

    void FireAtTarget()
    {
        if (sinceLastFire < reloadTime)
        {
            return;
        }
        Vector3 vo = Vector3.zero;
        var d = Vector3.Distance(launchTransform.position, target.transform.position);
        // Launch speed is 5 inside 5 units and 15 beyond, doubled for direct shots, so a direct
        // shot at 10 units uses 30.
        float v = d < 5.0f ? 5.0f : 15.0f;
        v *= isDirect ? 2.0f : 1.0f;
		float randomXDistance =  isDirect ? Random.Range(0, 0.3f) : Random.Range(0, 1.5f);
		randomXDistance *= Mathf.Sign(transform.localScale.x);
        // The random offset moves the aim point up to 0.3 units (direct) or 1.5 units (indirect)
        // further from the tower; after negation x is the horizontal distance, positive when the x
        // scale is positive.
        float x = target.transform.position.x - launchTransform.position.x - randomXDistance;
        x *= -1;
        float y = target.transform.position.y - launchTransform.position.y;
        float g = -Physics2D.gravity.y;
        float t1 = g * x;
        // Discriminant of the fixed-speed equation tan(theta) = (v^2 ± sqrt(v^4 - g(g x^2 + 2 y
        // v^2))) / (g x); below zero the target is out of reach at this speed and is dropped until
        // the next scan.
        float delta = (v * v * v * v) - (g * (g * x * x + 2 * y * v * v));
        if (delta < 0)
        {
            target = null;
            return;
        }
        // Indirect fire takes the larger root (a lob) and direct fire the smaller (a flat shot).
        // With g 9.81, x 10 and y 0, direct at v 30 gives about 3 degrees and indirect at v 15
        // about 77 degrees.
        float t = Mathf.Max(v * v - Mathf.Sqrt(delta), v * v + Mathf.Sqrt(delta));
        if (isDirect)
        {
            t = Mathf.Min(v * v - Mathf.Sqrt(delta), v * v + Mathf.Sqrt(delta));
        }
        float theta = Mathf.Atan(t / t1);
        vo = new Vector2(v * Mathf.Cos(theta) * -1, v * Mathf.Sin(theta));
        vo *= Mathf.Sign(transform.localScale.x);
        // A lob is cancelled if the straight line along its launch velocity meets a Pieces or
        // Soldier collider within 1000 units.
        if (!isDirect)
        {
            var mask = (1 << LayerMask.NameToLayer("Pieces")) | (1 << LayerMask.NameToLayer("Soldier"));
            var hit = Physics2D.Raycast(launchTransform.position, vo, 1000, mask);
            if (hit.collider != null)
            {
                target = null;
                return;
            }
        }
        // The launcher tilt is clamped between -50 and 0 degrees.
        float aimingAngle = Mathf.Rad2Deg * -theta * Mathf.Sign(transform.localScale.x);
        aimingAngle = Mathf.Clamp(aimingAngle, -50, 0);
        iTween.RotateTo(launcherToAim.gameObject, new Vector3(0f, 0f, aimingAngle), 0.3f);
        GameObject newAmmo = Instantiate(ammo) as GameObject;
        newAmmo.GetComponent<Arrow>().damage = damage;
        newAmmo.transform.position = launchTransform.position;
        newAmmo.GetComponent<Rigidbody2D>().velocity = vo;
        target = null;
        sinceLastFire = 0;
        Animator animator = launcherToAim.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.SetTrigger("Fired");
        }
    }
    public override void StartConstruction()
    {
    }
    public override void AfterConstructed()
    {
    }
    public override bool OnClick()
    {
        return false;
    }
}
