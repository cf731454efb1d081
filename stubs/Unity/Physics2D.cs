// Stand-in for part of Unity's engine: 2D colliders and the Physics2D point query.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal virtual Vector2 LocalSize { get { return Vector2.zero; } }

        /// <summary>The collider's box in the world: offset and size through the transform (scale, rotation, position).</summary>
        public Bounds bounds { get { return Renderer.WorldBounds(transform, offset, LocalSize); } }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 LocalSize { get { return size; } }

        /// <summary>Added beside a SpriteRenderer with a sprite, the box fits the sprite's local bounds.</summary>
        internal override void OnComponentAdded()
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr == null || sr.sprite == null) return;
            Bounds b = sr.sprite.bounds;
            size = b.size;
            offset = b.center;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>Only the point query the game makes (direction zero): the first enabled collider on an active object containing origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            if (direction != Vector2.zero) throw new NotSupportedException("Physics2D.Raycast stand-in: only a zero direction (point query) is supported.");
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && c.OverlapPoint(origin)) return new RaycastHit2D { collider = c, point = origin };
            return new RaycastHit2D();
        }
    }
}
