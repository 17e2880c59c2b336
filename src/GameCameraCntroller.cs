/*
 * Works out a framing point for both tanks in LateUpdate and moves this camera toward it with a
 * spring in FixedUpdate; Refresh(true) recomputes it and snaps there at once. The target stays
 * centred between the tanks and backs away as they separate. It backs off further when the highest
 * bullet or the hill top would leave the view.
 */
using UnityEngine;

public class GameCameraCntroller : MonoBehaviour 
{
	public static GameCameraCntroller P;

	Camera fakeCam;
	float bulletOverScreenValue;
	float lastBulletOverScreenValue;

	float bulletOverTop;

	void Awake()
	{
		P = this;
		fakeCam = GetComponent<Camera>();
	}

	void LateUpdate()
	{
		Vector3 size = Util.GetCameraWorldSize(fakeCam, ( GameManager.P.reverseCam ? 1 : -1) * fakeCam.transform.position.z);
		Vector3 leftTankPos = GameReferee.P.GetLeftTank().GetTank().GetPosition();
		Vector3 rightTankPos = GameReferee.P.GetRightTank().GetTank().GetPosition();

		float aspect = (float)Screen.height / Screen.width;
		
		float distance = Vector3.Distance(leftTankPos, rightTankPos);
		// Tanks 30 apart give a gap of 55, since 36 is below the minimum. On a 1920×1080 screen
		// (height/width 0.5625) with fov 60, z comes to about -30.9.
		float gap = Mathf.Max(distance + 6 , 55);

		x = (rightTankPos.x + leftTankPos.x) / 2;
		z = - gap * aspect * (60 / fakeCam.fieldOfView);
		
		y = Mathf.Min(leftTankPos.y, rightTankPos.y) + 5;

		if(GameReferee.P.GetBulletCount() > 0)
		{
			bulletOverTop = GameReferee.P.GetMaxYBullets() + 23 - ( transform.position.y + size.y / 2 );

			if(bulletOverTop > 0)
			{
				// A growing overshoot is taken at once, and a shrinking one is eased down at 1.5
				// per second. While bullets exist but none overshoot, the value holds.
				if(bulletOverTop >= lastBulletOverScreenValue)
				{
					bulletOverScreenValue = bulletOverTop;
				}
				else 
				{
					bulletOverScreenValue = Mathf.Lerp(bulletOverScreenValue, bulletOverTop, Time.deltaTime * 1.5f);
				}
			}
		}
		else 
		{
			lastBulletOverScreenValue = 0;
			bulletOverScreenValue = Mathf.Lerp(bulletOverScreenValue, 0, Time.deltaTime * 1.5f);
		}
		
		lastBulletOverScreenValue = bulletOverScreenValue;
		z -= bulletOverScreenValue * 0.3f;

		float hillOverTop = Mathf.Max(0.00f , (GameManager.P.headHill.position.y + 12) - ( transform.position.y + size.y / 2 ));
		z-= hillOverTop;
	}

	Vector3 tempSpring;

	float x;
	float z ;
	float y;
	void FixedUpdate()
	{
		Refresh(false);
	}

	public void Refresh(bool force = false)
	{
		bool mirror = GameManager.P.reverseCam;

		transform.rotation = Quaternion.Euler(0, mirror ? 180 : 0, 0);
		
		if(force)
		{
			LateUpdate();
			transform.position = new Vector3(x, y, z * ( mirror ? -1 : 1));
			tempSpring = Vector3.zero;
		}
		else 
		{
			transform.position = Util.SpringPosition(transform.position, new Vector3(x,y,z * ( mirror ? -1 : 1)), ref tempSpring, 3, 4);
		}

	}
}
