// The player's builders for scene objects in their plainest form: objects, UI elements laid out in
// screen pixels, blank placeholder sprites and sounds.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Make
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component =>
        Obj(name, parent, x, y).AddComponent<T>();

    /// <summary>A blank sprite of the given size in pixels, 100 pixels a unit.</summary>
    public static Sprite Sprite(string name, int width, int height)
    {
        var tex = new Texture2D(width, height) { name = name };
        var s = UnityEngine.Sprite.Create(tex, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100);
        s.name = name;
        return s;
    }

    /// <summary>A silent clip of the given length.</summary>
    public static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

    public static Camera Camera(float size = 5f)
    {
        var cam = Add<Camera>("Main Camera", null, 0, 0);
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.orthographicSize = size;
        return cam;
    }

    public static SoundManager SoundManager() => Add<SoundManager>("SoundManager");

    public static EventSystem EventSystem()
    {
        return Add<EventSystem>("EventSystem");
    }

    /// <summary>A screen-space canvas: its children's positions are pixels from the screen's centre.</summary>
    public static Transform Canvas(string name = "Canvas", int order = 0)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        go.AddComponent<Canvas>().sortingOrder = order;
        return rt;
    }

    public static RectTransform UI(Transform parent, string name, float x, float y, float w, float h)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        rt.SetParent(parent, false);
        rt.localPosition = new Vector3(x, y, 0);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    /// <summary>Lays out the items code puts under a UI object one after another, as a layout group in a scene does.</summary>
    public static void Row(Transform t, bool column = false)
    {
        var group = column ? (HorizontalOrVerticalLayoutGroup)t.gameObject.AddComponent<VerticalLayoutGroup>() : t.gameObject.AddComponent<HorizontalLayoutGroup>();
        group.spacing = 10;
    }

    public static Image Image(Transform parent, string name, float x, float y, float w, float h)
    {
        var image = UI(parent, name, x, y, w, h).gameObject.AddComponent<Image>();
        image.sprite = Sprite(name, (int)Math.Max(1, w), (int)Math.Max(1, h));
        return image;
    }

    public static Text Text(Transform parent, string name, float x, float y, float w, float h, string text = "")
    {
        var t = UI(parent, name, x, y, w, h).gameObject.AddComponent<Text>();
        t.text = text;
        t.raycastTarget = false;
        return t;
    }

    /// <summary>A button with its image, a label, and a click listener wired as the scene would.</summary>
    public static Button Button(Transform parent, string name, float x, float y, float w, float h, UnityAction onClick = null)
    {
        var image = Image(parent, name, x, y, w, h);
        var b = image.gameObject.AddComponent<Button>();
        b.targetGraphic = image;
        if (onClick != null) b.onClick.AddPersistentListener(onClick);
        return b;
    }

    public static Toggle Toggle(Transform parent, string name, float x, float y, float w, float h)
    {
        var image = Image(parent, name, x, y, w, h);
        var t = image.gameObject.AddComponent<Toggle>();
        t.targetGraphic = image;
        t.graphic = Image(t.transform, "Checkmark", 0, 0, w * 0.6f, h * 0.6f);
        t.graphic.enabled = false;
        return t;
    }

    /// <summary>A button held down: its pointer down and up wired as the scene would, through an EventTrigger.</summary>
    public static void Held(Transform parent, string name, float x, float y, UnityAction down, UnityAction up)
    {
        var trigger = Image(parent, name, x, y, 90, 90).gameObject.AddComponent<EventTrigger>();
        foreach (var (id, call) in new[] { (EventTriggerType.PointerDown, down), (EventTriggerType.PointerUp, up) })
        {
            var entry = new EventTrigger.Entry { eventID = id };
            entry.callback.AddPersistentListener(call);
            trigger.triggers.Add(entry);
        }
    }

    /// <summary>The full-screen loading overlay with its turning circle, hidden until shown.</summary>
    public static LoadingOverlay LoadingOverlay(Transform canvas)
    {
        var image = Image(canvas, "LoadingOverlay", 0, 0, Screen.width, Screen.height);
        image.color = new Color(0, 0, 0, 0.6f);
        Image(image.transform, "Circle", 0, 0, 100, 100).gameObject.AddComponent<LoadingCircleAnimation>();
        image.gameObject.SetActive(false);
        return image.gameObject.AddComponent<LoadingOverlay>();
    }
}
