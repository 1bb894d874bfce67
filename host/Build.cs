/*
 * Static helpers that create named GameObjects and attach components, so scene and prefab code can
 * build a hierarchy one line at a time. Every helper goes through Obj, which sets the parent
 * before the position. Text, Button and Image add a RectTransform before their UI component, and
 * Button nests a child named "Text" that holds its label.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>Small helpers the scene builders use to make objects the way the editor would.</summary>
    public static class Build
    {
        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            // worldPositionStays is false, so the localPosition set next is measured from the
            // parent; with no parent it is a world position.
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// Uses Obj's default coordinates, so the new object always starts at local (0, 0, 0).
        /// </summary>
        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<RectTransform>();
            Text t = go.AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>A button with an Image and a "Text" child, its onClick wired as the scene would.</summary>
        public static Button Button(string name, Transform parent, UnityAction onClick = null, string label = "")
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<RectTransform>();
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            // The label child is always named "Text", even when label is empty.
            Text("Text", go.transform, label);
            if (onClick != null)
                b.onClick.AddListener(onClick);
            return b;
        }

        public static Image Image(string name, Transform parent)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<RectTransform>();
            return go.AddComponent<Image>();
        }
    }
}
