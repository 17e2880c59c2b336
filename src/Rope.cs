/*
 * Builds a LineRenderer rope once in Start, either a straight vertical line of the given height or
 * an arc shaped by arcCurve, and sets width and texture tiling from height. Every third frame it
 * redraws the points displaced along the object's right axis by a sine wave whose amplitude grows
 * along the rope.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rope : MonoBehaviour {
	//--------------------------------------------
	//Klasik var olanlar
	public float height;
	public int segment;
	public float width;
	public bool arc = false;
	public float arcWidth;
	public Vector2 uvScale;
	public Vector2 uvOffset = Vector2.zero;
	public AnimationCurve arcCurve;




	LineRenderer lineRenderer;
    int vertexCount = 0;
    List<Vector3> verts;

	//--------------------------------------------
	//Animatik olanlar
	public float anim_power;
	public float anim_speed;
	public float anim_wave = 0f;
	public float anim_seed = 0f;

    float time = 0;
    float time2 = 0;

    int frameCounter = 0;
    static int seed = 0;
	void Start () {
		lineRenderer = GetComponent<LineRenderer>();
        Make();
        seed++;
        // The shared seed alternates the starting counter between 0 and 1, so neighbouring ropes
        // animate on different frames.
        frameCounter = (int)Mathf.Repeat(seed, 2);
    }

	void Make() {
        verts = new List<Vector3>();
        float b = 0f;
		// Example: segment 4 gives step 0.25 and points at 0, 0.25, 0.5 and 0.75 of height; float
		// error in b can change the count by one, and segment 0 yields a single point.
		float step = 1f/segment;
		for( b=0f;b<1f;b+=step) {
            if(arc) {
                verts.Add(new Vector3(Mathf.Lerp(-arcWidth * 0.5f, arcWidth * 0.5f, b), arcCurve.Evaluate(b)*height, 0f));
            } else {
                verts.Add(new Vector3(0f, b * height, 0f));
            }
		}
        lineRenderer.endWidth = lineRenderer.startWidth = width;
        vertexCount = verts.Count;
        lineRenderer.positionCount = vertexCount;
        lineRenderer.SetPositions(verts.ToArray());


        lineRenderer.material.mainTextureOffset = uvOffset;
        lineRenderer.material.mainTextureScale = new Vector2(uvScale.x * Mathf.Abs(height), uvScale.y);
    }

	void Update () {
        time += Time.deltaTime * anim_speed;
        time2 += Time.deltaTime * anim_speed * 1.1234565f;

        frameCounter += 1;
        if(frameCounter > 2) {
            AnimationUpdate();
            frameCounter = 0;
        }
	}

	void AnimationUpdate() {
		//Sade animasyon
		Vector3 myRight = transform.right;
		float dt = 0f;
		// Walks the same dt steps as Make, so i matches the index into verts. Changing one loop
		// without the other can overrun the list.
		float step = 1f/segment;
		int i = 0;
		for(dt=0f;dt<1f;dt+=step) {
            Vector3 r = verts[i];
            if(arc) {
                r += arcCurve.Evaluate(dt) * myRight * anim_power * Mathf.Sin(time + arcCurve.Evaluate(dt) * anim_wave + anim_seed);
            } else {
                // Displacement scales with dt, so the base stays still and the far end sways most;
                // in the arc branch arcCurve's value plays that role.
                r += (dt) * myRight * anim_power * Mathf.Sin(time + (dt) * anim_wave + anim_seed);
            }
			lineRenderer.SetPosition(i , r);
			i++;
		}
	}
}
