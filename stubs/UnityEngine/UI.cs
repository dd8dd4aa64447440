// Stand-in for the Unity engine's UI: Text, Image and Button, with only what the scripts use.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public Color color;
        string shown;

        public string text
        {
            get { return shown; }
            set { shown = Engine.NewText(gameObject, shown, value); }
        }
    }

    public class Image : Component
    {
        public Color color;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}
