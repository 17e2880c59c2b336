/*
 * A target that drops in from 20 units above targetPoint, can rise out again and destroy itself,
 * and is destroyed with sound, analytics and a particle when BulletHit is called. viewTransform
 * follows the physical position through Util.SpringPosition each physics step, and a red outline
 * fades with redBound. Balloons flagged makeOfBullet sit in GameReferee's bulletBullons while
 * enabled; others claim currentBalloon on Awake.
 */
using UnityEngine;
using System.Collections;

public class Balloon : MonoBehaviour {

    public int turnCounter { get; set; }
	bool isMoveing;
    public bool IsMoveing() {
        return isMoveing;
    }
    public Vector3 targetPoint;

    public Transform center = null;
    public Transform viewTransform = null;

    Vector3 worldPos;
    Vector3 bufferPos;

	public AudioClip enterAudioClip;
	public AudioClip expositionAudioClip;
	

    public SpriteRenderer redBoundRenderer;
    public bool redBound = false;

    public bool makeOfBullet = false;

    /// <summary>
    /// Non-bullet balloons count as moving until _Show or _Hide finishes; GameReferee.P must
    /// already exist when Awake runs.
    /// </summary>
    void Awake() {
        if(makeOfBullet) {
            isMoveing = false;
        } else {
            isMoveing = true;
            GameReferee.P.currentBalloon = this;
        }
    }

    void OnEnable() {
        if(makeOfBullet) {
            GameReferee.P.bulletBullons.Add(this);
        }
    }

    void OnDisable() {
        if(makeOfBullet) {
            GameReferee.P.bulletBullons.Remove(this);
        }
    }

    void Start() {
        UI_HUDLocatorManager.Make(viewTransform);
        worldPos = transform.position;
    }

    void Update() {
		if(redBoundRenderer) {
			Color color = redBoundRenderer.color;
			// Alpha moves 2 per second toward 0.8 or 0, so a full fade takes 0.4 s; the renderer
			// switches off once fully transparent.
			color.a = Mathf.MoveTowards(color.a , redBound ? 0.8f : 0f , Time.deltaTime * 2f);
			redBoundRenderer.color = color;
            redBoundRenderer.enabled = color.a > 0f;
		}
    }

    void FixedUpdate() {
        worldPos = Util.SpringPosition(worldPos , transform.position , ref bufferPos , 3f , 3f);
        if(viewTransform != null) {
            viewTransform.position = worldPos;
        }
    }

    public void Show() {
        StartCoroutine(_Show());
    }


    public void Hide() {
        StartCoroutine(_Hide());
    }


    IEnumerator _Show() {
		AudioManager.PlayAudioFx(enterAudioClip , 0.4f , 1f , true , 0.4f);
        isMoveing= true;

        Vector3 from = targetPoint;
        from += Vector3.up * 20f;

        transform.position = from;

        Vector3 to = targetPoint;

        float time = 0;
        // time rises by fixedDeltaTime per step, so the drop lasts about one second; LerpUnclamped
        // may overshoot on the last step, which the assignment after the loop corrects.
        while(time < 1f) {
            time += Time.fixedDeltaTime;
            transform.position = Vector3.LerpUnclamped(from, to, time);
            yield return new WaitForFixedUpdate();
        }
        transform.position = to;

        isMoveing =false;
        yield return new WaitForFixedUpdate();
    }


    IEnumerator _Hide() {
        isMoveing = true;

        Vector3 from = targetPoint;

        transform.position = from;

        Vector3 to = targetPoint;
        to += Vector3.up * 20f;

        float time = 0;
        while(time < 1f) {
            time += Time.fixedDeltaTime;
            transform.position = Vector3.LerpUnclamped(from, to, time);
            yield return new WaitForFixedUpdate();
        }
        isMoveing = false;

        yield return new WaitForFixedUpdate();
        Destroy(gameObject);
    }

	/// <summary>
	/// The particle spawns at viewTransform, the smoothed visible position, rather than
	/// transform.position.
	/// </summary>
	public void BulletHit(BulletBase bullet) {
		AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action , AnalyticsManager.Event.BalloonShot , name);
		AudioManager.PlayAudioFx(expositionAudioClip , 0.6f , 1f , true , 0.4f);
		Instantiate(ShareResource.instance.GetDestroyDinamicParticle(), viewTransform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
