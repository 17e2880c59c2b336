/*
 * Shows an upgrade level in one of two ways: on a UI Slider with a value/max label, or, when no
 * slider is set, as a sprite strip whose image and tint advance with the value. Setting value
 * updates whichever display is in use and swaps in the max icon once value reaches maxUpgrade. An
 * availability badge can be shown after a delay and is suppressed at the maximum.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradeProgress : MonoBehaviour
{
    public Image fillRect;
    public Image maxIcon;
    public GameObject availableBadge;
    public int maxUpgrade = 15;
    public Sprite[] fillSpeites;
    int m_value;
    public Color[] fillColors;
    public int maxValue;
    public Slider slider;
    public TextMeshProUGUI sliderLable;

    void Awake()
    {
        if (!slider)
        {
            // Without a slider, maxValue is the sprite count minus one, which is the number of
            // steps per colour stage.
            maxValue = fillSpeites.Length - 1;
        }
    }
    void Start()
    {
        if (slider)
        {
            fillRect = slider.fillRect.GetComponent<Image>();
        }
        SetSliderMaxValue(maxUpgrade);
        RefreshUI();

    }
    public int value
    {
        get
        {
            return m_value;
        }
        set
        {
            m_value = value;
            if (slider != null)
            {
                slider.value = value;
                RefreshUI();
            }
            else
            {
                // With 6 sprites maxValue is 5, so value 7 shows sprite 2 in colour stage 1 and
                // value 10 shows sprite 0 in stage 2. An index out of range keeps the previous
                // sprite or colour.
                int spriteIndex = value % maxValue;
                int colorStage = value / maxValue;
                if (spriteIndex < fillSpeites.Length)
                {
                    fillRect.sprite = fillSpeites[spriteIndex];
                }
                

                if (colorStage < fillColors.Length)
                {
                    SetColor(fillColors[colorStage]);
                }
                 
                if (value >= maxUpgrade)
                {
                    fillRect.gameObject.SetActive(false);
                    maxIcon.gameObject.SetActive(true);
                }
                else
                {
                    fillRect.gameObject.SetActive(true);
                    maxIcon.gameObject.SetActive(false);
                }
                
            }
        }
    }

    public void SetColor(Color color)
    {
        fillRect.color = color;
    }
    public void SetSliderMaxValue(int value)
    {
        if (slider)
        {
            slider.maxValue = value;
        }
        maxUpgrade = value;
        RefreshUI();
    }
    public void ShowAvlableBadge(float delay = 0)
    {
        // CancelInvoke clears every pending invoke on this component, so repeated calls restart
        // the delay and a pending show cannot outlive a hide.
        CancelInvoke();
        Invoke("ShowBadge", delay);
    }
    public void ShowBadge()
    {
        if (availableBadge != null && !IsMax())
            availableBadge.gameObject.SetActive(true);
    }
    public void HideAvlableBadge()
    {
        CancelInvoke();
        if (availableBadge != null)
            availableBadge.gameObject.SetActive(false);
    }
    void RefreshUI()
    {
        if(sliderLable)
        {
            // Only the slider mode has a label; the text reads, for example, 3/15.
            sliderLable.text = string.Format("{0}/{1}", slider.value, slider.maxValue);
            if (value >= maxUpgrade)
            {
                slider.gameObject.SetActive(false);
                maxIcon.gameObject.SetActive(true);
            }
            else
            {
                slider.gameObject.SetActive(true);
                maxIcon.gameObject.SetActive(false);
            }

        }
    }
    public bool IsMax()
    {
        if (value >= maxUpgrade)
            return true;
        else
            return false;
    }
}
