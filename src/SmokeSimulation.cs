/*
 * Each frame, sways the mesh's vertices along z and y with sine waves sized by their vertex
 * colors. Start caches the rest-pose vertices and colors once, and Simulation always offsets from
 * that copy, so motion never builds up.
 */
using UnityEngine;

public class SmokeSimulation : MonoBehaviour
{
    public float speed = 1;
    Vector3[] bufferVertex;
    Color32[] bufferColor;
    MeshFilter meshFilter;
    Mesh mesh;

    public float seed;

    int frameCounter;
    public bool optimaze;

    void Start()
    {
        meshFilter = GetComponent<MeshFilter>();
        mesh = meshFilter.mesh;

        bufferVertex = mesh.vertices;
        bufferColor = mesh.colors32;

    }

    void Update()
    {
        if (optimaze)
        {
            frameCounter++;
            // Frames one to five simulate and the sixth is skipped, so one frame in six does no
            // work.
            if (frameCounter > 5)
            {
                frameCounter = 0;
                return;
            }
        }
        Simulation();
    }

    void Simulation()
    {
        Vector3[] newVerts = new Vector3[bufferVertex.Length];

        for (int i = 0; i < bufferVertex.Length; i++)
        {
            Vector3 v = bufferVertex[i];

            // Red and green bytes are averaged and scaled down: r=g=255 gives 0.255, so z swings
            // up to 1.02 and y up to 0.765.
            float amplitude = (bufferColor[i].r + bufferColor[i].g) / 2f / 1000f;


            float zOffset = Mathf.Sin(Time.time * 1.456f * speed + bufferVertex[i].z * 0.5f + seed) * amplitude * 4;
            v += Vector3.forward * zOffset ;


            float yOffset = Mathf.Sin(Time.time * 2.236f * speed + bufferVertex[i].y +seed)  * amplitude * 3;
            v += Vector3.up * yOffset ;

            newVerts[i] = v;
        }

        mesh.vertices = newVerts;
    }
}
