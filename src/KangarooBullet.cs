/*
 * Bouncing bullet: it follows its shooting curve, turning at most 600 degrees per second after the
 * first step. On impact it spawns a child copy that jumps off the hit point with less damage and
 * shake, until jumpCount runs out.
 */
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
	bool angleSet;
	public override void BulletUpdate (float time)
	{
        if (viewTransform != null)
        {
            Vector3 dir = shootingCurve.TimeToDir(time);
            physicsTransform.position = shootingCurve.TimeToPos(time);

            if (!angleSet)
            {
                angle = Mathf.Atan2(-dir.x, dir.y) * Mathf.Rad2Deg + 90;
                angleSet = true;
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
		if(childPerfab && jumpCount > 0)
		{
			GameObject child = Instantiate(childPerfab, hitPoint + Vector3.up * 0.07f, Quaternion.identity);
	
			// Reflecting about the up normal flips the vertical speed; adding 0.9 up tilts the
			// bounce upward before normalising.
			Vector3 bounceDir = (Vector3.Reflect(velocity, Vector3.up) + Vector3.up * 0.9f).normalized;

			child.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(bounceDir.y, bounceDir.x) * Mathf.Rad2Deg);
			
			BulletBase childBullet = child.GetComponent<BulletBase>();
			childBullet.maxBulletHeight = maxBulletHeight;

			KangarooBullet childKangaroo = child.GetComponent<KangarooBullet>();
			
			childKangaroo.jumpCount = jumpCount - 1;
			// Each jump's power depends on impact speed, e.g. jumpPower 0.5 at speed 2 gives 0.1 +
			// 0.8 = 0.9.
			childKangaroo.jumpPower = 0.1f + (jumpPower * velocity.magnitude) * 0.8f;
			childKangaroo.damage_p = damage_p * 0.6f;
			childKangaroo.expositionShake = expositionShake * 0.7f;
			
			childBullet.SetPower(childKangaroo.jumpPower);
			childBullet.isChild = true;
			// Spawned jumps are flagged as children and are not added to the bank.
			childKangaroo.isAddToBank = false;
    	}
	}

}
