/*
 * Owns the ground profile: point transforms that feed the patch curve and the GroundMeshDeformer
 * children under GameReferee's ground root. On Start, if both reference curves are set, each
 * point's height is blended between them with a seeded blend that drifts along the list; then the
 * curve and meshes are rebuilt. EffectFromPoint sinks points near an impact using groudCurve,
 * rebuilds the curve, recolors and reshapes the meshes, and refreshes tank obstacles.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainRoad : MonoBehaviour
{
    //ground
    public List<Transform> listPoints = new List<Transform>();
    public PatchCurve patch;

    //ceiling
    public PatchCurve refWayA;
    public PatchCurve refWayB;

    public static MainRoad P;
    public AnimationCurve groudCurve;
    public double cheackSumX, cheackSumY;
    bool isStart;
    GroundMeshDeformer[] meshDeformes;
    void Awake()
    {
        P = this;
    }

    // Use this for initialization
    void Start()
    {
        if (GameReferee.P != null && GameReferee.P.groundDeformRoot != null)
        {
            meshDeformes = GameReferee.P.groundDeformRoot.GetComponentsInChildren<GroundMeshDeformer>(true);
        }
        if (refWayA && refWayB)
        {
            // Seeding from the match seed gives the same random sequence, and so the same heights,
            // for the same seed.
            Random.InitState(Match.GetMatchRndSeed());
            float blendDrift = Random.Range(0f, 1f);
            float blend = blendDrift;
            foreach (Transform t in listPoints)
            {
                // PingPong folds the drift into 0..1; for example, a drift of 1.3 gives a blend of
                // 0.7.
                blend = Mathf.PingPong(blendDrift, 1);
                Vector3 p = t.position;
                Vector3 pointA = refWayA.NearestPoint3D(p);
                Vector3 pointB = refWayB.NearestPoint3D(p);
                p.y = Vector3.Lerp(pointA, pointB, blend).y;
                t.position = p;
                // Each step of 0.05 to 0.08 changes the blend only a little, so neighbouring
                // points differ gradually in height.
                blendDrift += Random.Range(0.05f, 0.08f);
            }
        }
        // The curve is refreshed after the points move and before the meshes are rebuilt.
        patch.Refresh();
        if (meshDeformes != null)
            foreach (var item in meshDeformes)
            {
                item.UpdateGroundMesh();
            }
    }


    // Update is called once per frame
    void FixedUpdate()
    {
        if (!isStart)
        {
            isStart = true;
        }
    }
    public void EffectFromPoint(Vector3 point, float damage, float r)
    {
        Vector3 totalDelta = Vector3.zero;

        float baseY = transform.position.y;
        for (int i = 0; i < listPoints.Count; i++)
        {
            // Vector2.Distance ignores z, so only the x-y distance counts.
            float distance = Vector2.Distance(listPoints[i].position, point);
            Vector3 pointPos = listPoints[i].position;

            // The sink depth is groudCurve(distance / r) times damage times the point's local z
            // scale.
            Vector3 pointDelta = Vector3.down *
              groudCurve.Evaluate(distance / r) * damage * listPoints[i].localScale.z;
            pointPos += pointDelta;
            // Points pushed under baseY are lifted past it by 1.3 times the overshoot; with base
            // 0, a y of -1 becomes 0.3.
            if (pointPos.y < baseY)
            {
                pointPos.y += (baseY - pointPos.y) * 1.3f;
            }
            totalDelta += pointDelta;
            listPoints[i].position = pointPos;
        }
        patch.Refresh();

        if (meshDeformes != null)
            foreach (var item in meshDeformes)
            {
                item.DamageColorFromPoint(point, damage, r);
                item.UpdateGroundMesh();
            }

        foreach (var t in GameReferee.P.tankObstacles)
        {
            t.Refresh();
        }
    }
}
