// Stand-in for Unity's Rigidbody2D and its enums (UnityEngine): a body the fixed step moves by velocity and gravity. Not Unity.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2,
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = FreezePositionX | FreezePositionY,
        FreezeAll = FreezePositionX | FreezePositionY | FreezeRotation,
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    public class Rigidbody2D : Component
    {
        public Rigidbody2D()
        {
            PhysicsWorld.Register(this);
        }

        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public RigidbodyConstraints2D constraints { get; set; }

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        /// <summary>
        /// The setter writes the transform at once. In Unity, a new Rigidbody2D position reaches
        /// the transform only after the next physics step.
        /// </summary>
        public Vector2 position
        {
            get { Vector3 p = transform.position; return new Vector2(p.x, p.y); }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        // Force acts over one fixed step; an impulse changes the velocity at once. Only dynamic bodies respond.
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            float m = mass > 0f ? mass : 1f;
            float scale = mode == ForceMode2D.Impulse ? 1f / m : Time.fixedDeltaTime / m;
            velocity = new Vector2(velocity.x + force.x * scale, velocity.y + force.y * scale);
        }
    }
}
