/*
 * Mirrors this object's Slider and Text onto each target element. Start copies the slider's range
 * and value once, and Update then copies the slider value and the text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIElementLink : MonoBehaviour {

    private Slider slider;
    private Image image;
    private Text text;

    public RectTransform[] targets;

    /// <summary>
    /// Components are looked up once, and any that are absent stay null, so their copy is skipped
    /// for every target.
    /// </summary>
    void Start () {
        slider = GetComponent < Slider > ();
        image = GetComponent < Image > ();
        text = GetComponent < Text > ();

        if ( targets.Length > 0 ) {
            foreach ( RectTransform target in targets ) {
                Slider targetSlider = target.GetComponent < Slider > ();

                // Min and max are copied before the value so that the value is not clamped to the
                // target's old range.
                if ( slider != null && targetSlider != null ) {
                    targetSlider.minValue = slider.minValue;
                    targetSlider.maxValue = slider.maxValue;
                    targetSlider.value = slider.value;
                }
            }
        }
    }

    void Update () {
        if ( targets.Length > 0 ) {
            // Target components are looked up again each frame, so a target that gains or loses a
            // component later is still handled.
            foreach ( RectTransform target in targets ) {
                Slider targetSlider = target.GetComponent < Slider > ();
                Image targetImage = target.GetComponent < Image > ();
                Text targetText = target.GetComponent < Text > ();

                if ( slider != null && targetSlider != null ) {
                    targetSlider.value = slider.value;
                }

                if ( image != null && targetImage != null ) {
                }

                if ( text != null && targetText != null ) {
                    targetText.text = text.text;
                }
            }
        }
    }
}
