/*
 * Lobbed bullet whose step is not taken from the shooting curve: each physics step adds a linear
 * rise and subtracts a squared fall, both based on elapsed time, to the current view position. It
 * then checks that point against the ground, physics colliders and the hill canvas.
 */
using UnityEngine;

public class EggBullet : BulletBase 
{
	Vector3 lastPos;
	public float egg_up_power = 4;
	public float egg_speed = 2;

	public override void BulletAwake()
	{
		base.transform.rotation = Quaternion.identity;
	}

	public override void BulletStart()
	{
		lastPos = viewTransform.position;
	}


	public override void BulletUpdate (float time)
	{
		Vector3 pos = viewTransform.position;
		pos += (Vector3.up * GetTime() * egg_up_power * egg_speed);
		pos += Vector3.down * Mathf.Pow(GetTime() * 4 * egg_speed, 2);

		RaycastHit hit;
		Vector3 hillHitPoint;
		bool exposition = false;

		// For the first 0.2 seconds every hit check is skipped, so the egg cannot collide right at
		// launch.
		if(GetTime() > 0.2f)
		{
			if(GameManager.P.mainWay.NearestPoint3D(pos).y > pos.y)
				exposition = true;
		}

		if(GetTime() > 0.2f && Physics.Linecast(lastPos, pos, out hit))
		{
			exposition = true;
			pos = hit.point;
		}


		// The hill canvas is checked last, so its hit point overrides a physics hit point.
		if(GetTime() > 0.2f && GameManager.P.hillAdvanceCanvas.LineCastHit(lastPos, pos, out hillHitPoint))
		{
			exposition = true;
			pos = hillHitPoint;
        }

		physicsTransform.position = pos;

		if(exposition)
		{
			Exposition(pos - lastPos);
        }

        lastPos = pos;
    }
    
    private void Update()
    {
        if (hasRoot)
        {
            viewTransform.position = Vector3.Lerp(viewTransform.position, physicsTransform.position, Time.deltaTime * 20);
            viewTransform.rotation = physicsTransform.rotation;
        }
    }

    public override void OnHitBullet(Vector3 hitPoint, Vector3 velosity)
    {
    }

}
