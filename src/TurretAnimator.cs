/*
 * Turns a turret's yaw pivot and pitch pivot toward the aim point published by a ShootingDefense.
 * With no aim point it looks around at random nearby points every 3 to 8 seconds, while the firing
 * transform keeps facing the last real target.
 */
using UnityEngine;

public class TurretAnimator : GameViewBehaviour
{
    public ShootingDefense shootingDefense;
    public Transform zPivot;
    public Transform xPivot;
    public Transform firingTransform;

    Vector3 target;
    float zVel, xVel;
    float zRot, xRot;

    Vector3 lastTarget;
    float nextLookAroundAt;


    void Update()
    {
        if (zPivot != null)
        {
            var flatTarget = target - zPivot.position;
            flatTarget.y = 0;

            var localTargetDirection = (flatTarget).normalized;
            var targetLookEulers = Quaternion.LookRotation(localTargetDirection).eulerAngles;
            // Turn speed is 360 degrees per second scaled from 0.4 to 1.0 by the unwrapped angle
            // gap over 180, so a 90 degree gap turns at 252 and a near-zero gap at 144.
            zRot = Mathf.MoveTowardsAngle(zRot, targetLookEulers.y, Time.deltaTime * 360f * (0.4f + Mathf.InverseLerp(0, 180, Mathf.Abs(targetLookEulers.y - zRot)) * 0.6f));
            
            zPivot.transform.eulerAngles = new Vector3(0, zRot, 0f);
        }

        if (xPivot != null)
        {
            // The pitch is computed in the parent's local space, so it is measured relative to
            // however the parent is already turned.
            var localTargetDirection = xPivot.parent.InverseTransformDirection((target - xPivot.transform.position).normalized);
            var targetLookEulers = Quaternion.LookRotation(localTargetDirection).eulerAngles;
            xRot = Mathf.MoveTowardsAngle(xRot, targetLookEulers.x, Time.deltaTime * 360f * (0.4f + Mathf.InverseLerp(0, 180, Mathf.Abs(targetLookEulers.x - xRot)) * 0.6f));

            xPivot.transform.localEulerAngles = new Vector3(xRot, 0, 0f);
        }

        if (shootingDefense.worldAimTarget.HasValue)
        {
            target = shootingDefense.worldAimTarget.Value;
            lastTarget = target;
            firingTransform.LookAt(target);
        }
        else
        {
            firingTransform.LookAt(lastTarget);

            if (Time.time > nextLookAroundAt)
            {
                target = (zPivot != null ? zPivot.position : transform.position) + new Vector3(Random.Range(-5f, 5f), Random.Range(0f, 5f), Random.Range(-5f, 0f));
                nextLookAroundAt = Time.time + Random.Range(3f, 8f);
            }
        }
    }
}
