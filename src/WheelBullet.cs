/*
 * Rolling bullet that lands on the main path and rolls along it toward Enamy, staying on top of
 * the mount path and any collider below. It calls Exposition when it comes within 1.5 units of
 * Enamy horizontally, or once time passes delayExplosition.
 */
using System;
using UnityEngine;

public class WheelBullet : BulletBase 
{
	[Space(40)]
	[Range(0.2f, 4)]
	public float delayExplosition = 2;
	public float radius = 1;

	private float timeWay;
	private float rollTimer;

	private float timerSpeed;

	float wheelBullet_wayTime;
	Vector3 groundHitPoint;
	Vector3 mountHitPoint;
	
	Vector3 fixPos;


	public override void BulletStart()
	{
		wheelBullet_wayTime = GameManager.P.mainWay.PosToTime3D(transform.position);

		timerSpeed = 0.3f;
		groundHitPoint = GameManager.P.mainWay.TimeToPos(wheelBullet_wayTime);
		mountHitPoint = transform.position;
		fixPos = viewTransform.position;
	}

	public override void BulletUpdate (float time)
	{
		// The roll rate starts at 0.3 and ramps to 0.6, so the wheel speeds up over the first
		// tenth of a second.
		timerSpeed = Mathf.MoveTowards(timerSpeed, 0.6f, Time.fixedDeltaTime * 3);
		rollTimer += timerSpeed * Time.fixedDeltaTime;
	
		if(viewTransform != null && Enamy != null)
		{
			bool enemyOnLeft = viewTransform.position.x > Enamy.transform.position.x;
	
			if(enemyOnLeft)
            {
				// Path time moves ten times the roll timer away from the start, backward when
				// Enamy is to the left.
				timeWay = wheelBullet_wayTime  - rollTimer * 10;
            }
			else
            {
				timeWay = wheelBullet_wayTime + rollTimer  * 10;
            }
		
			groundHitPoint = GameManager.P.mainWay.TimeToPos(timeWay);
			
			Vector3 wheelPos = new Vector3(groundHitPoint.x, groundHitPoint.y, groundHitPoint.z);

			mountHitPoint = GameManager.P.mountColliderWay.NearestXPoint3D(groundHitPoint.x);
	
			wheelPos.y = Mathf.Max(wheelPos.y, mountHitPoint.y);
	
			RaycastHit hit;
			
	
			// A vertical linecast from 12 units above to 12 units below lifts the wheel onto any
			// collider surface higher than the paths.
			if(Physics.Linecast(wheelPos + Vector3.up * 12, wheelPos + Vector3.down * 12, out hit))
			{
				wheelPos.y = Mathf.Max(wheelPos.y, hit.point.y);
			}
			
			// Adding the radius puts the wheel's centre, not its bottom, on the surface.
			wheelPos.y += radius;

			fixPos = Vector3.Lerp(fixPos, wheelPos, Time.fixedDeltaTime * 7);

            physicsTransform.position = fixPos;
			physicsTransform.rotation = Quaternion.Euler(0, enemyOnLeft? 0 : 180, 0);
	
			if(Mathf.Abs(viewTransform.position.x - Enamy.transform.position.x) < 1.5f || time > delayExplosition)
				Exposition();
		}
    }


    private void Update()
    {
        if (hasRoot)
        {
            viewTransform.position = Vector3.Lerp(viewTransform.position, physicsTransform.position, Time.deltaTime * 20);
            viewTransform.rotation = physicsTransform.rotation;
        }
    }

    public override void OnHitBullet (Vector3 hitPoint, Vector3 velosity)
	{
	}

}
