// Stand-in for the Unity engine's input: mouse, keys and touches that the player sets each frame,
// with down/up edges, and the OnMouseDown/OnMouseUp/OnMouseDrag messages to the collider under the mouse.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        /// <summary>Set by the player: the state held during the next frame.</summary>
        public static Vector3 pointer;
        public static bool pointerDown;
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static Vector2[] fingers = new Vector2[0];

        static bool wasDown;
        static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
        static Touch[] m_touches = new Touch[0];
        static Vector2[] lastFingers = new Vector2[0];
        static bool down, now, up;
        static GameObject mouseTarget;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => m_touches.Length;
        public static Touch GetTouch(int i) => m_touches[i];
        /// <summary>
        /// Only button 0 can read as held, pressed or released here. Unity also reports the right
        /// (1) and middle (2) buttons.
        /// </summary>
        public static bool GetMouseButton(int b) => b == 0 && now;
        public static bool GetMouseButtonDown(int b) => b == 0 && down;
        public static bool GetMouseButtonUp(int b) => b == 0 && up;
        public static bool GetKey(KeyCode k) => keysNow.Contains(k);
        public static bool GetKeyDown(KeyCode k) => keysNow.Contains(k) && !keysBefore.Contains(k);
        public static bool GetKeyUp(KeyCode k) => !keysNow.Contains(k) && keysBefore.Contains(k);

        internal static void BeginFrame()
        {
            mousePosition = pointer;
            now = pointerDown;
            down = now && !wasDown;
            up = !now && wasDown;
            keysNow = new HashSet<KeyCode>(keysHeld);
            var touches = new List<Touch>();
            // While no fingers are set, a held mouse button yields one touch here. In Unity, a
            // mouse alone gives no touches.
            Vector2[] f = fingers.Length > 0 ? fingers : now ? new Vector2[] { pointer } : new Vector2[0];
            for (int i = 0; i < f.Length; i++)
            {
                bool had = i < lastFingers.Length;
                var delta = had ? f[i] - lastFingers[i] : Vector2.zero;
                touches.Add(new Touch { fingerId = i, position = f[i], deltaPosition = delta,
                    phase = !had ? TouchPhase.Began : delta.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary });
            }
            for (int i = f.Length; i < lastFingers.Length; i++)
                touches.Add(new Touch { fingerId = i, position = lastFingers[i], phase = TouchPhase.Ended });
            m_touches = touches.ToArray();
            lastFingers = f;
        }

        internal static void EndFrame()
        {
            wasDown = now;
            keysBefore = keysNow;
        }

        /// <summary>OnMouseDown to the scripts of the collider under the mouse, OnMouseDrag while held,
        /// OnMouseUp to the same object when the button comes up.</summary>
        internal static void DispatchMouseEvents()
        {
            // Only down, drag and up are dispatched here. Unity also sends OnMouseEnter,
            // OnMouseOver, OnMouseExit and OnMouseUpAsButton.
            if (down)
            {
                var cam = Camera.main;
                mouseTarget = null;
                if (cam != null)
                {
                    var hit = Physics2D.GetRayIntersection(cam.ScreenPointToRay(mousePosition), Mathf.Infinity, ~(1 << 2));
                    if (hit.collider != null) mouseTarget = hit.collider.gameObject;
                }
                if (mouseTarget) mouseTarget.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            else if (now && mouseTarget) mouseTarget.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
            if (up && mouseTarget)
            {
                var t = mouseTarget;
                mouseTarget = null;
                t.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
