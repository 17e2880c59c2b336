/*
 * Laser shot with a fixed timeline. BulletStart sets up the lines and hides the effects, and
 * particleStart shows the start effect and flickers the beam in. After 1.1 seconds of fixed time
 * BulletUpdate traces the whole shooting curve once and reports the first hit through OnHit. It
 * then runs particlePart2, which holds the beam, flickers it out and destroys the bullet. The hit
 * results are kept in public fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserBullet : BulletBase 
{
	[Space(40)]
	private float pauseTimer;
	private bool pauseC;
	
	public List<LaserLine> laserLine;
	public GameObject startParticle;
	public GameObject endParticle;
	public GameObject particlesRoot;
	
	[HideInInspector]
	public float hitTime;
	
	[HideInInspector]
	public Vector3 hitPoint;
	[HideInInspector]
	public string hitTag;
	[HideInInspector]
	public Transform hitTransform;

	private AudioSource audioSource;

	public override void BulletStart()
	{
		audioSource = GetComponent<AudioSource>();

		foreach(var line in laserLine)
		{
			line.laserBullet = this;
			line.Refresh();
		}

		startParticle.transform.position = shootingCurve.TimeToPos(0);
		startParticle.SetActive(false);
		
		endParticle.SetActive(false);
		
		particlesRoot.SetActive(false);

		StartCoroutine("particleStart");
	}

	bool hasFired;
	
	/// <summary>
	/// Steps the curve from time 0 to 12 in dt steps and stops at the first hit, checking in order:
	/// ground under the main path, the hill canvas along the velocity, then a physics linecast over
	/// the next segment. Only the listed tags or an active helicopter end the trace; other
	/// colliders are still sent OnHit and the trace goes on.
	/// </summary>
	private void Simulate(float dt)
	{
		for(float t = 0; t < 12; t+=dt)
		{
			Vector3 pos = shootingCurve.TimeToPos(t);
			
			if(GameManager.P.mainWay.TimeToPos(GameManager.P.mainWay.Pos_ToTime3D_BY_X(pos.x)).y >= pos.y)
			{
				hitPoint = GameManager.P.mainWay.TimeToPos(GameManager.P.mainWay.Pos_ToTime3D_BY_X(pos.x));
				hitTime = t;
				hitTag = "Ground";
				break;
			}

			Vector3 velocity = GetVelocity();

			if(GameManager.P.hillAdvanceCanvas.RayCastHit(pos, velocity * 1.01f, out hitPoint))
			{
				hitTag = "Mount";
				hitTime = t;
				break;
			}
			
			RaycastHit hit;
			Vector2 segmentStart = shootingCurve.TimeToPos(t);
			// The segment runs slightly past the next sample, so consecutive segments overlap.
			Vector2 segmentEnd = shootingCurve.TimeToPos(t + dt * 1.001f);
			Vector3 segmentDir = (segmentEnd - segmentStart).normalized;
			
			if(Physics.Linecast(segmentStart, segmentEnd, out hit))
			{
				_hitTag = hit.transform.tag;
				hit.transform.SendMessage("OnHit", segmentDir.normalized, SendMessageOptions.DontRequireReceiver);

				if(	hit.transform.CompareTag("SmallBank") ||
					hit.transform.CompareTag("BigBank") ||
					hit.transform.CompareTag("Balloon") ||
					hit.transform.CompareTag("Tank") || 
					hit.transform.CompareTag("Shield") ||
					hit.transform.CompareTag("PickupItem"))
				{

					hitPoint = hit.point;
					hitTag = hit.transform.tag;
					hitTime = t;
					hitTransform = hit.transform;
					break;
				}
#pragma warning disable CS0618 // Type or member is obsolete
				else if(hit.transform.CompareTag("Helicopter") && GameReferee.P.currentHelicopter != null && GameReferee.P.currentHelicopter.endWork == false)
#pragma warning restore CS0618 // Type or member is obsolete
                {
					hitPoint = hit.point;
					hitTag = hit.transform.tag;
					hitTime = t;
					hitTransform = hit.transform;

					break;
				}

			}

		}
	}

	float customTimer;
	
	public override void BulletUpdate (float time)
	{
		startParticle.transform.position = shootingCurve.TimeToPos(0);
		
		
		// Fires once, 1.1 seconds of fixed time after the start, when the start effect has had
		// time to play.
		if(!hasFired && customTimer > 1.1f)
		{
			hasFired = true;
			Simulate(0.01f);
			// Copies the trace results into the inherited hit fields before OnHit is called.
			_hitTag = hitTag; _hitTransfrom = hitTransform;
			OnHit(shootingCurve.TimeToPos(hitTime), Vector3.zero, true);
		
			StartCoroutine("particlePart2");
		}
		
		customTimer += Time.fixedDeltaTime;
	}

	public override void OnHitBullet(Vector3 hitPoint, Vector3 velosity)
	{
	}


	IEnumerator particleStart()
	{
		startParticle.SetActive(true);
		
		yield return Util.FIXED_WAIT(1);

		audioSource.Play();

		endParticle.SetActive(true);
		
		
		// Six toggles switch the beam on and off, and then it is left on.
		for(int i = 0; i < 6; i++)
		{
			particlesRoot.SetActive(i % 2 == 0);
			yield return Util.FIXED_WAIT(0.01f);
		}
		
		particlesRoot.SetActive(true);
	}
	
	IEnumerator particlePart2()
	{
		particlesRoot.SetActive(true);
		endParticle.transform.position = shootingCurve.TimeToPos(hitTime);
		
		yield return Util.FIXED_WAIT(1);
		
		for(int i = 0; i < 5;i++)
		{
			particlesRoot.SetActive(i % 2 == 0);
			yield return Util.FIXED_WAIT(UnityEngine.Random.Range(0.02f, 0.05f));
		}
		
		particlesRoot.SetActive(false);

		audioSource.Stop();

		CustomDestroy();
	}
}
