// Stands in for UnityEngine.UI (Graphic, Image, Text, Selectable, Button) and UnityEngine.Events
// (UnityEvent, UnityAction). Nothing is drawn; the host reads the state and invokes onClick.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }

        // A copy for an instantiated hierarchy: listeners on components inside it call the copies.
        internal UnityEvent CloneFor(Dictionary<Object, Object> map)
        {
            // Every listener is copied and retargeted where its target is in the map, where
            // Unity's Instantiate copies only persistent listeners and not those added with
            // AddListener.
            UnityEvent copy = (UnityEvent)MemberwiseClone();
            copy.listeners = new List<UnityAction>();
            foreach (UnityAction call in listeners)
            {
                Object target = call.Target as Object;
                Object mapped;
                if ((object)target != null && map.TryGetValue(target, out mapped))
                {
                    copy.listeners.Add((UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), mapped, call.Method));
                }
                else
                {
                    copy.listeners.Add(call);
                }
            }
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
