/*
 * Draws a LineRenderer along laserBullet.shootingCurve from curve time 0 up to hitTime. Each
 * vertex is pushed off the curve by two sine terms, with the size scaled by wCurve at that point
 * along the line. Refresh sets the vertex count and redraws at once, and Update redraws every
 * frame so the wobble moves.
 */
using UnityEngine;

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
	public void Refresh(){
		lineRendere.positionCount = vertextCount;
		Update ();
	}
	
	void Update () {		
		
		float bulletTime = laserBullet.hitTime;
		
		float startBulletTime = 0f;
		
		int n = lineRendere.positionCount;
		// Vertex i sits at fraction i/vertextCount; the first is forced to 0, so the line starts
		// exactly at the curve origin and ends at fraction = 1.
		for(int i=1;i<=n;i++){
			
			// With vertextCount 4 the fractions come out as 0, 0.5, 0.75 and 1.
			float fraction = (float)i / vertextCount;
			if(i == 1){
				
				fraction = 0;
			}
			
			float width = wCurve.Evaluate(fraction);
			
			float curveTime = Mathf.Lerp(startBulletTime, bulletTime, fraction);
			Vector3 curvePos = laserBullet.shootingCurve.TimeToPos(curveTime);

			// Because the start time is 0, fraction times hitTime equals curveTime, so the
			// direction is sampled at the same point as the position.
			Vector3 curveDir = laserBullet.shootingCurve.TimeToDir(fraction * laserBullet.hitTime);
			// Crossing with forward gives a vector in the XY plane at right angles to the
			// direction of travel.
			Vector3 normal = Vector3.Cross(Vector3.forward, curveDir);
			Vector3 offset = Vector3.zero;
			
			// The first term is a wave that travels along the line; the second sways the whole
			// line together.
			offset += normal * Mathf.Sin(fraction * pRate + (Time.time * speedRate) + seedRate) * width * domainRate;
			offset += normal * Mathf.Sin(Time.time * speedParam2) * width * powerParam2;
			lineRendere.SetPosition(i - 1, curvePos + offset);

		}
	}
}
