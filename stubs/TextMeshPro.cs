// Stand-in for TextMeshPro and uGUI's graphic base classes (data holders that Engine.ScreenText reads): not Unity's code.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : EventSystems.UIBehaviour
    {
        Color colorValue = Color.white;

        public Color color
        {
            get => colorValue;
            set => colorValue = value;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        string textValue = "";

        public string text
        {
            get => textValue;
            set => textValue = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
