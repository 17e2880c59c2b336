/*
 * Screen-edge marker for a world target: each LateUpdate converts the target position with
 * Utility.WorldToViewPoint and anchors this image at that fraction of its parent. The image shows
 * and rotates only when the position goes past the top, right or left edge. The marker destroys
 * itself once target is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD_LocatorItem : MonoBehaviour
{
    RectTransform rectTransform;
    public Transform target;
    Image image;
    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        image = GetComponent<Image>();
        image.enabled = false;
    }
    public void Remove()
    {
        Destroy(gameObject);
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void LateUpdate()
    {
        if (target != null)
        {
            Vector3 pos = Utility.WorldToViewPoint(target.transform.position);
            bool onEdge = false;

            // Top is checked first and the side checks come after, so for a target off the
            // top-right, pos becomes (1, 1) and the later -90 rotation wins.
            if (pos.y > 1)
            {
                onEdge = true;
                pos.y = 1;
                rectTransform.rotation = Quaternion.Euler(0, 0, 0);
            }
            if (pos.x > 1)
            {
                onEdge = true;
                pos.x = 1;
                rectTransform.rotation = Quaternion.Euler(0, 0, -90);
            }
            if (pos.x < 0)
            {
                onEdge = true;
                pos.x = 0;
                rectTransform.rotation = Quaternion.Euler(0, 0, 90);
            }

            image.enabled = onEdge;
            // With zero offset and both anchors at pos, pos (1, 0.4) puts the marker at the right
            // edge, 40% up the parent.
            rectTransform.anchoredPosition = Vector3.zero;
            rectTransform.anchorMin = pos;
            rectTransform.anchorMax = pos;
        }
        else
        {
            Remove();
        }
    }
}
