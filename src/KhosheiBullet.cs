using System;
using UnityEngine;

public class KhosheiBullet : BulletBase 
{

	[Space(30)]
	public GameObject childPerfab;
	public int childCount;
	float lastY = -100000;

	public override void BulletStart()
	{
        if(childPerfab != null)
        {
            // The gift mode is copied into the prefab's bullets before any split happens.
            foreach(var i in childPerfab.GetComponentsInChildren<BulletBase>())
            {
                i.heliGiftMode = heliGiftMode;
            }
        }
    }

	public override void BulletUpdate (float time)
	{
		Vector3 dir = shootingCurve.TimeToPos(time);
		// The split happens when height starts to fall, i.e. at the top of the arc; lastY starts
		// very low so the first frame never splits.
		if(dir.y - lastY < 0 && childPerfab != null)
		{

			GameObject go = Instantiate(childPerfab, transform.position, transform.rotation);

			float firstAngle = properties.upgradeItems.Find(x => x.type == UpgradableItem.Properties.Item.Type.Angle).GetValueUpgrade(properties, upgrade);
			
			// Children are spread evenly across the upgraded angle, centred on the flight line,
			// e.g. 30 degrees with 3 children gives -15, 0, 15.
			float curAngle = -firstAngle/2;
			float dAngle = firstAngle/(childCount - 1);
			
			bool side;
			float inheritance = 0.8f;

            if (Vector3.Dot(transform.right, Vector3.right) > 0)
            {
                side = true;
            }
			else
            {
                side = false;
            }


		
			int i = 1;

            foreach(BulletBase b in go.GetComponentsInChildren<BulletBase>())
			{
				// Speed inheritance runs from 0.5 to 0.8 across the fan, reversed when the bullet
				// flies left.
				if(side)
                {
					inheritance = Mathf.Lerp(0.5f, 0.8f, (float)i / childCount);
                }
				else
                {
					inheritance = Mathf.Lerp(0.8f, 0.5f, (float)i / childCount);
                }
			
				// Each child is detached before its holder object is destroyed, then takes this
				// bullet's curve, time, upgrade and owner.
				b.transform.parent = null;
				b.transform.SetPositionAndRotation(transform.position, transform.rotation);
				b.transform.RotateAround(dir, Vector3.forward, curAngle);
				
				b.shootingCurve.speed = shootingCurve.speed;
				b.shootingCurve.offset = shootingCurve.offset;

                b.inheritanceSpeed = inheritance;
				b.SetTime(time);
				b.SetUpgrade(upgrade);
				b.Owner = Owner;
                b.heliGiftMode = heliGiftMode;

				curAngle += dAngle;
				i++;
			}
			
			Destroy(go);

			// This bullet ends once it has split.
			CustomDestroy();
        }

        if (hasRoot)
        {
            Vector3 angles = Quaternion.LookRotation(shootingCurve.TimeToDir(time), Vector3.up).eulerAngles;
            physicsTransform.position = shootingCurve.TimeToPos(time);
            physicsTransform.rotation = Quaternion.Euler(angles.z, angles.y - 90, -angles.x);
        }

		lastY = dir.y;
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
