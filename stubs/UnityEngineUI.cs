// Stand-in for Unity's UI: texts, images, buttons and sliders as plain values.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Button : MonoBehaviour { }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
