// Stand-in for Unity UI (UnityEngine.UI) and its EventSystems (UnityEngine.EventSystems).
// Not the UI package: nothing is drawn or laid out. Components keep plain state (sprite, colour,
// fill, interactable, values); the EventSystem keeps the selection, and buttons are clicked by the host.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentField;
        public static EventSystem current
        {
            // When nothing is set, this getter searches the scene with FindObjectOfType, whereas
            // Unity's getter does no search and returns the first enabled event system registered
            // in OnEnable.
            get => currentField != null ? currentField : (currentField = FindObjectOfType<EventSystem>());
            set => currentField = value;
        }
        GameObject selected;
        public GameObject currentSelectedGameObject => selected;

        void OnEnable() { if (currentField == null) currentField = this; }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, null);
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (this.selected == selected) return;
            var old = this.selected;
            this.selected = selected;
            if (old != null) Send<IDeselectHandler>(old, h => h.OnDeselect(new BaseEventData(this)));
            if (selected != null) Send<ISelectHandler>(selected, h => h.OnSelect(new BaseEventData(this)));
        }

        /// <summary>Each frame the selected object's handlers hear OnUpdateSelected, as in Unity.</summary>
        void Update()
        {
            if (selected != null && selected.activeInHierarchy)
                Send<IUpdateSelectedHandler>(selected, h => h.OnUpdateSelected(new BaseEventData(this) { selectedObject = selected }));
        }

        static void Send<T>(GameObject go, System.Action<T> call)
        {
            foreach (var h in go.GetComponents<T>()) if (!(h is Behaviour b) || b.isActiveAndEnabled) call(h);
        }

        /// <summary>Nothing is drawn, so the pointer hits what the host names under it.</summary>
        public static readonly List<GameObject> PointerOver = new List<GameObject>();
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var go in PointerOver) if (go != null && go.activeInHierarchy) raycastResults.Add(new RaycastResult { gameObject = go });
        }
    }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, Select = 9, Deselect = 10 }

    /// <summary>Passes pointer and selection events on to the entries' listeners and keeps the last one seen.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers = new List<Entry>();
        public BaseEventData lastEvent;
        void Execute(EventTriggerType id, BaseEventData e) { lastEvent = e; foreach (var t in triggers.ToList()) if (t.eventID == id) t.callback.Invoke(e); }
        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);
        public virtual void OnDeselect(BaseEventData eventData) => Execute(EventTriggerType.Deselect, eventData);
    }

    public struct RaycastResult { public GameObject gameObject; }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored in this stub, whereas Unity keeps it on the event
        /// data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
        public GameObject selectedObject;
    }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position, delta, scrollDelta;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }
    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public struct Navigation
    {
        public Selectable selectOnDown;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Navigation navigation;
        public Graphic targetGraphic;
        public ColorBlock colors = new ColorBlock { highlightedColor = new Color(0.96f, 0.96f, 0.96f) };
    }

    public struct ColorBlock
    {
        public Color highlightedColor;
    }

    public class Button : Selectable
    {
        public Image image => targetGraphic as Image ?? GetComponent<Image>();
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>The host's click: only an active, interactable button runs its listeners.</summary>
        public bool Click()
        {
            if (!isActiveAndEnabled || !interactable) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float maxValue = 1;
        float v;
        /// <summary>
        /// Clamps between 0 and maxValue, with no minimum setting, whereas Unity clamps between
        /// minValue and maxValue and can also round to whole numbers.
        /// </summary>
        public float value { get => v; set { float c = Mathf.Clamp(value, 0, maxValue); if (c == v) return; v = c; onValueChanged.Invoke(c); } }
    }

    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        public Direction direction;
        float v;
        /// <summary>
        /// Only clamps and stores the value, whereas Unity's scrollbar also raises onValueChanged
        /// and moves its handle.
        /// </summary>
        public float value { get => v; set => v = Mathf.Clamp01(value); }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public RectTransform content, viewport;
        public Vector2 normalizedPosition = new Vector2(0, 1);
        /// <summary>Dragging and the wheel move the content by the pointer's travel.</summary>
        public void OnBeginDrag(PointerEventData eventData) { }
        public void OnDrag(PointerEventData eventData) => Move(-eventData.delta.y);
        public void OnEndDrag(PointerEventData eventData) { }
        public void OnScroll(PointerEventData eventData) => Move(eventData.scrollDelta.y);
        /// <summary>
        /// Only the stored normalizedPosition changes and the content never moves, unlike Unity,
        /// where normalizedPosition is read from and drives the content's position.
        /// </summary>
        void Move(float by) { if (content != null && content.rect.height > 0) normalizedPosition = new Vector2(normalizedPosition.x, Mathf.Clamp01(normalizedPosition.y + by / content.rect.height)); }
    }
}
