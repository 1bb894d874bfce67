// Stand-in for Unity's Input, Touch and TouchPhase (UnityEngine): touch and mouse state set by the host for one frame. Not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>A phone: touchSupported is true and a touch is also mouse button 0. The host sets input with
    /// SimulateTap / SimulateTouches; it shows at once and is cleared at the end of the next Engine.Step().</summary>
    public static class Input
    {
        static readonly List<Touch> current = new List<Touch>();
        static Vector3 mousePos;
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static bool armed;

        public static Vector3 mousePosition => mousePos;
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool mousePresent => false;
        public static int touchCount => current.Count;
        public static Touch[] touches => current.ToArray();
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= current.Count) throw new ArgumentException("Index out of bounds.");
            return current[index];
        }
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && held[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && down[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && up[button];
        public static bool anyKey => held[0];
        public static bool anyKeyDown => down[0];
        public static float GetAxis(string axisName) => 0f;

        /// <summary>A one-frame tap at a screen point: touchCount 1, GetTouch(0) Began with tapCount 1, mousePosition,
        /// GetMouseButtonDown(0), GetMouseButton(0) and GetMouseButtonUp(0) all true. Visible now and through the next
        /// Engine.Step(), then cleared (mousePosition stays).</summary>
        public static void SimulateTap(Vector2 screenPosition)
        {
            SimulateTouches(new Touch { fingerId = 0, position = screenPosition, rawPosition = screenPosition, phase = TouchPhase.Began, tapCount = 1 });
            up[0] = true;
        }

        /// <summary>One frame of the given touches (for drags and pinches). Mouse: position of the first touch, button 0
        /// held while a touch is down, Down on Began, Up on Ended/Canceled.</summary>
        public static void SimulateTouches(params Touch[] touches)
        {
            Clear();
            current.AddRange(touches);
            if (touches.Length > 0)
            {
                Touch t = touches[0];
                mousePos = new Vector3(t.position.x, t.position.y, 0f);
                held[0] = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
                down[0] = t.phase == TouchPhase.Began;
                up[0] = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
            }
            armed = true;
        }

        /// <summary>Moves the mouse pointer only (no button).</summary>
        public static void SetMousePosition(Vector2 screenPosition) { mousePos = new Vector3(screenPosition.x, screenPosition.y, 0f); }

        internal static void EndFrame()
        {
            if (!armed) return;
            armed = false;
            current.Clear();
            for (int i = 0; i < 3; i++) held[i] = down[i] = up[i] = false;
        }

        internal static void Clear()
        {
            armed = false;
            current.Clear();
            for (int i = 0; i < 3; i++) held[i] = down[i] = up[i] = false;
        }
    }
}
