/*
 * Shows an integer value as that many active fill images, plus a complete mark once every image is
 * filled. Runs in edit mode so inspector changes preview live. A change to value is applied on the
 * next Update, not when it is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour
{
    public UnityEngine.UI.Image[] fillElements;
    public UnityEngine.UI.Image completeMark;
    [Range(0,10)]
    public int value;
    /// <summary>
    /// Copied from value in Awake, so the starting value isn't applied until value changes.
    /// </summary>
    int lastValue;
    private void Awake()
    {
        lastValue = value;   
    }

    public void SetValue(int val)
    {
        value = val;
    }

    void OnChangevalue()
    {
        // Clamped to 0 through fillElements.Length. For example, 7 with 5 images becomes 5, which
        // activates all images and shows the mark.
        value = Mathf.Min(value, fillElements.Length);
        value = Mathf.Max(value, 0);
        if (value <= fillElements.Length)
        {
            for (int i = 0; i < fillElements.Length; i++)
            {
                if (i < value)
                {
                    fillElements[i].gameObject.SetActive(true);
                }
                else
                {
                    fillElements[i].gameObject.SetActive(false);
                }
            }
        }

        if(completeMark != null)
        {
            if(value >= fillElements.Length)
            {
                completeMark.gameObject.SetActive(true);
            } else {
                completeMark.gameObject.SetActive(false);
            }
        }
    }

    private void Update()
	{
        if(lastValue != value)
        {
            OnChangevalue();
            lastValue = value;
		}
	}

}
