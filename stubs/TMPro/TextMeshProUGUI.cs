// Stand-in for TextMeshPro's UI text: it holds its text; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text { get; set; } = "";
    }
}
