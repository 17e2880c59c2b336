/*
 * Builds two procedural meshes along the curve in `way` each time the object moves: a belt strip
 * and a filled fan. `UpdateMesh` first refreshes the curve, then samples positions and directions
 * at fractions of its length. `UpdateCenterMesh` fans triangles from the curve's midpoint to rim
 * points offset by half the width. `UpdateBeltMesh` builds a quad strip whose second edge is
 * offset by the full width. The offset side flips with the tank's session side. Vertices are
 * converted into each renderer's local space, so the meshes follow the curve in world space.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankBeltMeshMaker : MonoBehaviour
{
    public PatchCurve way;
    public Tank tank;

    public MeshRenderer BeltRenderer;
    public MeshRenderer BlackRenderer;

    /// <summary>
    /// Number of quads in the belt strip; the sampling step is 1/count, so 60 gives a step of about
    /// 0.0167.
    /// </summary>
    public int count = 60;
    /// <summary>
    /// Full belt strip width; the center fan's rim uses half of it.
    /// </summary>
    public float width = 0.1f;
    /// <summary>
    /// Scales the belt's U coordinate, so 2 repeats the texture twice along the strip.
    /// </summary>
    public float uvSize = 1;
    public bool DebugMode = false;

    private Mesh beltMesh;
    private Mesh blackMesh;

    private MeshFilter beltMeshFilter;
    private MeshFilter blackMeshFilter;


    /// <summary>
    /// Vertex, index and UV buffers are cleared and refilled on every rebuild instead of being
    /// reallocated.
    /// </summary>
    private List<Vector3> vects_center = new List<Vector3>(1500);
    private List<int> tris_center = new List<int>(1500);
    private List<Vector2> uvs_center = new List<Vector2>(1500);

    private List<Vector3> vects_belt = new List<Vector3>(1200);
    private List<int> tris_belt = new List<int>(1200);
    private List<Vector2> uvs_belt = new List<Vector2>(1200);



    /// <summary>
    /// World position at the previous LateUpdate, used to skip rebuilds while the object is still.
    /// </summary>
    private Vector3 lastPos;

    /// <summary>
    /// Creates both meshes before the first yield, so a LateUpdate rebuild can already use them;
    /// the first explicit build waits for the end of the first frame.
    /// </summary>
    private IEnumerator Start()
    {
        beltMesh = new Mesh();
        beltMesh.name = "Belt Mesh";

        beltMeshFilter = BeltRenderer.GetComponent<MeshFilter>();

        blackMesh = new Mesh();
        blackMesh.name = "Belt Mesh";

        blackMeshFilter = BlackRenderer.GetComponent<MeshFilter>();

        yield return new WaitForEndOfFrame();
        UpdateMesh();
    }

    private void LateUpdate()
    {
        Vector3 currentpos = this.transform.position;

        // Rebuilds only when the object has moved more than 0.01 units since the last frame.
        if (Vector3.Distance(currentpos, lastPos) > 0.01f)
        {
            UpdateMesh();
        }

        lastPos = currentpos;
    }

    public void UpdateMesh()
    {
        // The curve is refreshed before either mesh samples it, so both meshes read the same curve
        // state.
        way.Refresh();

        UpdateCenterMesh();
        UpdateBeltMesh();
    }
    private void UpdateCenterMesh()
    {
        // Vertex 0 is the fan hub: the curve midpoint expressed in the black renderer's local
        // space.
        Vector3 centerCircleMesh_Position = blackMeshFilter.transform.InverseTransformPoint(way.GetMidPoint());

        float lengthPatch = way.GetLengthPatch();

        float step = 0.025f;

        int vec_index = 0;

        vects_center.Clear();
        tris_center.Clear();
        uvs_center.Clear();

        // Left tanks offset along the normal and right tanks along its opposite, mirroring the
        // meshes.
        float sessionPosSign = (tank.sessionPosition == SessionPosition.Left ? 1 : -1);

        vects_center.Add(centerCircleMesh_Position);
        // With step 0.025 this runs about 40 times, adding one rim vertex each time after the hub.
        for (float i = 0; i <= 1.0f - step; i += step)
        {
            // The 0.01 tolerance catches the last iteration even when float accumulation leaves
            // `i` slightly off 0.975.
            bool end = i >= 1.0f - step - 0.01f;

            vec_index++;
            // Curve parameters are fractions of the total length: at i = 0.5 with length 8, it0 =
            // 4 and it1 = 4.2.
            float it0 = lengthPatch * (i + 0);
            float it1 = lengthPatch * (i + 0) + lengthPatch * step;

            // Crossing +Z with the tangent gives the in-plane perpendicular; a tangent of +X gives
            // a normal of +Y.
            Vector3 v0_normal = Vector3.Cross(Vector3.forward, way.TimeToDir(it0));

            Vector3 v_left_0 = way.TimeToPos(it0) + v0_normal * (width * 0.5f) * sessionPosSign;
            Vector3 v_left_1 = way.TimeToPos(it1) + v0_normal * (width * 0.5f) * sessionPosSign;

            vects_center.Add(blackMeshFilter.transform.InverseTransformPoint(v_left_0));

            if (DebugMode)
            {
                Debug.DrawLine(blackMeshFilter.transform.TransformPoint(centerCircleMesh_Position), v_left_0);
                Debug.DrawLine(v_left_0, v_left_1, Color.red);
            }

            // On the final step the end point of the last segment is added, so the triangle below
            // can reference vec_index + 1.
            if (end)
            {
                vects_center.Add(blackMeshFilter.transform.InverseTransformPoint(v_left_1));

                if (DebugMode)
                    Debug.DrawLine(blackMeshFilter.transform.TransformPoint(centerCircleMesh_Position), v_left_1);
            }

            // Each triangle joins the hub to the rim vertex just added and the next one.
            tris_center.Add(0);
            tris_center.Add(vec_index);
            tris_center.Add(vec_index + 1);

        }

        // The closing triangle joins the hub, the first rim vertex and the last rim vertex.
        tris_center.Add(0);
        tris_center.Add(1);
        tris_center.Add(vects_center.Count - 1);

        blackMesh.SetVertices(vects_center);
        blackMesh.SetTriangles(tris_center, 0);
        blackMesh.SetUVs(0, uvs_center);
        blackMeshFilter.mesh = blackMesh;
    }
    private void UpdateBeltMesh()
    {
        float lengthPatch = way.GetLengthPatch();

        // Samples run at i = 0, step, 2·step and so on, each making one quad toward the next
        // sample.
        float step = 1f / count;

        int vec_index = 0;

        vects_belt.Clear();
        tris_belt.Clear();
        uvs_belt.Clear();


        float sessionPosSign = (tank.sessionPosition == SessionPosition.Left ? 1 : -1);

        for (float i = 0; i <= 1.0f - step; i += step)
        {
            bool end = i >= 1.0f - step - 0.01f;

            float it0 = lengthPatch * (i + 0);
            float it1 = lengthPatch * (i + 0) + lengthPatch * step;

            Vector3 P0 = way.TimeToPos(it0);
            Vector3 P1 = way.TimeToPos(it1);

            Vector3 normalLeft0 = Vector3.Cross(Vector3.forward, way.TimeToDir(it0));
            Vector3 normalLeft1 = Vector3.Cross(Vector3.forward, way.TimeToDir(it1));

            Vector3 v1_0 = P0;
            // The curve point is one edge of the strip; the other edge is the full width away
            // along the side-signed normal.
            Vector3 v2_0 = P0 + (normalLeft0 * width * sessionPosSign);
            Vector3 v1_1 = P1;
            Vector3 v2_1 = P1 + (normalLeft1 * width * sessionPosSign);

            // Each sample owns two vertices (2k on the curve, 2k+1 offset); the quad uses this
            // pair and the next one.
            int tri0 = vec_index * 2 + 0;
            int tri1 = vec_index * 2 + 1;
            int tri2 = (vec_index + 1) * 2 + 0;
            int tri3 = (vec_index + 1) * 2 + 1;

            vects_belt.Add(BeltRenderer.transform.InverseTransformPoint(v1_0));
            vects_belt.Add(BeltRenderer.transform.InverseTransformPoint(v2_0));
            // U runs along the belt from 0 to uvSize, and V is 0 on the curve edge and 1 on the
            // offset edge.
            uvs_belt.Add(new Vector2(i * uvSize, 0));
            uvs_belt.Add(new Vector2(i * uvSize, 1));

            // Two triangles per quad: (2k, 2k+1, 2k+2) and (2k+2, 2k+1, 2k+3).
            tris_belt.Add(tri0);
            tris_belt.Add(tri1);
            tris_belt.Add(tri2);
            tris_belt.Add(tri2);
            tris_belt.Add(tri1);
            tris_belt.Add(tri3);

            // Only the final iteration adds the closing pair, because the indices above already
            // reference it; for 60 samples the strip has 122 vertices.
            if (end)
            {
                if (DebugMode)
                    Debug.DrawLine(v1_1, v2_1, Color.white);

                vects_belt.Add(BeltRenderer.transform.InverseTransformPoint(v1_1));
                vects_belt.Add(BeltRenderer.transform.InverseTransformPoint(v2_1));
                uvs_belt.Add(new Vector2((i + step) * uvSize, 0));
                uvs_belt.Add(new Vector2((i + step) * uvSize, 1));
            }

            if (DebugMode)
            {
                Debug.DrawLine(v1_1, v1_0, Color.blue);
                Debug.DrawLine(v2_1, v2_0, Color.red);
                Debug.DrawLine(v1_0, v2_0, Color.white);
                Debug.DrawLine(v1_1, v2_0, Color.white);
            }

            vec_index++;
        }



        beltMesh.SetVertices(vects_belt);
        beltMesh.SetTriangles(tris_belt, 0);
        beltMesh.SetUVs(0, uvs_belt);

        beltMeshFilter.mesh = beltMesh;
    }

    void OnDrawGizmos()
    {
        // Shows the curve midpoint, the hub of the fan mesh, in the Scene view.
        Gizmos.DrawSphere(way.GetMidPoint(), 0.1f);
    }


}
