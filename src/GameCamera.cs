/*
 * Moves the rig toward the current CameraPoint with an eased blend. It also layers spring-driven
 * effect offsets, a decaying shake and a fire recoil onto child transforms, and offers helpers
 * that convert between screen and world at the game plane's depth. LateUpdate does the blending
 * and applies everything, while FixedUpdate advances the effect springs whose result LateUpdate
 * reads. Shake, FireBack and SetCameraPoint only change state that LateUpdate later consumes. P is
 * set in Awake.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	public static GameCamera P;

	public Camera mainCam;
	public Transform offsetCamTransform;
	public Transform fireBackTransform;
	public Transform shakeTransform;
	public CameraEffectOffset camEffectOffset = CameraEffectOffset.Normal;
	public float zOffsetBullets {get;set;}

	float sm_0;
	float sm_1;
	float sm_2;
	Vector3 _velocity;
	Vector3 _rotVelosity;
	CameraPoint currentPoint;

	public Transform CenterGame;
	Vector3 effectPos_v;
	Vector3 effectRot_v;
	Vector3 firstPos_offsetCamTransform;
	float fireBackT;
	float fireBackB;
	float fireBackTime;
	public bool currentPoint_e;

	Vector3 effectPosSpringVelocity;
	Vector3 effectRotSpringVelocity;

	float _shakePower;
	float bindPointTime;
	// Use this for initialization
	void Awake () 
	{
		P = this;
		// This starting local position is the base that the effect offsets and zOffsetBullets are
		// added to.
		firstPos_offsetCamTransform = offsetCamTransform.localPosition;
	}

	void LateUpdate ()
	{

		Vector3 targetPos = transform.position;
		Vector3 targetRot = transform.eulerAngles;
		
		float targetFov = mainCam.fieldOfView;
		float fovDelta = 0;

		currentPoint_e = currentPoint != null;

		if(currentPoint_e)
		{
			Vector3 posDelta = currentPoint.GetPosition() - targetPos;
			fovDelta = currentPoint.GetFov() - mainCam.fieldOfView;
			Vector3 pointRot = currentPoint.GetRotation().eulerAngles;
			
			// DeltaAngle takes the short way round: going from 350° to 10° gives +20, not -340.
			Vector3 rotDelta = new Vector3
			{
				x = Mathf.DeltaAngle(targetRot.x, pointRot.x),
				y = Mathf.DeltaAngle(targetRot.y, pointRot.y),
				z = Mathf.DeltaAngle(targetRot.z, pointRot.z),
			};

			// These smoothed deltas are kept so that, with no point, the camera keeps moving by
			// them, scaled by the last sm_2.
			_velocity = Vector3.Lerp(_velocity, posDelta, Time.deltaTime * 10);

			_rotVelosity = new Vector3
			{
				x = Mathf.LerpAngle(_rotVelosity.x, rotDelta.x, Time.deltaTime * 10),
				y = Mathf.LerpAngle(_rotVelosity.y, rotDelta.y, Time.deltaTime * 10),
				z = Mathf.LerpAngle(_rotVelosity.z, rotDelta.z, Time.deltaTime * 10),
			};

			// Adding a fraction of the remaining gap each frame approaches the point without
			// overshooting, because sm_2 stays within 0 to 1.
			targetPos += posDelta * GetLerpValue();
			targetRot += rotDelta * GetLerpValue();
			targetFov += fovDelta * GetLerpValue();
			
			bindPointTime+=Time.deltaTime;
		}
		else 
		{
			targetPos += _velocity * GetLerpValue();
			targetRot += _rotVelosity * GetLerpValue();
		}

		transform.position = targetPos;
		offsetCamTransform.localPosition = firstPos_offsetCamTransform + effectPos_v + Vector3.back * zOffsetBullets;
		offsetCamTransform.localEulerAngles = effectRot_v;
		transform.rotation = Quaternion.Euler(targetRot);
		mainCam.fieldOfView = targetFov;

		fireBackTransform.localPosition = - Vector3.forward * fireBackB;

		// Easing toward -0.07 and clamping at 0 lets the shake reach exactly zero in finite time,
		// rather than only getting close to it.
		_shakePower = Mathf.Lerp(_shakePower, -0.07f, Time.deltaTime * 4);
		_shakePower = Mathf.Max(0, _shakePower);

		if(currentPoint_e)
		{
			// sm_0 aims past 1 so that, once clamped, it actually reaches 1. sm_1 and sm_2 each
			// chase the stage before, which gives an S-shaped 0-to-1 ramp after SetCameraPoint,
			// scaled by the point's speed.
			sm_0 = Mathf.Lerp(sm_0, 1.1f, Time.deltaTime * 10 * currentPoint.speed);
			sm_0 = Mathf.Clamp01(sm_0);
			sm_1 = Mathf.Lerp(sm_1, sm_0, Time.deltaTime * 8 * currentPoint.speed);
			sm_1 = Mathf.Clamp01(sm_1);
			sm_2 = Mathf.Lerp(sm_2, sm_1, Time.deltaTime * 6 * currentPoint.speed);
			sm_2 = Mathf.Clamp01(sm_2);
		}
		else 
		{
			// sm_2 keeps its value, so any drift from the stored deltas keeps its scale.
			sm_0 = 0;
			sm_1 = 0;
		}

		// Position shake swings at about 40 rad/s on each axis with amplitude 0.2 × power ×
		// shakeScale; the roll below uses 0.6 × power degrees.
		Vector3 temp_shakePos = _shakePower == 0 ? Vector3.zero : new Vector3
		(
			Mathf.Sin(Time.time * 40) * _shakePower, 
			Mathf.Cos(Time.time * 40.122345f) * _shakePower, 
			0
		) 
		*
			0.2f 
		* GameManager.P.shakeScale;

		Vector3 temp_shakeRot = _shakePower == 0 ? Vector3.zero : new Vector3
		(
			0, 0,
			Mathf.Cos(Time.time * 23.032234f) * _shakePower 
		)
		*
			0.6f;

		shakeTransform.localPosition = temp_shakePos;

		// At or below 0.001, and once power is exactly 0, the roll is set to zero instead.
		if(_shakePower > 0.001f)
		{
			shakeTransform.localRotation = Quaternion.Euler(temp_shakeRot);
		}
		else
		{
			shakeTransform.localRotation = Quaternion.Euler(Vector3.zero);
		}

		// Recoil eases toward its target at 5 per second, and the target only starts decaying 0.6
		// s after the last FireBack.
		fireBackB = Mathf.Lerp(fireBackB, fireBackT, Time.deltaTime * 5);

		if(Time.fixedTime - fireBackTime > 0.6f)
			fireBackT = Mathf.Lerp(fireBackT, 0, Time.deltaTime * 1);
	}

	void FixedUpdate()
	{
		float springRotationT = 20;
		float springRotationB = 3;

		float springPositionT = 12;
		float springPositionB = 6;

		// Both springs aim at a target chosen by the current mode, and Normal pulls them back to
		// zero.
		switch (camEffectOffset) {
		case CameraEffectOffset.Left:
			effectPos_v = Util.SpringPosition(effectPos_v, ShareResource.instance.camera_effectPos_left, ref effectPosSpringVelocity, springPositionT, springPositionB);
			effectRot_v = Util.SpringPosition(effectRot_v, ShareResource.instance.camera_effectRot_left, ref effectRotSpringVelocity, springRotationT, springRotationB);
			break;
		case CameraEffectOffset.Right:
			effectPos_v = Util.SpringPosition(effectPos_v, ShareResource.instance.camera_effectPos_right, ref effectPosSpringVelocity, springPositionT, springPositionB);
			effectRot_v = Util.SpringPosition(effectRot_v, ShareResource.instance.camera_effectRot_right, ref effectRotSpringVelocity, springRotationT, springRotationB);
			break;
		case CameraEffectOffset.DroneZoomBack:
			effectPos_v = Util.SpringPosition(effectPos_v, (Vector3.forward) * ShareResource.instance.camera_drone_zoomBack, ref effectPosSpringVelocity, springPositionT, springPositionB);
			effectRot_v = Util.SpringPosition(effectRot_v, Vector3.zero, ref effectRotSpringVelocity, springRotationT, springRotationB);
			break;
		case CameraEffectOffset.AirforceZoomBack:
			effectPos_v = Util.SpringPosition(effectPos_v, (Vector3.forward) * ShareResource.instance.camera_airforce_zoomBack, ref effectPosSpringVelocity, springPositionT, springPositionB);
			effectRot_v = Util.SpringPosition(effectRot_v, Vector3.zero, ref effectRotSpringVelocity, springRotationT, springRotationB);
			break;
		case CameraEffectOffset.Normal:
			effectPos_v = Util.SpringPosition(effectPos_v, Vector3.zero, ref effectPosSpringVelocity, springPositionT, springPositionB);
			effectRot_v = Util.SpringPosition(effectRot_v, Vector3.zero, ref effectRotSpringVelocity, springRotationT, springRotationB);
			break;
		}
	}

	public float GetFov()
	{
		return mainCam.orthographicSize;
	}

	public void Shake(float power)
	{
		_shakePower += power;
	}

	public void SetCameraPoint(CameraPoint cp)
	{
		// currentPoint_e shows the previous point until the next LateUpdate. Resetting the easing
		// stages restarts the blend from 0.
		currentPoint_e = currentPoint != null;
		currentPoint = cp;
		sm_0 = 0;
		sm_1 = 0;
		sm_2 = 0;

		bindPointTime = 0;
	}

	public Vector3 ScreenPointToWordPoint(Vector3 pos)
	{
		// z becomes the positive depth from the camera to the game plane on either side: a camera
		// at z -50 with the plane at 0 gives 50, and a reversed camera at z 50 also gives 50.
		if(GameManager.P.reverseCam)
			pos.z = mainCam.transform.position.z - CenterGame.position.z;
		else 
			pos.z = CenterGame.position.z - mainCam.transform.position.z;
		return mainCam.ScreenToWorldPoint(pos);
	}

	public Vector3 WordPointScreenPoint(Vector3 pos)
	{
		return mainCam.WorldToScreenPoint(pos);
	}

	float GetLerpValue()
	{
		return Mathf.Clamp01(sm_2);
	}

	public Vector2 GetCameraSize()
	{
		// Projecting the screen corners at the game plane's depth gives the visible world width
		// and height there.
		Vector3 bottomLeft = mainCam.ScreenToWorldPoint(new Vector3(0, 0, CenterGame.position.z - mainCam.transform.position.z));
		Vector3 topRight = mainCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, CenterGame.position.z - mainCam.transform.position.z));
		
		return new Vector2(topRight.x-bottomLeft.x, topRight.y-bottomLeft.y);
	}

	public Vector3 GetWorldToScreen(Vector3 pos)
	{
		return mainCam.WorldToScreenPoint(pos);
	}


	public Vector3 GetScreenToWorld(Vector3 pos)
	{
		return mainCam.ScreenToWorldPoint(pos);
	}

	public Vector3 GetCameraPos()
	{
		return mainCam.transform.position;
	}

	public Vector2 GetCameraSize(Camera cam, float z)
	{
		Vector3 bottomLeft = cam.ScreenToWorldPoint(new Vector3(0, 0, z));
		Vector3 topRight = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, z)); 
		
		return new Vector2(topRight.x-bottomLeft.x, topRight.y-bottomLeft.y);
	}

	public float SideDistanceToDepth(float distance)
	{
		float halfFov = mainCam.fieldOfView / 2;
		// Perspective Math :)
		float hh = Screen.width * Mathf.Tan(halfFov * Mathf.Deg2Rad) / Screen.height;
		return distance / 2 / hh;
	}

	public float SideDistanceToDepth(float distance, Camera cam)
	{
		float halfFov = cam.fieldOfView / 2;
		// Perspective Math :)
		float hh = Screen.width * Mathf.Tan(halfFov * Mathf.Deg2Rad) / Screen.height;
		return distance / 2 / hh;
	}

	public void FireBack(float power)
	{
		// Repeated calls stack, and the timestamp holds off the decay.
		fireBackT += power;
		fireBackTime = Time.fixedTime;
	}
}
