// Stand-in for TextMeshPro (namespace TMPro): the world-space text component, holding its text.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshPro : MaskableGraphic
    {
        public string text { get; set; } = "";
    }
}
