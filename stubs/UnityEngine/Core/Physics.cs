// Stand-in for Unity's 3D physics queries: Physics.Linecast against the enabled box, sphere and mesh (its triangles)
// colliders of active objects, placed through their transforms; no simulation.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only point, normal, distance and collider are set, and transform is read from the collider.
    /// Unity's RaycastHit also carries rigidbody, triangleIndex, barycentricCoordinate and texture
    /// coordinates.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    /// <summary>
    /// Only the raw bit mask and its int conversions are provided; Unity's LayerMask also offers
    /// GetMask, NameToLayer and LayerToName.
    /// </summary>
    public struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        /// <summary>The collider's box in its transform's space (center, half extents); false when it has none.</summary>
        internal virtual bool LocalBox(out Vector3 center, out Vector3 extents)
        {
            center = extents = Vector3.zero;
            return false;
        }

        /// <summary>Where the segment first enters the collider, as a fraction t of start→end; false if it misses or starts inside.</summary>
        internal virtual bool Intersect(Vector3 start, Vector3 end, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            if (!LocalBox(out Vector3 c, out Vector3 e)) return false;
            Transform tr = transform;
            Vector3 a = tr.InverseTransformPoint(start) - c, b = tr.InverseTransformPoint(end) - c, d = b - a;
            float tMin = 0f, tMax = 1f;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? a.x : i == 1 ? a.y : a.z, dir = i == 0 ? d.x : i == 1 ? d.y : d.z, ext = i == 0 ? e.x : i == 1 ? e.y : e.z;
                if (Math.Abs(dir) < 1e-9f)
                {
                    if (o < -ext || o > ext) return false;
                    continue;
                }
                float t1 = (-ext - o) / dir, t2 = (ext - o) / dir, s = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (axis < 0) return false;
            t = tMin;
            Vector3 n = axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            normal = tr.TransformDirection(n).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        internal override bool LocalBox(out Vector3 center, out Vector3 extents)
        {
            center = m_Center;
            extents = new Vector3(Math.Abs(m_Size.x), Math.Abs(m_Size.y), Math.Abs(m_Size.z)) * 0.5f;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override bool Intersect(Vector3 start, Vector3 end, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            Transform tr = transform;
            Vector3 s = tr.lossyScale, c = tr.TransformPoint(m_Center);
            float r = Math.Abs(m_Radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 d = end - start, m = start - c;
            float qa = Vector3.Dot(d, d), qb = 2f * Vector3.Dot(m, d), qc = Vector3.Dot(m, m) - r * r;
            if (qc <= 0f || qa < 1e-12f) return false;
            float disc = qb * qb - 4f * qa * qc;
            if (disc < 0f) return false;
            t = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
            if (t < 0f || t > 1f) return false;
            normal = (start + d * t - c).normalized;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        [SerializeField] Mesh m_SharedMesh;

        public Mesh sharedMesh { get => m_SharedMesh; set => m_SharedMesh = value; }

        /// <summary>Against the mesh's triangles (both faces); a mesh without triangles acts as its bounds.</summary>
        internal override bool Intersect(Vector3 start, Vector3 end, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            if (m_SharedMesh == null) return false;
            int[] tris = m_SharedMesh.triangles;
            Vector3[] v = m_SharedMesh.vertices;
            if (tris.Length < 3) return base.Intersect(start, end, out t, out normal);
            Transform tr = transform;
            Vector3 a = tr.InverseTransformPoint(start), d = tr.InverseTransformPoint(end) - a;
            float best = float.MaxValue;
            Vector3 bestN = Vector3.zero;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 p0 = v[tris[i]], e1 = v[tris[i + 1]] - p0, e2 = v[tris[i + 2]] - p0;
                Vector3 h = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, h);
                if (Math.Abs(det) < 1e-12f) continue;
                Vector3 s = a - p0;
                float u = Vector3.Dot(s, h) / det;
                if (u < 0f || u > 1f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) / det;
                if (w < 0f || u + w > 1f) continue;
                float ti = Vector3.Dot(e2, q) / det;
                if (ti < 0f || ti > 1f || ti >= best) continue;
                best = ti;
                bestN = Vector3.Cross(e1, e2);
                // Hits are taken on both faces because the normal is flipped to face the segment.
                // Unity's queries skip mesh back faces unless Physics.queriesHitBackfaces is set.
                // For example, d = (0,0,1) hitting a triangle whose cross product points along +z
                // turns the normal to -z.
                if (Vector3.Dot(bestN, d) > 0f) bestN = -bestN;
            }
            if (best > 1f) return false;
            t = best;
            Vector3 sc = tr.lossyScale;
            normal = tr.TransformDirection(new Vector3(Inv(bestN.x, sc.x), Inv(bestN.y, sc.y), Inv(bestN.z, sc.z))).normalized;
            return true;
        }

        static float Inv(float a, float b) => b == 0f ? a : a / b;

        internal override bool LocalBox(out Vector3 center, out Vector3 extents)
        {
            center = extents = Vector3.zero;
            Vector3[] v = m_SharedMesh != null ? m_SharedMesh.vertices : null;
            if (v == null || v.Length == 0) return false;
            Vector3 min = v[0], max = v[0];
            foreach (Vector3 p in v)
            {
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            center = (min + max) * 0.5f;
            extents = (max - min) * 0.5f;
            return true;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) =>
            Linecast(start, end, out _, layerMask);

        /// <summary>The nearest enabled collider of an active object that the segment enters (colliders it starts inside are missed).</summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (Collider c in Engine.s_Colliders.ToArray())
            {
                GameObject go = c.m_GameObject;
                if (c.m_Destroyed || !c.enabled || !Engine.IsLive(go) || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                if (!c.Intersect(start, end, out float t, out Vector3 n) || t >= best) continue;
                best = t;
                Vector3 p = start + (end - start) * t;
                hitInfo = new RaycastHit { point = p, normal = n, distance = Vector3.Distance(start, p), collider = c };
            }
            return best <= 1f;
        }
    }
}
