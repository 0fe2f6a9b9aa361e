// Stands in for TextMeshPro: the text fields that the scripts read and write.
using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// Text here is plain data.
    /// </summary>
    public class TMP_InputField
    {
        public string text = "";
    }

    public class TextMeshProUGUI
    {
        public string text = "";
        public GameObject gameObject = new GameObject();
    }
}
