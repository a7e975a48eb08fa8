// Plain stand-in for Unity's UI and event system: labels, images and toggles that hold their state.
// With no pointer in this host, the pointer is never over a UI object; the host's button clicks are
// delivered in the event system's Update, as the engine delivers them.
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
        private readonly System.Collections.Generic.Queue<System.Action> clicks = new System.Collections.Generic.Queue<System.Action>();

        public static EventSystem current { get; private set; }

        public void Click(System.Action onClick)
        {
            clicks.Enqueue(onClick);
        }

        void Update()
        {
            while (clicks.Count > 0)
            {
                clicks.Dequeue()();
            }
        }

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
