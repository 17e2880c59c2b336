/*
 * Adds a shadow (underlay) and an outline to a TextMeshProUGUI by turning shader keywords on or
 * off and writing the matching material properties. Start calls SetEffects once, and it must be
 * called again after the fields change. PutToMaterial writes a similar set of values into a
 * material the caller passes in.
 */
using UnityEngine;
using TMPro;

public class TextMeshProEffect : MonoBehaviour
{
    TextMeshProUGUI text;
    public Material customMaterial;
    public bool enableShadow;
    public bool enableOutLine;
    public float shadowDilate;
    public float shadowSoftness;
    public Vector2 shadowOffste;
    public Color shadowColor = Color.black;
    public Color outLineColor = Color.black;
    public float outLineThickness = 0.5f;
    public void Start()
    {
        SetEffects();
    }
    /// <summary>
    /// Looks the text up on the first call, then applies the effects to its material.
    /// </summary>
    public void SetEffects()
    {
        if (text == null)
        {
            text = GetComponent<TextMeshProUGUI>();
        }
        // With no custom material, editing starts from the text's fontMaterial. With one, the
        // custom material asset itself is edited, so every text that uses it changes.
        Material mat = text.fontMaterial;

        if(customMaterial != null)
        {
            mat = customMaterial;
        }

        if (enableShadow)
        {
            mat.EnableKeyword("UNDERLAY_ON");
            mat.SetColor(ShaderUtilities.ID_UnderlayColor, shadowColor);
            mat.SetFloat(ShaderUtilities.ID_UnderlayDilate, shadowDilate);
            mat.SetFloat(ShaderUtilities.ID_UnderlayOffsetX, shadowOffste.x);
            mat.SetFloat(ShaderUtilities.ID_UnderlayOffsetY, shadowOffste.y);
            mat.SetFloat(ShaderUtilities.ID_UnderlaySoftness, shadowSoftness);
        }
        else
        {
            mat.DisableKeyword("UNDERLAY_ON");
        }
        if (enableOutLine)
        {
            mat.EnableKeyword("OUTLINE_ON");
            mat.SetColor(ShaderUtilities.ID_OutlineColor, outLineColor);
            // Width is half the thickness field, so the default 0.5 writes 0.25.
            mat.SetFloat(ShaderUtilities.ID_OutlineWidth, outLineThickness * 0.5f);
        }
        else
        {
            mat.DisableKeyword("OUTLINE_ON");
            mat.SetFloat(ShaderUtilities.ID_OutlineWidth, 0);
        }


        // A custom material is assigned as the shared material; otherwise the edited material goes
        // back as this text's own fontMaterial.
        if(customMaterial != null)
        {
            text.fontSharedMaterial = mat;
        }
        else
        {
            text.fontMaterial =mat;
        }
    }
    /// <summary>
    /// Edits source in place and returns that same reference. Softness and the outline keyword are
    /// not touched, and the outline width takes the thickness unhalved.
    /// </summary>
    public Material PutToMaterial(Material source)
    {
        Material mat = source;

        if (enableShadow)
        {
            mat.EnableKeyword("UNDERLAY_ON");
            mat.SetColor(ShaderUtilities.ID_UnderlayColor, shadowColor);
            mat.SetFloat(ShaderUtilities.ID_UnderlayDilate, shadowDilate);
            mat.SetFloat(ShaderUtilities.ID_UnderlayOffsetX, shadowOffste.x);
            mat.SetFloat(ShaderUtilities.ID_UnderlayOffsetY, shadowOffste.y);
        }
        else
        {
            mat.DisableKeyword("UNDERLAY_ON");
        }
        if (enableOutLine)
        {
            mat.SetColor(ShaderUtilities.ID_OutlineColor, outLineColor);
            mat.SetFloat(ShaderUtilities.ID_OutlineWidth, outLineThickness);
        }
        else
        {
            mat.SetFloat(ShaderUtilities.ID_OutlineWidth, 0);
        }
        return mat;
    }
}
