/*
 * Plain bullet that puts its physics transform on the shooting curve each fixed step, facing along
 * the curve. Update draws the view from a smoothed copy of the time, so the visible bullet trails
 * slightly and turns at most 600 degrees per second.
 */
using UnityEngine;

public class SimpleBullet : BulletBase 
{
	bool firstStepDone;
	float angle;
	float viewTime;
	bool firstAngleFlag;

	public override void BulletStart()
	{
		// Runs one update at start, so the physics transform is on the curve before the first
		// fixed step.
		BulletUpdate(GetTime());
	}

	public override void BulletUpdate (float time)
	{
		if(hasRoot)
		{
			Vector3 dir = shootingCurve.TimeToDir(time);
			float newAngle;
			
			if(!firstStepDone)
            {
                newAngle = Mathf.Atan2(-dir.x, dir.y) * Mathf.Rad2Deg + 90;
				firstStepDone = true;
            }
			else
            {
                newAngle = Mathf.Atan2(-dir.x, dir.y) * Mathf.Rad2Deg + 90;
            }

            physicsTransform.position = shootingCurve.TimeToPos(time);
            physicsTransform.rotation = Quaternion.Euler(0, 0, newAngle);
        }
    }

    private void Update()
    {
        // viewTime closes on the physics time by a fraction of 20 times the frame time each frame,
        // smoothing the jumps between fixed updates.
        viewTime = Mathf.Lerp(viewTime, GetTime(), Time.deltaTime * 20);

        if (hasRoot)
        {
            Vector3 dir = shootingCurve.TimeToDir(viewTime);
            float newAngle;

            if (!firstStepDone)
            {
                newAngle = Mathf.Atan2(-dir.x, dir.y) * Mathf.Rad2Deg + 90;
                firstStepDone = true;
            }
            else
            {
                newAngle = Mathf.Atan2(-dir.x, dir.y) * Mathf.Rad2Deg + 90;
            }

            if (!firstAngleFlag)
            {
                firstAngleFlag = true;
                angle = newAngle;
            }
            else
            {
                angle = Mathf.MoveTowardsAngle(angle, newAngle, Time.deltaTime * 600);
            }

            viewTransform.position = shootingCurve.TimeToPos(viewTime);
            viewTransform.rotation = Quaternion.Euler(0, 0, angle);
        }
        
	}

	public override void OnHitBullet(Vector3 hitPoint, Vector3 velosity)
	{
    }

}
