// Plain stand-in for Unity's UI and event system: labels, images and toggles that hold their state.
// With no pointer in this host, the pointer is never over a UI object.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        void Awake()
        {
            current = this;
        }

        public bool IsPointerOverGameObject()
        {
            return false;
        }
    }
}
