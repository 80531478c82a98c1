// Stand-in for the Unity engine's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems):
// graphics hold their state; layout groups place a row's or column's items; the event system finds
// the UI under the pointer from each element's screen rectangle and sends pointer enter, exit, down,
// up and click to the handlers there.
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
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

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

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current => systems.Count > 0 ? systems[0] : null;

        void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        void OnDisable() => systems.Remove(this);

        public bool IsPointerOverGameObject() => pointerTarget != null || Hits(Input.mousePosition).Count > 0;

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            raycastResults.AddRange(Hits(eventData.position).Select(g => new RaycastResult { gameObject = g }));
            if (pointerTarget != null && raycastResults.Count == 0) raycastResults.Add(new RaycastResult { gameObject = pointerTarget });
        }

        /// <summary>Set by the player: the UI object a tap of its `click` or `press` command lands on.</summary>
        public static GameObject pointerTarget;
        static GameObject hovered, pressed, clickable;

        /// <summary>The UI graphics under a screen point, topmost first.</summary>
        static List<GameObject> Hits(Vector2 p)
        {
            var order = new Dictionary<GameObject, int>();
            int n = 0;
            foreach (var root in Engine.Roots()) foreach (var g in Engine.Subtree(root.gameObject)) order[g] = n++;
            var hits = new List<(GameObject g, int canvasOrder, int index)>();
            foreach (var g in order.Keys)
            {
                if (!g.activeInHierarchy || !(g.transform is RectTransform rt)) continue;
                var graphic = g.GetComponent<Graphic>();
                if (graphic == null || !graphic.enabled || !graphic.raycastTarget) continue;
                var canvas = g.GetComponentInParent<Canvas>();
                if (canvas == null || !canvas.enabled) continue;
                if (g.GetComponentsInParent<CanvasGroup>().Any(cg => !cg.blocksRaycasts)) continue;
                // A rotated element is tested against the box spanned by two opposite corners, not
                // against its own rotated rectangle as Unity's graphic raycaster does.
                if (!rt.ScreenRect().Contains(p)) continue;
                hits.Add((g, canvas.sortingOrder, order[g]));
            }
            return hits.OrderByDescending(h => h.canvasOrder).ThenByDescending(h => h.index).Select(h => h.g).ToList();
        }

        static List<GameObject> Chain(GameObject g)
        {
            var list = new List<GameObject>();
            for (var t = g?.transform; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        static IEnumerable<T> Handlers<T>(GameObject g) where T : class =>
            g.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
        static GameObject FirstWith<T>(GameObject g) where T : class => Chain(g).FirstOrDefault(x => Handlers<T>(x).Any());

        /// <summary>Each frame, before Update: pointer enter and exit, down, up and click to the UI under the pointer.</summary>
        internal static void ProcessPointer()
        {
            var es = current;
            if (es == null || !es.isActiveAndEnabled) return;
            Vector2 pos = Input.mousePosition;
            var data = new PointerEventData(es) { position = pos };
            GameObject hit = pointerTarget ?? Hits(pos).FirstOrDefault();

            if (hit != hovered)
            {
                var oldChain = Chain(hovered); var newChain = Chain(hit);
                foreach (var g in oldChain.Where(g => g && !newChain.Contains(g))) foreach (var h in Handlers<IPointerExitHandler>(g)) h.OnPointerExit(data);
                foreach (var g in newChain.Where(g => !oldChain.Contains(g))) foreach (var h in Handlers<IPointerEnterHandler>(g)) h.OnPointerEnter(data);
                hovered = hit;
            }
            if (Input.GetMouseButtonDown(0) && hit != null)
            {
                pressed = FirstWith<IPointerDownHandler>(hit);
                clickable = FirstWith<IPointerClickHandler>(hit);
                if (pressed != null) foreach (var h in Handlers<IPointerDownHandler>(pressed)) h.OnPointerDown(data);
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (pressed) foreach (var h in Handlers<IPointerUpHandler>(pressed)) h.OnPointerUp(data);
                if (clickable && Chain(hit).Contains(clickable))
                    foreach (var h in Handlers<IPointerClickHandler>(clickable)) h.OnPointerClick(data);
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
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
        public bool preserveAspect;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    /// <summary>
    /// No state transition runs: targetGraphic keeps its colour when hovered, pressed or not
    /// interactable, where Unity tints it by default.
    /// </summary>
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public bool IsInteractable() => interactable && GetComponentsInParent<CanvasGroup>().All(g => g.interactable);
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

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        [SerializeField] bool m_IsOn;
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // The graphic is shown by enabling or disabling it, where Unity keeps it enabled
                // and fades its alpha.
                if (graphic != null) graphic.enabled = value;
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
        public Text textComponent;
        [SerializeField] string m_Text = "";
        public string text
        {
            get => m_Text;
            // No change event fires and no character limit or validation applies, unlike Unity's
            // InputField; nothing here feeds typed input in.
            set
            {
                m_Text = value ?? "";
                if (textComponent != null) textComponent.text = m_Text;
            }
        }
    }

    public class Scrollbar : Selectable
    {
        /// <summary>
        /// A plain field: setting it moves no handle and fires no event, where Unity clamps it to
        /// 0–1 and invokes onValueChanged.
        /// </summary>
        public float value;
    }

    /// <summary>Plain: each LateUpdate, as Unity's layout pass after the scripts' updates, the active
    /// children stand one after another in sibling order from the start edge (left, or top), `spacing`
    /// apart and centred across; a ContentSizeFitter beside it first sizes the object to hold them.</summary>
    public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour
    {
        public float spacing;
        protected abstract bool horizontal { get; }
        float Length(RectTransform c) => horizontal ? c.sizeDelta.x : c.sizeDelta.y;

        void LateUpdate()
        {
            var rt = (RectTransform)transform;
            var items = rt.OfType<RectTransform>().Where(c => c.gameObject.m_active).ToList();
            var fitter = GetComponent<ContentSizeFitter>();
            if (fitter != null && (horizontal ? fitter.horizontalFit : fitter.verticalFit) == ContentSizeFitter.FitMode.PreferredSize)
            {
                float length = items.Sum(Length) + spacing * Math.Max(0, items.Count - 1);
                rt.sizeDelta = horizontal ? new Vector2(length, rt.sizeDelta.y) : new Vector2(rt.sizeDelta.x, length);
            }
            var r = rt.rect;
            float at = 0;
            foreach (var c in items)
            {
                var p = c.localPosition;
                // Items are centred across, whereas Unity's default upper-left child alignment
                // would put a row's items at its top and a column's at its left.
                if (horizontal)
                {
                    p.x = r.xMin + at + c.pivot.x * c.sizeDelta.x;
                    p.y = r.center.y + (c.pivot.y - 0.5f) * c.sizeDelta.y;
                }
                else
                {
                    p.y = r.yMax - at - (1 - c.pivot.y) * c.sizeDelta.y;
                    p.x = r.center.x + (c.pivot.x - 0.5f) * c.sizeDelta.x;
                }
                c.localPosition = p;
                at += Length(c) + spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override bool horizontal => true; }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override bool horizontal => false; }

    /// <summary>
    /// Does nothing by itself; only a layout group on the same object reads it, while Unity's
    /// fitter also sizes an object by its own content, such as a Text's preferred size.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, PreferredSize }
        public FitMode horizontalFit, verticalFit;
    }

    /// <summary>Plain: the normalized positions move the content across its extra length beyond the view,
    /// from its left edge at the view's left edge (0) and its top edge at the view's top edge (1).</summary>
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public Scrollbar horizontalScrollbar, verticalScrollbar;
        /// <summary>
        /// The content moves only when a normalized position is set: no dragging, wheel scrolling,
        /// inertia or elasticity, no read-back of scrollbar values, and the getters return the last
        /// value set, where Unity works them out from the content's place.
        /// </summary>
        Vector2 m_pos = new Vector2(0, 1);

        Vector2 Extra
        {
            get
            {
                var view = transform as RectTransform;
                return content == null || view == null ? Vector2.zero
                    : new Vector2(Math.Max(0, content.sizeDelta.x - view.sizeDelta.x), Math.Max(0, content.sizeDelta.y - view.sizeDelta.y));
            }
        }

        Vector2 normalizedPosition
        {
            set
            {
                m_pos = value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                var view = transform as RectTransform;
                if (content != null && view != null) content.anchoredPosition = new Vector2(
                    view.rect.xMin + content.pivot.x * content.sizeDelta.x - Extra.x * value.x,
                    view.rect.yMax - (1 - content.pivot.y) * content.sizeDelta.y + Extra.y * (1 - value.y));
                if (horizontalScrollbar != null) horizontalScrollbar.value = value.x;
                if (verticalScrollbar != null) verticalScrollbar.value = value.y;
            }
        }
        public float horizontalNormalizedPosition { get => m_pos.x; set => normalizedPosition = new Vector2(value, m_pos.y); }
        public float verticalNormalizedPosition { get => m_pos.y; set => normalizedPosition = new Vector2(m_pos.x, value); }
    }
}
