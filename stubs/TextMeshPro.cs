// Stand-in for TextMeshPro's UI text component (TMPro): holds the text it shows.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
    }
}
