/*
 * Flies a UI coin from a world position to a target RectTransform and then destroys it. Init
 * places the coin and records the start. FixedUpdate advances a shared progress value t from 0 to
 * 1 at speed per second. LateUpdate turns t into a curved position and alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICoinMovement : MonoBehaviour
{
    private Transform fromTransform;
    private Vector3 fromWorldPosition { get; set; }
    public RectTransform toRectTransfom;
    float speed;
    RectTransform rectTransform;
    public Image coinSprite;

    public AnimationCurve xCurve = new AnimationCurve(), xCurve2 = new AnimationCurve();
    public AnimationCurve dirCurve = new AnimationCurve();
    public AnimationCurve alphaCurve = new AnimationCurve();

    Vector3 startPosition;

    float xCurveBlend;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        // A random blend between the two x curves gives each coin a slightly different arc.
        xCurveBlend = Random.Range(0, 1f);
    }

    public void Init(Vector3 fromWorldPosition, RectTransform toRectTransfom, float speed = 1)
    {
        this.fromWorldPosition = fromWorldPosition;
        this.toRectTransfom = toRectTransfom;
        this.speed = speed;
        Utility.SetWorldPosition(rectTransform, fromWorldPosition);
        rectTransform.anchoredPosition = Vector2.zero;
        rectTransform.localScale = Vector3.one;
        // Captured after placement, so all later movement is relative to this point.
        startPosition = rectTransform.position;
    }
    float t;
    private void LateUpdate()
    {
        if (toRectTransfom)
        {
            // Straight lerp plus a downward offset scaled by horizontal distance: with start x 0,
            // target x 200 and a blended curve value of 0.5, the coin sits 100 units below the
            // line.
            rectTransform.position = Vector3.Lerp(startPosition, toRectTransfom.position, t) + Vector3.down * (toRectTransfom.position.x - startPosition.x) * Mathf.Lerp(xCurve.Evaluate(t), xCurve2.Evaluate(t), xCurveBlend) + (startPosition - toRectTransfom.position) * dirCurve.Evaluate(t);

            var color = coinSprite.color;
            color.a = alphaCurve.Evaluate(t);
            coinSprite.color = color;
        }

        if (t >= 1)//time exceed
            Destroy(gameObject);
    }

    private void FixedUpdate()
    {
        if (toRectTransfom)
        {
            // With speed 1, t reaches 1 after about one second.
            t = Mathf.MoveTowards(t, 1, speed * Time.fixedDeltaTime);
        }
    }


}
