// Stand-in for TextMeshPro (TMPro): text components holding their text. Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Behaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}
