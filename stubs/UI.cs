// Stand-in for Unity's UI system (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// the widgets' state and events; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        void OnEnable() => current = this;
    }
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public GameObject pointerDrag;
    }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : MonoBehaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public Sprite sprite; public float fillAmount = 1; }
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Throws when EventSystem.current is null in this stub, whereas Unity's Select just
        /// returns without selecting.
        /// </summary>
        public void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
    }
    public class Button : Selectable { public UnityEvent onClick = new UnityEvent(); }
    public class ScrollRect : MonoBehaviour { public float verticalNormalizedPosition = 1; }
    public class InputField : Selectable
    {
        public string text = "";
        public int characterLimit;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
        public bool isFocused => EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject;
        /// <summary>
        /// Empty body here, while Unity's MoveTextEnd moves the caret to the end of the text.
        /// </summary>
        public void MoveTextEnd(bool shift) { }
        // Enter ends the edit of a focused field.
        void Update()
        {
            if (isFocused && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))) onEndEdit.Invoke(text);
        }
    }
}
