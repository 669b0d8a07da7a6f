// Stand-in for the Unity engine (UnityEngine): 2D colliders and bodies, plain, so the game's code runs
// without Unity. Colliders answer from their shape, offset and transform; a disabled collider or one on
// an inactive object answers nothing. Bodies fall under gravity; nothing collides.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        /// <summary>The shape's outline in local units, before the offset.</summary>
        internal abstract Vector2[] Outline { get; }
        internal abstract bool ContainsLocal(Vector2 p);

        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled) return false;
            var local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return ContainsLocal(new Vector2(local.x, local.y) - offset);
        }

        /// <summary>Whether the world bounds of the two shapes meet.</summary>
        public bool IsTouching(Collider2D other)
        {
            if (!isActiveAndEnabled || other == null || !other.isActiveAndEnabled) return false;
            var a = WorldBounds();
            var b = other.WorldBounds();
            return a.xMin <= b.xMax && b.xMin <= a.xMax && a.yMin <= b.yMax && b.yMin <= a.yMax;
        }

        internal Rect WorldBounds()
        {
            var points = Outline.Select(p => transform.TransformPoint(p + offset)).ToArray();
            float x0 = points.Min(p => p.x), y0 = points.Min(p => p.y);
            return new Rect(x0, y0, points.Max(p => p.x) - x0, points.Max(p => p.y) - y0);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2[] Outline => new[] { new Vector2(-size.x / 2, -size.y / 2), new Vector2(size.x / 2, size.y / 2) };
        internal override bool ContainsLocal(Vector2 p) => System.Math.Abs(p.x) <= size.x / 2 && System.Math.Abs(p.y) <= size.y / 2;
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2[] Outline => points;

        internal override bool ContainsLocal(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                var a = points[i];
                var b = points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }
    }

    /// <summary>A line: it touches shapes but holds no points.</summary>
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override Vector2[] Outline => points;
        internal override bool ContainsLocal(Vector2 p) => false;
    }

    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static readonly Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>With a zero direction, the collider holding the point: the one nearest the camera,
        /// then the one drawn last.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var hits = Host.HierarchyOrder().SelectMany(g => g.components.OfType<Collider2D>())
                .Where(c => c.OverlapPoint(origin)).ToList();
            return new RaycastHit2D { collider = hits.OrderBy(c => c.transform.position.z).ThenByDescending(hits.IndexOf).FirstOrDefault() };
        }

        internal static void Simulate(float dt)
        {
            foreach (var body in Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
            {
                body.velocity += gravity * (body.gravityScale * dt);
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) body.velocity.x = 0;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) body.velocity.y = 0;
                body.transform.position += (Vector3)(body.velocity * dt);
            }
        }
    }
}
