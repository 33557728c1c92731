// Stand-ins for the asset-store packages the scripts call: TextMeshPro (TMPro), ControlFreak2's touch button
// animator and DynamicShadowProjector's draw target; members called only.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { Center, Left, Right }

    public class TextMeshPro : Behaviour
    {
        public string text = "";
        public float fontSize = 36;
        public TextAlignmentOptions alignment;
        public Color color = Color.white;
        public int meshUpdates;
        public void ForceMeshUpdate() => meshUpdates++;
    }

    public class TMP_ColorGradient : ScriptableObject
    {
        public Color topLeft = Color.white, topRight = Color.white, bottomLeft = Color.white, bottomRight = Color.white;
    }
}

namespace ControlFreak2
{
    public class TouchButtonSpriteAnimator : Behaviour
    {
        public Color color = Color.white;
        public void SetColor(Color c) => color = c;
    }
}

namespace DynamicShadowProjector
{
    public class DrawTargetObject : Behaviour { }
}
