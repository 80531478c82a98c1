// Stand-in for the Unity engine's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems):
// graphics hold their state; the event system finds the UI under the pointer from each element's
// screen rectangle and sends pointer enter, exit, down, up and click to the handlers there.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool overrideSorting, pixelPerfect;
        public float scaleFactor = 1f, planeDistance = 100f;
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }

    public class CanvasRenderer : Component { }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
        public EventSystem currentInputModule { get; }
        public GameObject selectedObject { get; set; }
        public bool used { get; private set; }
        public void Use() => used = true;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public int pointerId { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public float distance;
        public int index, depth, sortingOrder;
        public Vector2 screenPosition;
        public bool isValid => gameObject != null;
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();
        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToList()) if (e.eventID == id) e.callback.Invoke(data);
        }
        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
    }

    public class BaseInputModule : UIBehaviour { }
    public class StandaloneInputModule : BaseInputModule { }
    public class BaseRaycaster : UIBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current { get => systems.Count > 0 ? systems[0] : null; set { if (value != null) { systems.Remove(value); systems.Insert(0, value); } } }
        public GameObject currentSelectedGameObject { get; private set; }
        public GameObject firstSelectedGameObject;
        public int pixelDragThreshold = 10;
        public bool sendNavigationEvents = true;

        void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        void OnDisable() => systems.Remove(this);

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public void SetSelectedGameObject(GameObject selected, BaseEventData data) => currentSelectedGameObject = selected;
        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        public bool IsPointerOverGameObject(int pointerId) => pointerTarget != null || Hits(Input.mousePosition).Count > 0;

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            raycastResults.AddRange(Hits(eventData.position));
            if (pointerTarget != null && raycastResults.Count == 0) raycastResults.Add(new RaycastResult { gameObject = pointerTarget, screenPosition = eventData.position });
        }

        /// <summary>Set by the player: the UI object a tap of its `click` or `press` command lands on.</summary>
        public static GameObject pointerTarget;
        static GameObject hovered, pressed, clickable;
        static Vector2 lastPosition;

        /// <summary>The UI graphics under a screen point, topmost first.</summary>
        internal static List<RaycastResult> Hits(Vector2 p)
        {
            var order = new Dictionary<GameObject, int>();
            int n = 0;
            foreach (var root in Engine.Roots()) foreach (var g in Engine.Subtree(root.gameObject)) order[g] = n++;
            var hits = new List<(RaycastResult r, int canvasOrder, int index)>();
            foreach (var g in order.Keys)
            {
                if (!g.activeInHierarchy || !(g.transform is RectTransform rt)) continue;
                var graphic = g.GetComponent<Graphic>();
                if (graphic == null || !graphic.enabled || !graphic.raycastTarget) continue;
                var canvas = g.GetComponentInParent<Canvas>();
                if (canvas == null || !canvas.enabled) continue;
                if (g.GetComponentsInParent<CanvasGroup>().Any(cg => !cg.blocksRaycasts)) continue;
                if (!rt.ScreenRect().Contains(p)) continue;
                hits.Add((new RaycastResult { gameObject = g, screenPosition = p, sortingOrder = canvas.sortingOrder }, canvas.sortingOrder, order[g]));
            }
            return hits.OrderByDescending(h => h.canvasOrder).ThenByDescending(h => h.index).Select(h => h.r).ToList();
        }

        static List<GameObject> Chain(GameObject g)
        {
            var list = new List<GameObject>();
            for (var t = g?.transform; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        static T Handler<T>(GameObject g) where T : class => g.GetComponents<Component>().FirstOrDefault(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)) as T;
        static IEnumerable<T> Handlers<T>(GameObject g) where T : class => g.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
        static GameObject FirstWith<T>(GameObject g) where T : class => Chain(g).FirstOrDefault(x => Handler<T>(x) != null);

        /// <summary>Each frame, before Update: pointer enter and exit, down, up and click to the UI under the pointer.</summary>
        internal static void ProcessPointer()
        {
            var es = current;
            if (es == null || !es.isActiveAndEnabled) return;
            Vector2 pos = Input.mousePosition;
            var data = new PointerEventData(es) { position = pos, delta = pos - lastPosition };
            lastPosition = pos;
            GameObject hit = pointerTarget;
            if (hit == null) { var hits = Hits(pos); hit = hits.Count > 0 ? hits[0].gameObject : null; }
            if (hit != null) data.pointerCurrentRaycast = new RaycastResult { gameObject = hit, screenPosition = pos };

            if (hit != hovered)
            {
                var oldChain = Chain(hovered); var newChain = Chain(hit);
                foreach (var g in oldChain.Where(g => g && !newChain.Contains(g))) foreach (var h in Handlers<IPointerExitHandler>(g)) h.OnPointerExit(data);
                foreach (var g in newChain.Where(g => !oldChain.Contains(g))) foreach (var h in Handlers<IPointerEnterHandler>(g)) h.OnPointerEnter(data);
                hovered = hit;
            }
            data.pointerEnter = hovered;
            if (Input.GetMouseButtonDown(0) && hit != null)
            {
                pressed = FirstWith<IPointerDownHandler>(hit);
                clickable = FirstWith<IPointerClickHandler>(hit);
                data.pressPosition = pos;
                data.pointerPress = pressed ?? clickable;
                if (pressed != null) foreach (var h in Handlers<IPointerDownHandler>(pressed)) h.OnPointerDown(data);
            }
            if (Input.GetMouseButtonUp(0))
            {
                data.pointerPress = pressed ?? clickable;
                if (pressed) foreach (var h in Handlers<IPointerUpHandler>(pressed)) h.OnPointerUp(data);
                if (clickable && Chain(hit).Contains(clickable))
                {
                    data.clickCount = 1;
                    foreach (var h in Handlers<IPointerClickHandler>(clickable)) h.OnPointerClick(data);
                }
                pressed = clickable = null;
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public RectTransform rectTransform => transform as RectTransform;
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
        public void CrossFadeColor(Color c, float duration, bool ignoreTimeScale, bool useAlpha) => color = c;
        public virtual void SetNativeSize() { }
        public void SetAllDirty() { }
    }

    public abstract class MaskableGraphic : Graphic { public bool maskable = true; }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite;
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public Type type;
        public FillMethod fillMethod;
        public float fillAmount = 1f;
        public bool preserveAspect, fillClockwise = true;
        public int fillOrigin;
        public override void SetNativeSize() { if (sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size; }
    }

    public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect = new Rect(0, 0, 1, 1); }

    public class Font : Object { }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public Font font;
        public TextAnchor alignment;
        public bool supportRichText = true, resizeTextForBestFit;
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        public bool interactable = true;
        public Graphic targetGraphic;
        public Transition transition = Transition.ColorTint;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public bool IsInteractable() => interactable && GetComponentsInParent<CanvasGroup>().All(g => g.interactable);
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        public bool AnyTogglesOn() => FindObjectsOfType<Toggle>().Any(t => t.group == this && t.isOn);
        internal void NotifyOn(Toggle on) { foreach (var t in FindObjectsOfType<Toggle>()) if (t.group == this && t != on) t.isOn = false; }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        public ToggleGroup group;
        [SerializeField] bool m_IsOn;
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (graphic != null) graphic.enabled = value;
                if (value && group != null) group.NotifyOn(this);
                onValueChanged.Invoke(value);
            }
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Graphic placeholder;
        public Text textComponent;
        public int characterLimit;
        public ContentType contentType;
        public bool isFocused { get; private set; }
        [SerializeField] string m_Text = "";
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                if (placeholder != null) placeholder.enabled = value.Length == 0;
                onValueChanged.Invoke(value);
            }
        }
        public void ActivateInputField() => isFocused = true;
        public void DeactivateInputField() { if (isFocused) { isFocused = false; onEndEdit.Invoke(m_Text); } }
        public override void Select() { base.Select(); isFocused = true; }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        public float size = 0.2f;
        public int numberOfSteps;
        [SerializeField] float m_Value;
        public float value
        {
            get => m_Value;
            set { value = Mathf.Clamp01(value); if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); }
        }
    }

    /// <summary>Plain: the normalized positions move the content across the viewport's extra length.</summary>
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true, inertia = true;
        public MovementType movementType = MovementType.Elastic;
        public float decelerationRate = 0.135f, scrollSensitivity = 1f;
        public Scrollbar horizontalScrollbar, verticalScrollbar;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public Vector2 velocity;
        Vector2 m_pos = new Vector2(0, 1);

        RectTransform View => viewport != null ? viewport : transform as RectTransform;
        Vector2 Extra => content == null || View == null ? Vector2.zero
            : new Vector2(Math.Max(0, content.sizeDelta.x - View.sizeDelta.x), Math.Max(0, content.sizeDelta.y - View.sizeDelta.y));

        public Vector2 normalizedPosition
        {
            get => m_pos;
            set
            {
                m_pos = value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (content != null) content.anchoredPosition = new Vector2(-Extra.x * value.x, Extra.y * (1 - value.y));
                if (horizontalScrollbar != null) horizontalScrollbar.value = value.x;
                if (verticalScrollbar != null) verticalScrollbar.value = value.y;
                onValueChanged.Invoke(value);
            }
        }
        public float horizontalNormalizedPosition { get => m_pos.x; set => normalizedPosition = new Vector2(value, m_pos.y); }
        public float verticalNormalizedPosition { get => m_pos.y; set => normalizedPosition = new Vector2(m_pos.x, value); }
        public void StopMovement() => velocity = Vector2.zero;
    }

    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
    public class RectMask2D : UIBehaviour { }
    public class GraphicRaycaster : BaseRaycaster { }
    public class CanvasScaler : UIBehaviour { }
    public abstract class LayoutGroup : UIBehaviour { public float spacing; }
    public class HorizontalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : LayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize; }
    public class ContentSizeFitter : UIBehaviour { }
    public class LayoutElement : UIBehaviour { public float preferredWidth, preferredHeight; }
}
