/*
 * Cluster bullet that flies along its curve until its height starts to fall. It then instantiates
 * childPerfab and fans every bullet inside it across the upgraded spread angle from the current
 * point. Each child gets the parent's curve settings, time, upgrade and owner, and the parent
 * destroys itself.
 */
using System;
using UnityEngine;

public class KhosheiBullet : BulletBase 
{

	[Space(30)]
	public GameObject childPerfab;
	public int childCount;
	/// <summary>
	/// Starts far below any real height, so the first step never counts as falling.
	/// </summary>
	float lastY = -100000;

	public override void BulletStart()
	{
        if(childPerfab != null)
        {
            foreach(var child in childPerfab.GetComponentsInChildren<BulletBase>())
            {
                // Sets the mode on the prefab's own bullets, so every instance made from it
                // carries the same value.
                child.heliGiftMode = heliGiftMode;
            }
        }
    }

	public override void BulletUpdate (float time)
	{
		Vector3 pos = shootingCurve.TimeToPos(time);
		if(pos.y - lastY < 0 && childPerfab != null)
		{

			GameObject holder = Instantiate(childPerfab, transform.position, transform.rotation);

			float spreadAngle = properties.upgradeItems.Find(x => x.type == UpgradableItem.Properties.Item.Type.Angle).GetValueUpgrade(properties, upgrade);
			
			// Children are spread evenly across the upgraded angle, centred on the flight line,
			// e.g. 30 degrees with 3 children gives -15, 0, 15.
			float curAngle = -spreadAngle/2;
			float angleStep = spreadAngle/(childCount - 1);
			
			bool facesRight;
			float inheritance = 0.8f;

            if (Vector3.Dot(transform.right, Vector3.right) > 0)
            {
                facesRight = true;
            }
			else
            {
                facesRight = false;
            }


		
			int i = 1;

            // Speed inheritance is graded across the fan by index: 0.5 to 0.8 when facing right,
            // reversed otherwise. E.g. with 4 children the second gets Lerp(0.5, 0.8, 0.5) = 0.65
            // facing right.
            foreach(BulletBase child in holder.GetComponentsInChildren<BulletBase>())
			{
				if(facesRight)
                {
					inheritance = Mathf.Lerp(0.5f, 0.8f, (float)i / childCount);
                }
				else
                {
					inheritance = Mathf.Lerp(0.8f, 0.5f, (float)i / childCount);
                }
			
				child.transform.parent = null;
				// Each child starts at the parent's pose and is then rotated about the split point
				// by its fan angle.
				child.transform.SetPositionAndRotation(transform.position, transform.rotation);
				child.transform.RotateAround(pos, Vector3.forward, curAngle);
				
				child.shootingCurve.speed = shootingCurve.speed;
				child.shootingCurve.offset = shootingCurve.offset;

                child.inheritanceSpeed = inheritance;
				child.SetTime(time);
				child.SetUpgrade(upgrade);
				child.Owner = Owner;
                child.heliGiftMode = heliGiftMode;

				curAngle += angleStep;
				i++;
			}
			
			// The holder is only a container; its children were detached first, so they survive.
			Destroy(holder);

			CustomDestroy();
        }

        if (hasRoot)
        {
            Vector3 angles = Quaternion.LookRotation(shootingCurve.TimeToDir(time), Vector3.up).eulerAngles;
            physicsTransform.position = shootingCurve.TimeToPos(time);
            physicsTransform.rotation = Quaternion.Euler(angles.z, angles.y - 90, -angles.x);
        }

		lastY = pos.y;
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
