// Stand-in for Unity's Material and Sprite (UnityEngine): plain holders (a colour, a name); nothing is drawn. Not Unity.
namespace UnityEngine
{
    public class Material : Object
    {
        Color m_Color = new Color(1f, 1f, 1f, 1f);

        public Color color { get { return m_Color; } set { m_Color = value; } }

        public Material() { }

        public Material(Material source)
        {
            if (!ReferenceEquals(source, null))
            {
                m_Color = source.m_Color;
                name = source.name;
            }
        }
    }

    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }
}
