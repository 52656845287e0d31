// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems), written
// from the game's calls. Not Unity's code; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    // The start sets currentSelectedGameObject while a button is clicked.
    public class EventSystem : Behaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject;

        public EventSystem()
        {
            current = this;
        }
    }
}
