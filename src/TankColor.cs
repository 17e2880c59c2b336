/*
 * Pushes the tank's tint settings to its sprites and belt materials whenever they change. Start
 * collects the child sprite renderers, skipping any whose name contains "NN" or equals "lockIcon".
 * Update detects changes through a weighted sum of the four sliders. The effect coroutines and the
 * ChangeColor/ChangeTheme setters only write the public fields; Update applies them on the next
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankColor : MonoBehaviour
{
    /// <summary>
    /// Sprite color packs the settings into channels: r = Hue, g = ColorWeight, b = 1 − Dark, a =
    /// Hue2.
    /// </summary>
    private Color color = Color.white;

    List<SpriteRenderer> renderers;

    public MeshRenderer beltRenderers1;
    public MeshRenderer beltRenderers2;
    public MeshRenderer dark1;
    public MeshRenderer dark2;
    
    [Range(0,1)]
    public float Hue;
    [Range(0,1)]
    public float Hue2;

    [Range(0,1)]
    public float ColorWeight = 1;
    [Range(0,1)]
    public float Dark;

    /// <summary>
    /// Starts far from any real sum so the first Update always applies colors.
    /// </summary>
    private float lastColorSum = -1000;

    private void Start()
    {
        SpriteRenderer[] spriteRenderers = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
        renderers = new List<SpriteRenderer>();
        foreach (var item in spriteRenderers)
        {
            if (item != null && !item.name.Contains("NN") && !item.name.Equals("lockIcon"))
            {
                renderers.Add(item);
            }
        }
    }

    private void Update()
    {
        // Different exponents make the sum change when values swap; Hue 0.5 and Hue2 0.2 exchanged
        // give different sums.
        float colorSum = Mathf.Pow(Hue, 1.1f) +
                     Mathf.Pow(Hue2, 1.2f) +
                     Mathf.Pow(ColorWeight, 1.3f) +
                     Mathf.Pow(Dark, 1.4f);

        if (lastColorSum != colorSum)
        {
            color = new Color(Hue, ColorWeight, 1 - Dark, Hue2);

            foreach (var spriteRenderer in renderers)
            {
                if (spriteRenderer != null)
                    spriteRenderer.color = color;
            }

            if (beltRenderers1 != null)
            {
                // Fades from white toward transparent black as Dark rises; Dark 0.5 gives (0.5,
                // 0.5, 0.5, 0.5). Using `.material` gives this renderer its own material instance.
                beltRenderers1.material.color = Color.Lerp(Color.white, new Color(0, 0, 0, 0), Dark);
            }

            if (beltRenderers2 != null)
            {
                beltRenderers2.material.color = Color.Lerp(Color.white, new Color(0, 0, 0, 0), Dark);
            }

            if (dark1 != null)
            {
                dark1.material.color = Color.Lerp(Color.white, new Color(0, 0, 0, 0), Dark);
            }

            if (dark2 != null)
            {
                dark2.material.color = Color.Lerp(Color.white, new Color(0f, 0f, 0f, 0f), Dark);
            }
        }

        lastColorSum = colorSum;
    }


    #region effect
    public void DarkEffect_1To0()
    {
        StartCoroutine(_DarkEffect_1To0());
    }
    public void ColorEffect_0To1To0()
    {
        StartCoroutine(_ColorEffect_0To1To0());
    }

    /// <summary>
    /// Holds Dark at 1 for about one second, then ramps it linearly back to 0 over about one
    /// second.
    /// </summary>
    IEnumerator _DarkEffect_1To0()
    {
        float t = 1;
        Dark = 1;
        while (t > 0)
        {
            Dark = 1;
            t -= Time.deltaTime;
            yield return true;
        }

        t = 1;
        while (t > 0)
        {
            Dark = Mathf.Clamp01(t);
            t -= Time.deltaTime * 1;

            yield return true;
        }

        Dark = 0;
    }

    /// <summary>
    /// Ramps Dark up to 1 in about 0.1 s (ten times faster), holds it for one second, then fades
    /// back over about one second.
    /// </summary>
    IEnumerator _ColorEffect_0To1To0()
    {
        float t = 0;
        Dark = 0;
        while (t < 1)
        {
            Dark = Mathf.Clamp01(t);
            t += Time.deltaTime * 10;

            yield return true;
        }

        Dark = 1;

        yield return new WaitForSeconds(1);

        t = 1;
        while (t > 0)
        {
            Dark = Mathf.Clamp01(t);
            t -= Time.deltaTime * 1;

            yield return true;
        }

        Dark = 0;
    }
    #endregion

    /// <summary>
    /// Only sets the fields; Update picks up the change through the sum comparison.
    /// </summary>
    public void ChangeColor(float hue1, float hue2)
    {
        Hue = hue1;
        Hue2 = hue2;
    }

    public void ChangeTheme(TankTheme theme)
    {
        Hue = theme.hue1;
        Hue2 = theme.hue2;
        ColorWeight = theme.colorWeight;
    }
}
