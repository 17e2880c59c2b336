using UnityEngine;
using UnityEngine.Serialization;

public class UIResourcePoint : MonoBehaviour
{
    public UIResourceCollectManager manager;
    public float speed = 1;
    public Animator animator;
    public Transform target;

    private Vector3 fromPos, toPos;

    private bool move;

    private float t;
    
    private Vector2 wobble;

    private bool endPlayed;
    // Start is called before the first frame update
    void Start()
    {
        fromPos = transform.position;
        fromPos.x += Random.Range(-4f, 4f);
        fromPos.y += Random.Range(-4f, 4f);
        transform.position = fromPos; 
        // The target is sampled once here, so later target movement is not followed.
        toPos = target.position;
        toPos.x += Random.Range(-2f, 2f);
        toPos.y += Random.Range(-2f, 2f);
        wobble = new Vector2(
            Random.Range(-20, 20f),
            Random.Range(-10f, 10f));
    }

    // Update is called once per frame
    void Update()
    {
        if(move)
        {
            t += Time.deltaTime * speed;
            var nowPos = transform.position;
            // LerpUnclamped lets curve values outside 0..1 overshoot the endpoints; the wobble
            // offset is scaled by its own curve at the same t.
            nowPos.x = Mathf.LerpUnclamped(fromPos.x, toPos.x, manager.curveX.Evaluate(t)) + wobble.x * manager.trlorance.Evaluate(t);
            nowPos.y = Mathf.LerpUnclamped(fromPos.y, toPos.y, manager.curveY.Evaluate(t))+ wobble.y * manager.trlorance.Evaluate(t);
            transform.position = nowPos;
        }

        // t only advances while move is set, so this fires after the flight starts; endPlayed limits
        // the end animation and sound to one play.
        if (!endPlayed && t > 0.8f)
        {
            endPlayed = true;
            animator.SetBool("end", true);
            AudioManager.PlayAudioFx(manager.hitCoin, 1f,
                Random.Range(0.98f, 1.02f), false, 0f);
        }
    }

    private void Move()
    {
        move = true;
    }

    private void End()
    {
        Destroy(gameObject);
    }
}
