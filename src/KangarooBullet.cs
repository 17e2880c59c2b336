using System;
using UnityEngine;

public class KangarooBullet : BulletBase 
{
	[Space(20)]
	public GameObject childPerfab;
	[Range(0, 1)]
	public float jumpPower = 0.5f;
	public int jumpCount;

	float angle;
	bool flag;
	public override void BulletUpdate (float time)
	{
        if (viewTransform != null)
        {
            Vector3 dir = shootingCurve.TimeToDir(time);
            physicsTransform.position = shootingCurve.TimeToPos(time);

            // The first frame snaps to the flight angle; after that it turns at most 600 degrees
            // per second.
            if (!flag)
            {
                angle = Mathf.Atan2(-dir.x, dir.y) * Mathf.Rad2Deg + 90;
                flag = true;
            }
            else
            {
                angle = Mathf.MoveTowards(angle, Mathf.Atan2(-dir.x, dir.y) * Mathf.Rad2Deg + 90, Time.fixedDeltaTime * 600);
            }

            physicsTransform.rotation = Quaternion.Euler(0, 0, angle);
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

    public override void OnHitBullet (Vector3 hitPoint, Vector3 velocity)
	{
		// Each bounce spawns a child with one less jump, so jumpCount bounds the chain; zero
		// spawns nothing.
		if(childPerfab && jumpCount > 0)
		{
			// The child is lifted slightly so it does not hit the same surface at once.
			GameObject go = Instantiate(childPerfab, hitPoint + Vector3.up * 0.07f, Quaternion.identity) as GameObject;
	
			// The velocity is mirrored off the ground and pushed upward so the bounce always
			// climbs.
			Vector3 dir = (Vector3.Reflect(velocity, Vector3.up) + Vector3.up * 0.9f).normalized;

			go.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
			
			BulletBase bb = go.GetComponent<BulletBase>();
			bb.maxBulletHeight = maxBulletHeight;

			KangarooBullet bullet = go.GetComponent<KangarooBullet>();
			
			bullet.jumpCount = jumpCount - 1;
			// Damage drops to 60% and shake to 70% per bounce; children do not count toward the
			// bank.
			bullet.jumpPower = 0.1f + (jumpPower * velocity.magnitude) * 0.8f;
			bullet.damage_p = damage_p * 0.6f;
			bullet.expositionShake = expositionShake * 0.7f;
			
			bb.SetPower(bullet.jumpPower);
			bb.isChild = true;
			bullet.isAddToBank = false;
    	}
	}

}
