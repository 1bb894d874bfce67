using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>The typed commands: what a finger on the phone and a look at its screen would do.</summary>
    public static class Commands
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        // The HUD's pixels reach 1280 by 720 and the field about 120 units; the scripts park what they hide 4000 or
        // more away, behind the game camera (z -1000) or past its far plane (z 1000).
        const float OffScreen = 2000f;

        /// <summary>Runs one typed line and returns what to print (empty for nothing).</summary>
        public static string Run(string line)
        {
            string text = (line ?? string.Empty).Trim();
            if (text.Length == 0)
                return string.Empty;
            int space = text.IndexOf(' ');
            string verb = space < 0 ? text : text.Substring(0, space);
            string rest = space < 0 ? string.Empty : text.Substring(space + 1).Trim();
            try
            {
                switch (verb)
                {
                    case "click":
                        return Click(rest);
                    case "tap":
                        string[] xy = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                        float x, y;
                        if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, Inv, out x) || !float.TryParse(xy[1], NumberStyles.Float, Inv, out y))
                            return "usage: tap X Y";
                        Tap(x, y);
                        return string.Empty;
                    case "wait":
                        float s;
                        if (!float.TryParse(rest, NumberStyles.Float, Inv, out s))
                            return "usage: wait SECONDS";
                        Wait(s);
                        return string.Empty;
                    case "type":
                        int gap = rest.IndexOf(' ');
                        if (gap < 0)
                            return "usage: type NAME TEXT";
                        return Type(rest.Substring(0, gap), rest.Substring(gap + 1).Trim());
                    case "look":
                        return Look();
                    case "quit":
                        return string.Empty;
                    default:
                        return "unknown command: " + verb + " (click NAME, tap X Y, type NAME TEXT, wait SECONDS, look, quit)";
                }
            }
            catch (Exception e)
            {
                return "error: " + e;
            }
        }

        /// <summary>Presses the active object NAME: its Button's onClick when interactable, else its EventTrigger (down, one frame, up); then one frame.</summary>
        public static string Click(string name)
        {
            Mark mark = new Mark();
            GameObject go = FindActive(name);
            string refused = Unreachable(go, name);
            if (refused != null)
                return refused;
            string result = string.Empty;
            Button button = go.GetComponent<Button>();
            if (button != null && button.enabled && button.interactable)
            {
                button.onClick.Invoke();
            }
            else
            {
                EventTrigger trigger = go.GetComponent<EventTrigger>();
                if (trigger != null && trigger.enabled)
                {
                    // Held for one frame before it is lifted: what a press does (a scroll
                    // trigger scrolls while pressed) shows in that frame.
                    RunTrigger(trigger, EventTriggerType.PointerDown);
                    Engine.Step();
                    RunTrigger(trigger, EventTriggerType.PointerUp);
                }
                else
                {
                    result = button != null ? name + " is not interactable" : name + " has no button";
                }
            }
            Engine.Step();
            mark.Settle();
            return result;
        }

        /// <summary>Types text into the text field NAME (what it shows is its "Text" child), then one frame.</summary>
        public static string Type(string name, string text)
        {
            GameObject go = FindActive(name);
            string refused = Unreachable(go, name);
            if (refused != null)
                return refused;
            Transform shown = go.transform.Find("Text");
            if (go.GetComponent<Button>() != null || shown == null || shown.GetComponent<Text>() == null)
                return name + " is not a text field";
            shown.GetComponent<Text>().text = text;
            Wait(0.02f);
            return string.Empty;
        }

        /// <summary>A touch (and mouse button 0) at world point x, y, then one frame, in which what the touch chose shows.</summary>
        public static void Tap(float x, float y)
        {
            Mark mark = new Mark();
            Engine.Tap(new Vector2(x, y));
            Engine.Step();
            mark.Settle();
        }

        public static void Wait(float seconds)
        {
            Mark mark = new Mark();
            Engine.Run(seconds);
            mark.Settle();
        }

        /// <summary>
        /// Notes the scene before a command; a scene loaded at the end of the command's last frame is
        /// then drawn by one more frame (its Start runs), as the player sees it before touching it.
        /// </summary>
        struct Mark
        {
            readonly string scene;
            readonly float loadedAt;
            readonly bool set;

            public Mark()
            {
                scene = Engine.SceneName;
                loadedAt = Time.time - Time.timeSinceLevelLoad;
                set = true;
            }

            public void Settle()
            {
                if (!set)
                    return;
                bool loaded = Engine.SceneName != scene || Time.time - Time.timeSinceLevelLoad != loadedAt;
                if (loaded && Time.timeSinceLevelLoad == 0f)
                    Engine.Step();
            }
        }

        /// <summary>What the screen would show: the scene, texts, buttons, units and structures.</summary>
        public static string Look()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("scene: ").Append(SceneManager.GetActiveScene().name).Append('\n');
            if (Camera.main != null)
                sb.Append("view x: ").Append(Camera.main.transform.position.x.ToString("0.0", Inv)).Append('\n');

            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.AllObjects())
                if (go != null && go.transform.parent == null && !Engine.IsAsset(go))
                    roots.Add(go);
            foreach (GameObject root in roots)
                LookUi(root.transform, sb);

            foreach (Soldier s in UnityEngine.Object.FindObjectsOfType<Soldier>())
                Unit(sb, s.GetType().Name, s.faction, s.transform.position, s.health);
            foreach (SnowFort f in UnityEngine.Object.FindObjectsOfType<SnowFort>())
            {
                float h = 0;
                if (f.blocks != null)
                    foreach (SnowBlock b in f.blocks)
                        h += BlockHealth(b);
                Unit(sb, "SnowFort", f.faction, f.transform.position, h, f.blocks);
            }
            foreach (Snowman m in UnityEngine.Object.FindObjectsOfType<Snowman>())
                Unit(sb, "Snowman", m.faction, m.transform.position, BlockHealth(m.bottom) + BlockHealth(m.middle) + BlockHealth(m.top),
                    new[] { m.bottom, m.middle, m.top });
            foreach (Barrier b in UnityEngine.Object.FindObjectsOfType<Barrier>())
                Unit(sb, "Barrier", b.faction, b.transform.position, BlockHealth(b.bottom) + BlockHealth(b.top), new[] { b.bottom, b.top });
            foreach (RollingSnowball r in UnityEngine.Object.FindObjectsOfType<RollingSnowball>())
                Unit(sb, "RollingSnowball", null, r.transform.position);
            foreach (Medic m in UnityEngine.Object.FindObjectsOfType<Medic>())
                Unit(sb, "Medic", m.faction, m.transform.position);
            foreach (Sled l in UnityEngine.Object.FindObjectsOfType<Sled>())
                Unit(sb, "Sled", l.faction, l.transform.position);
            foreach (MagicShovel m in UnityEngine.Object.FindObjectsOfType<MagicShovel>())
                Unit(sb, "MagicShovel", m.faction, m.transform.position);

            return sb.ToString().TrimEnd('\n');
        }

        /// <summary>The active object NAME on the screen, else the first active one (parked off it), else null.</summary>
        static GameObject FindActive(string name)
        {
            GameObject parked = null;
            foreach (GameObject g in Engine.AllObjects())
                if (g.name == name && g.activeInHierarchy)
                {
                    if (OnScreen(g.transform))
                        return g;
                    parked = parked ?? g;
                }
            return parked;
        }

        /// <summary>Why a finger cannot reach the object found for NAME (none active, or parked off the screen); null when it can.</summary>
        static string Unreachable(GameObject go, string name)
        {
            if (go == null)
                return "no active " + name;
            return OnScreen(go.transform) ? null : name + " is not on the screen";
        }

        /// <summary>Where the phone's screen shows it: not moved far away, and between the camera's near and far planes.</summary>
        static bool OnScreen(Transform t)
        {
            Vector3 p = t.position;
            Camera cam = Camera.main;
            float depth = cam != null ? p.z - cam.transform.position.z : 0f;
            return Mathf.Abs(p.x) < OffScreen && Mathf.Abs(p.y) < OffScreen
                && (cam == null || (depth >= cam.nearClipPlane && depth <= cam.farClipPlane));
        }

        static void RunTrigger(EventTrigger trigger, EventTriggerType type)
        {
            if (trigger.triggers == null)
                return;
            foreach (EventTrigger.Entry entry in new List<EventTrigger.Entry>(trigger.triggers))
                if (entry.eventID == type && entry.callback != null)
                    entry.callback.Invoke(new PointerEventData(EventSystem.current));
        }

        /// <summary>Active texts, buttons and lit marks (level completed, stars earned) in hierarchy order.</summary>
        static void LookUi(Transform t, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy || !OnScreen(t))
                return;
            Text text = t.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                sb.Append(t.name).Append(": ").Append(text.text.TrimEnd().Replace("\n", "\n    ")).Append('\n');
            Button button = t.GetComponent<Button>();
            if (button != null && button.enabled)
                sb.Append('[').Append(t.name).Append(']').Append(button.interactable ? "" : " (disabled)").Append('\n');
            Image mark = t.GetComponent<Image>();
            if (mark != null && mark.enabled && mark.color.a >= 1f && Array.IndexOf(Marks, t.name) >= 0)
                sb.Append("* ").Append(t.name).Append('\n');
            for (int i = 0; i < t.childCount; i++)
                LookUi(t.GetChild(i), sb);
        }

        /// <summary>The marks the scripts switch on or light (white) over a level's button or at a level's end.</summary>
        static readonly string[] Marks = { "Completed", "Star1", "Star2", "Star3" };

        static float BlockHealth(SnowBlock b)
        {
            return b != null ? b.health : 0f;
        }

        /// <summary>A structure's block shows when its sprite is drawn within the height the camera shows.</summary>
        static bool BlockShown(SnowBlock b)
        {
            Camera cam = Camera.main;
            return b.blockRenderer != null && b.blockRenderer.enabled
                && (cam == null || Mathf.Abs(b.block.transform.position.y - cam.transform.position.y) <= cam.orthographicSize);
        }

        static void Unit(StringBuilder sb, string type, int? faction, Vector3 p, float health = float.NaN, SnowBlock[] blocks = null)
        {
            sb.Append(type);
            if (faction.HasValue)
                sb.Append(" faction ").Append(faction.Value.ToString(Inv));
            sb.Append(" at (").Append(p.x.ToString("0.0", Inv)).Append(", ").Append(p.y.ToString("0.0", Inv)).Append(')');
            if (!float.IsNaN(health))
                sb.Append(" health ").Append(health.ToString("0.#", Inv));
            if (blocks != null)
            {
                SnowBlock[] used = Array.FindAll(blocks, b => b != null && b.active);
                sb.Append(" blocks ").Append(Array.FindAll(used, BlockShown).Length.ToString(Inv)).Append('/').Append(used.Length.ToString(Inv));
            }
            sb.Append('\n');
        }
    }
}
