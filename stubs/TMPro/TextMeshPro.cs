// Stand-in for TextMesh Pro's 3-D text component (TMPro.TextMeshPro): the text and colour the game sets.
using UnityEngine;

namespace TMPro
{
    public partial class TextMeshPro : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
