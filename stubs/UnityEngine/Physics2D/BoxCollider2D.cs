// Stand-in for Unity's BoxCollider2D (UnityEngine): an axis-aligned box of size scaled by the transform. Not Unity.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Shape GetShape()
        {
            Vector2 s = WorldScale();
            Shape shape = new Shape();
            shape.center = WorldCenter();
            shape.half = new Vector2(Mathf.Abs(size.x * s.x) * 0.5f, Mathf.Abs(size.y * s.y) * 0.5f);
            return shape;
        }
    }
}
