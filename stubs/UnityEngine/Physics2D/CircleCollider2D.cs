// Stand-in for Unity's CircleCollider2D (UnityEngine): a circle whose radius grows with the larger scale axis. Not Unity.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape GetShape()
        {
            Vector2 s = WorldScale();
            Shape shape = new Shape();
            shape.circle = true;
            shape.center = WorldCenter();
            shape.radius = Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return shape;
        }
    }
}
