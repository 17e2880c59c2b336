/*
 * Draws a dotted aim preview. Awake creates the dots, and Change stores the shot's power, pose and
 * sprite and passes speed and offset to Shooting. LateUpdate slides each dot along Shooting's
 * predicted path, fading it in only while the preview is shown and power is above 0.01.
 */
using UnityEngine;

public class FireWayPreview : MonoBehaviour
{
	SpriteRenderer[] dots;
	public GameObject dotSample;
	public Shooting shooting;
	public int count = 16;
	public float progressIntensity = 1;
	public float speed = 0.2f;
	public AnimationCurve alphaCurve;
	public AnimationCurve scaleCurve;


	Vector3 pos {get;set;}
	Quaternion rot {get;set;}

	float power;
	bool show;

	Sprite currentSprite;

	public float maxTime = 10;

	float showWeight;

	public bool formToDir;
	public Vector3 tutTempTargetPoint;

	void Awake () 
	{
		
		for(int i = 0; i < count; i++)
		{
			var dot = Instantiate(dotSample, transform);
			dot.name = "dot_" + i;
		}
		
		var dotRenderers = new System.Collections.Generic.List<SpriteRenderer>();
		// Only renderers whose name contains "dot_" are kept, which leaves out other sprites under
		// this transform.
		foreach(var dot in GetComponentsInChildren<SpriteRenderer>())
		{
			if(dot.name.Contains("dot_"))
			{
				dotRenderers.Add(dot);
			}
		}

		dots = dotRenderers.ToArray();
	}
	
	void LateUpdate()
	{
		Transform dot;
		int j = 0;

		showWeight = Mathf.MoveTowards(showWeight, (power > 0.01f && (show || FireController.ForceShow) ) ? 1 : 0, Time.deltaTime * 4);

		for(int i = 0; i < dots.Length; i++)
		{
			dot = dots[i].transform;

			// Dots are spaced 1/count apart and drift by speed per second, wrapping at 1: with 16
			// dots and speed 0.2, each dot loops the path every 5 seconds.
			float pogressT = Mathf.Repeat(((float)j / dots.Length) + Time.time * speed, 1);
			float progress = pogressT * progressIntensity;
			float time = progress * 2;
			dot.position = shooting.TimeToPos(time);
			dot.localScale = Vector3.one * scaleCurve.Evaluate(pogressT);

			if(formToDir)
			{
				var dir = shooting.TimeToDir(time);
				dot.eulerAngles = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
			}
			
			var color = dots[i].color;
			// A power of 1/7 (about 0.14) or more gives full strength, and showWeight eases in or
			// out over a quarter second.
			color.a = alphaCurve.Evaluate(pogressT) * Mathf.Clamp01(power * 7) * showWeight;
			dots[i].color = color;
			dots[i].sprite = currentSprite;

			dots[i].enabled = maxTime > time;
			
			j++;
		}
	}

	public void Change(float power, Quaternion rot, Vector3 pos, Sprite sprite, float offset, float maxTime = 10)
	{
		if(shooting)
		{
			this.power = power;
			this.rot = rot;
			this.pos = pos;
			this.currentSprite = sprite;
			this.maxTime = maxTime;

			this.transform.position = pos;
			this.transform.rotation = rot;
			
			shooting.speed = power * GameManager.P.maxBulletSpeed;
			shooting.offset = offset;
		}
	}

	public void Show()
	{
		show = true;
	}
	
	public void Hide()
	{
		show = false;
	}
}
