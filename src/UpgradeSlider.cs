using UnityEngine;
using UnityEngine.UI;

public class UpgradeSlider : MonoBehaviour
{
    public Slider slider;
    public int maxValue;

    public Color[] colors;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Call SetMaxValue before SetValue, because the slider clamps value to its current maximum.
    /// </summary>
    public void SetValue(int value) { 
        this.slider.value = value;
    }

    public void SetColor(Color color) { 
        slider.fillRect.GetComponent<Image>().color = color;
    }

    public void SetMaxValue(int value) { 
        this.slider.maxValue = value;
    }
}
