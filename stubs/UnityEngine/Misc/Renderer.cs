// Stand-in for Unity's Renderer, SpriteRenderer and MeshRenderer (UnityEngine): hold their values; nothing is drawn. Not Unity.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        int m_SortingOrder;
        string m_SortingLayerName = "Default";
        Material m_Material;
        int m_MaterialOwner;   // instance id of the renderer that owns m_Material (a copy made by Instantiate does not)

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value ?? "Default"; } }
        public bool isVisible => m_Enabled && gameObject != null && gameObject.activeInHierarchy;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; m_MaterialOwner = 0; }
        }

        /// <summary>This renderer's own material: made from the shared one on first use, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (m_Material == null || m_MaterialOwner != GetInstanceID())
                {
                    m_Material = m_Material == null ? new Material() : new Material(m_Material);
                    m_MaterialOwner = GetInstanceID();
                }
                return m_Material;
            }
            set { m_Material = value; m_MaterialOwner = GetInstanceID(); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        Color m_Color = new Color(1f, 1f, 1f, 1f);
        Sprite m_Sprite;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }
}
