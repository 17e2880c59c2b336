/*
 * Animates a mesh like waving cloth. Start copies the mesh's vertices and colors once as a rest
 * pose. Each simulated frame then offsets every rest vertex by summed sine waves of time and the
 * vertex's x, and writes new vertex and color arrays back to the mesh, so offsets never pile up.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class ClothSimulation : MonoBehaviour
{

	Vector3[] bufferVertex;
	Color32[] bufferColor;
	MeshFilter meshFilter;
	Mesh mesh;

	public float speed = 1;
	public float power = 1;
	public float scaleSeed = 1;

	public float seed;
	public bool optimaze;
	int frameCounter;

	// Use this for initialization
	void Start ()
	{
		meshFilter = GetComponent<MeshFilter>();
		mesh = meshFilter.mesh;

		bufferVertex = mesh.vertices;
		bufferColor = mesh.colors32;
	}

	// Update is called once per frame
	void Update ()
	{
		if(optimaze)
		{
			frameCounter++;
			// With optimaze on, the counter runs 1, 2, 3 (simulate) and then 4 (reset and skip),
			// so only three frames in four are simulated.
			if(frameCounter > 3)
			{
				frameCounter = 0;
				return;
			}
		}
		Simulation();
	}

	void Simulation()
	{
		if(mesh == null)
			return;


		Vector3[] newVertices = new Vector3[bufferVertex.Length];
		Color32[] newColors = new Color32[bufferVertex.Length];

		for(int index = 0; index < bufferVertex.Length;index++)
		{
			Vector3 vertex = bufferVertex[index];
			// Red 255 gives width 0.255, so the up waves reach at most 0.255 × 1.4 ≈ 0.36 before
			// power is applied; red 0 pins the vertex in place.
			float width = bufferColor[index].r / 1000f;

			float z1 = Mathf.Sin(Time.time * 7.456f * speed + (bufferVertex[index].x * scaleSeed * 6) + seed) * width;
			float z2 = Mathf.Cos(Time.time * 8.20234f * speed  + (bufferVertex[index].x * scaleSeed * 8) + seed) * width * 0.3f;
			float z3 = Mathf.Cos(Time.time * 9.134012f * speed  + (bufferVertex[index].x * scaleSeed * 6) + 0.6f + seed) * width * 0.1f;

			// Brightness grows with the cube of the vertical offset, and the conversion to Color32
			// clamps anything above 1.
			newColors[index] = Color.white * Mathf.Pow(Mathf.Abs(z1 + z2 + z3), 3) * scaleSeed * 5;
			vertex += Vector3.up * (z1 + z2 + z3) * power;

			float x1 = -Mathf.Cos(Time.time * 6.04563f * speed + (bufferVertex[index].x * scaleSeed * 5) + seed) * width * 0.5f;
			float x2 = Mathf.Sin(Time.time * 12.02563f * speed + (bufferVertex[index].x * scaleSeed * 12) + seed) * width * 0.05f;

			vertex += Vector3.right * (x1 + x2) * power;

			newVertices[index] = vertex;
		}

		mesh.vertices = newVertices;
		mesh.colors32 = newColors;
	}

}
