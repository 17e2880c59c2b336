// Stand-in for TextMesh Pro's TMPro.ShaderUtilities: the property ids of its font material.
using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// Holds only outline and underlay ids, while TextMesh Pro also defines others, such as
    /// ID_FaceColor.
    /// </summary>
    public static class ShaderUtilities
    {
        public static readonly int ID_OutlineColor = Shader.PropertyToID("_OutlineColor");
        public static readonly int ID_OutlineWidth = Shader.PropertyToID("_OutlineWidth");
        public static readonly int ID_UnderlayColor = Shader.PropertyToID("_UnderlayColor");
        public static readonly int ID_UnderlayOffsetX = Shader.PropertyToID("_UnderlayOffsetX");
        public static readonly int ID_UnderlayOffsetY = Shader.PropertyToID("_UnderlayOffsetY");
        public static readonly int ID_UnderlayDilate = Shader.PropertyToID("_UnderlayDilate");
        public static readonly int ID_UnderlaySoftness = Shader.PropertyToID("_UnderlaySoftness");
    }
}
