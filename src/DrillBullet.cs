/*
 * Bullet that flies along its shooting curve and drives its drilling effects from IsDrilling:
 * particle emission and audio volume follow it, and the particle colour is sampled from the hill
 * canvas at the bullet's view position. Each frame the view transform is smoothed toward the
 * physics transform.
 */
using UnityEngine;

public class DrillBullet : BulletBase 
{

	public ParticleSystem drillingParticle;
    public AudioSource drillingAudioSource;
    [Space(3)]
	public float destroyDrillingTime = 0.5f;

	public float speedReducer = 0.1f;

	public override void BulletStart()
	{
        _drillHitTimerExp = destroyDrillingTime;

#pragma warning disable CS0618 // Type or member is obsolete
        if (Match.GetMatchType() == MatchType.Training)
#pragma warning restore CS0618 // Type or member is obsolete
        {
            // Training matches double the drill destroy time, e.g. 0.5 becomes 1.0.
            _drillHitTimerExp *= 2;
        }

        _drillSpeedReducer = speedReducer;
	}

	public override void BulletUpdate (float time)
	{
		if(viewTransform != null)
		{
			Vector3 dir = shootingCurve.TimeToDir(time);
			physicsTransform.position = shootingCurve.TimeToPos(time);
            physicsTransform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-dir.x, dir.y) * Mathf.Rad2Deg + 90);

            if(drillingParticle != null)
            {
                var emission = drillingParticle.emission;
                emission.enabled = IsDrilling();

                var main = drillingParticle.main;
                main.startColor = GameManager.P.hillAdvanceCanvas.WorldPointToColor(viewTransform.position) * 1.3f;
            }

            if(drillingAudioSource)
            {
                // Volume ramps toward 0.4 while drilling and toward 0 otherwise, changing at most
                // 10 per second of fixed time.
                drillingAudioSource.volume = Mathf.MoveTowards(drillingAudioSource.volume, IsDrilling()? 0.4f : 0, Time.fixedDeltaTime * 10);
            }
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
		if(drillingParticle)
		{
			// Detaching the particle lets its last particles fade for three seconds after the
			// bullet itself is gone.
			drillingParticle.gameObject.transform.parent = null;
			var emission = drillingParticle.emission;
			emission.enabled = false;
			Destroy(drillingParticle.gameObject, 3);
		}
	}
}
