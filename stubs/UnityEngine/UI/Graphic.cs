// Stand-in for Unity's Graphic, MaskableGraphic, Image and Text (UnityEngine.UI): components holding their values; nothing is drawn. Not Unity.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        /// <summary>
        /// Setting color, material or raycastTarget only stores the value. Unity's setters also
        /// mark the graphic dirty so that it is rebuilt.
        /// </summary>
        public virtual Color color { get; set; } = Color.white;
        static Material s_DefaultMaterial;
        Material m_Material;

        /// <summary>Never null: with none set, the one default material all graphics share.</summary>
        public virtual Material material
        {
            get { return m_Material ?? (s_DefaultMaterial ??= new Material()); }
            set { m_Material = value; }
        }
        public virtual bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                if (rt != null) return rt;
                rt = GetComponent<RectTransform>();
                if (rt == null) rt = gameObject.AddComponent<RectTransform>();
                return rt;
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3,
        }

        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); }
        }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;
    }
}
