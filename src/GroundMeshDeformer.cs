/*
 * Bends a ground mesh so each vertex follows the height of GameManager.P.mainWay, and tints
 * vertices near a damage point. Awake deforms once, optionally remaps U to world x, then paints
 * every vertex black. MainRoad calls UpdateGroundMesh and DamageColorFromPoint after the road
 * changes. The first pass stores the original vertices in backupVertices, and each later pass
 * computes the height from that stored copy rather than from the current vertices. With
 * gnerateCollider set, each pass hands the mesh to a MeshCollider.
 */
using UnityEngine;

public class GroundMeshDeformer : MonoBehaviour
{

    MeshFilter meshFilter;

    /// <summary>
    /// Empty until the first pass; after that it holds the undeformed vertices that every pass
    /// measures from.
    /// </summary>
    Vector3[] backupVertices = new Vector3[0];
    public Vector2 offset;
    public float topOffset;
    public float uvScale = 0.1f;
    public Vector2 uvScaleAspect = Vector2.one;
    public bool deformUv;
    public bool oepnUvWorld_x_atFirstTime;
    public bool gnerateCollider;
    void Awake()
    {
        meshFilter = GetComponent<MeshFilter>();
        DeformUpdate();
        if (oepnUvWorld_x_atFirstTime)
        {
            OpenWorld();
        }
        SetBlackColor();
    }

    private void OpenWorld()
    {
        Mesh mesh = meshFilter.mesh;
        Vector3[] points = mesh.vertices;
        Vector2[] uv = mesh.uv;
        if (backupVertices.Length == 0)
        {
            backupVertices = mesh.vertices;
        }
        PatchCurve waypoint = GameManager.P.mainWay;
        Vector3 selfPos = transform.position;
        for (int i = 0; i < points.Length; i++)
        {
            Vector3 worldVertexPos = transform.TransformPoint(points[i]);
            // Projects the vertex onto the curve through PosToTime and back through TimeToPos;
            // only the y of that ground point is used.
            Vector3 onGroundPos = waypoint.TimeToPos(
              waypoint.PosToTime(
                  worldVertexPos));
            float len = transform.TransformPoint(backupVertices[i]).y - selfPos.y;
            // Example: an original height of 2 above the object, ground 3 above it and topOffset
            // 0.5 set local z to 5.5.
            points[i].z = (len) + (onGroundPos.y - selfPos.y) + topOffset;
            worldVertexPos = transform.TransformPoint(points[i]);
            // U becomes world x times 0.01, so one UV unit spans 100 world units; V is left as it
            // was.
            uv[i].x = worldVertexPos.x * 0.01f;
        }
        mesh.vertices = points;
        mesh.uv = uv;
        if (gnerateCollider)
        {
            UpdateMeshCollider();
        }
    }

    void UpdateMeshCollider()
    {
        MeshCollider meshCollider = GetComponent<MeshCollider>();
        if (meshCollider == null)
        {
            meshCollider = gameObject.AddComponent<MeshCollider>();
        }
        meshCollider.sharedMesh = meshFilter.mesh;
    }

    void DeformUpdate()
    {
        Mesh mesh = meshFilter.mesh;
        Vector3[] points = mesh.vertices;
        Vector2[] uv = mesh.uv;
        if (backupVertices.Length == 0)
        {
            backupVertices = mesh.vertices;
        }
        PatchCurve waypoint = GameManager.P.mainWay;
        Vector3 selfPos = transform.position;
        for (int i = 0; i < points.Length; i++)
        {
            Vector3 worldVertexPos = transform.TransformPoint(points[i]);
            Vector3 onGroundPos = waypoint.TimeToPos(
              waypoint.PosToTime(
                  worldVertexPos));
            float len = transform.TransformPoint(backupVertices[i]).y - selfPos.y;
            points[i].z = (len) + (onGroundPos.y - selfPos.y) + topOffset;
            worldVertexPos = transform.TransformPoint(points[i]);
            if (deformUv)
            {
                // Converting to Vector2 drops z, so the UV takes world x and y, scaled, stretched
                // per axis, then shifted by offset.
                uv[i] = worldVertexPos * uvScale;
                uv[i].x *= uvScaleAspect.x;
                uv[i].y *= uvScaleAspect.y;
                uv[i].x += offset.x;
                uv[i].y += offset.y;
            }
        }
        mesh.vertices = points;
        mesh.uv = uv;
        if (gnerateCollider)
        {
            UpdateMeshCollider();
        }
    }


    public void SetBlackColor()
    {
        Mesh mesh = meshFilter.mesh;
        Vector3[] points = mesh.vertices;
        Color[] colors = mesh.colors;
        // A mesh with no colors gets a new array sized to its vertex count.
        if (mesh.colors.Length == 0)
            colors = new Color[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            colors[i] = Color.black;
        }
        mesh.colors = colors;
    }
    public void DamageColorFromPoint(Vector3 point, float damage, float r)
    {
        Mesh mesh = meshFilter.mesh;
        Vector3[] points = mesh.vertices;
        Color[] colors = mesh.colors;
        if (mesh.colors.Length == 0)
            colors = new Color[points.Length];
        if (backupVertices.Length == 0)
        {
            backupVertices = mesh.vertices;
        }
        Vector3 selfPos = transform.position;
        for (int i = 0; i < points.Length; i++)
        {
            Vector3 worldVertexPos = transform.TransformPoint(points[i]);
            // The blend is (1 - clamp01(distance / r)) * 3, and Lerp caps it at 1, so vertices
            // within two thirds of r turn fully white. At 0.9r it is 0.3, and it is 0 at r or
            // beyond. Colors build up over repeated hits.
            colors[i] = Color.Lerp(colors[i], Color.white,
              (1 - Mathf.Clamp01(Vector3.Distance(point, worldVertexPos) / r)) * 3);
        }
        mesh.vertices = points;
        mesh.colors = colors;
    }
    public void UpdateGroundMesh()
    {
        DeformUpdate();
    }
}
