using UnityEngine;

/// <summary>
/// Draws a wobbling laser along the LaserBullet shooting curve, from time 0 to hitTime.
/// </summary>
public class LaserLine : MonoBehaviour {
	public int vertextCount;

	public float pRate, speedRate, domainRate, seedRate, speedParam2, powerParam2;
	LineRenderer lineRendere;
	public AnimationCurve wCurve;
	public LaserBullet laserBullet;
	void Start () {
	}
	void Awake(){
		lineRendere = GetComponent<LineRenderer> ();
	}
	/// <summary>
	/// Resizes the renderer and redraws at once, so changes to vertextCount show before the next
	/// frame.
	/// </summary>
	public void Refresh(){
		lineRendere.positionCount = vertextCount;
		Update ();
	}
	
	void Update () {		
		
		float bulletTime = laserBullet.hitTime;
		
		float startBulletTime = 0f;
		
		int n = lineRendere.positionCount;
		// Vertex i sits at fraction i/vertextCount; the first is forced to 0, so the line starts
		// exactly at the curve origin and ends at l = 1.
		for(int i=1;i<=n;i++){
			
			float l = (float)i / (float)vertextCount;
			if(i == 1){
				
				l = 0;
			}
			
			float w = wCurve.Evaluate(l);
			
			float bT = Mathf.Lerp(startBulletTime, bulletTime, l);
			Vector3 bP = laserBullet.shootingCurve.TimeToPos(bT);

			Vector3 cDir = laserBullet.shootingCurve.TimeToDir(l * laserBullet.hitTime);
			// Perpendicular to the curve in the XY plane; both sine offsets push along it, scaled
			// by the width curve.
			Vector3 ParamXDoman = Vector3.Cross(Vector3.forward, cDir);
			Vector3 P = Vector3.zero;
			
			P += ParamXDoman * Mathf.Sin(l * pRate + (Time.time * speedRate) + seedRate) * w * domainRate;
			P += ParamXDoman * Mathf.Sin(Time.time * speedParam2) * w * powerParam2;
			lineRendere.SetPosition(i - 1, bP + P);

		}
	}
}
