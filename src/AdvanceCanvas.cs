/*
 * Makes a textured quad paintable and hit-testable. Start shows a private copy of maintex2D on
 * this renderer and on the optional shadow renderers, and all painting and alpha tests use that
 * copy. World points map to pixels through the local transform, with local x and y from -0.5 to
 * 0.5 spanning the texture. Painted pixels appear only after Apply. Vertex colors start black and
 * turn whiter near explosions.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvanceCanvas : MonoBehaviour {

	public Texture2D maintex2D;
	public Renderer shadowRenderer;
	public Renderer shadowRenderer2;
	public Renderer shadowRenderer3;
	public float damageScale = 1.0f;

	Texture2D copy;
	Renderer _renderer;
	MeshFilter meshFilter;


	void Start ()
	{
		meshFilter = GetComponent<MeshFilter>();

		_renderer = GetComponent<Renderer>();

		SetBlackColor();

		Copy();

		_renderer.material.mainTexture = copy;
		if (shadowRenderer != null)
			shadowRenderer.sharedMaterial.mainTexture = copy;
		if (shadowRenderer2 != null)
			shadowRenderer2.sharedMaterial.mainTexture = copy;
		if (shadowRenderer3 != null)
			shadowRenderer3.sharedMaterial.mainTexture = copy;
	}

	private void Copy()
	{
		copy = new Texture2D(maintex2D.width, maintex2D.height, maintex2D.format, false);
		copy.SetPixels(0, 0, maintex2D.width, maintex2D.height, maintex2D.GetPixels(0, 0, maintex2D.width, maintex2D.height));
		copy.Apply();

	}

	public bool MakeLine(Vector3 worldPos, Vector3 worldPos2, float r, Color c)
	{
		bool hit = false;
		// Stamps circles at t = 0, 0.4 and 0.8 from worldPos toward worldPos2, and returns true if
		// any stamp covered a pixel with alpha above 0.8.
		for (float t = 0f; t <= 1.0f; t += 0.4f)
		{
			if (MakeCircle(Vector3.Lerp(worldPos, worldPos2, t), r, c))
				hit = true;
		}

		return hit;
	}

	public float WorldPointToHeight_01(Vector3 worldPos)
	{
		Vector3 localPos = transform.InverseTransformPoint(worldPos);
		return 0.5f + localPos.y;
	}

	public Color WorldPointToColor(Vector3 worldPos)
	{
		Vector3 localPos = transform.InverseTransformPoint(worldPos);
		localPos.z = 0;
		// Reads the source texture, so painting on the copy never changes the result.
		return GetColor(
			(int)((maintex2D.width / 2) + localPos.x * maintex2D.width),
			(int)((maintex2D.height / 2) + localPos.y * maintex2D.height));
	}

	public bool MakeExp(Vector3 worldPos, Vector3 powerDirection, float r, Color c)
	{
		bool hit = false;
		// Mathf.Lerp clamps, so scale runs from 0.8 at the bottom edge to 1.2 at the top, and the
		// middle gives 1.0.
		float scale = Mathf.Lerp(0.8f, 1.2f, WorldPointToHeight_01(worldPos));

		for (float t = 0f; t < 1f; t += 0.2f)
		{
			if (MakeCircle(powerDirection * scale * t + worldPos, r * scale, c))
				hit = true;
		}

		if (MakeCircle(powerDirection * scale + worldPos + Vector3.left * r * 2f * scale, r * 0.2f * scale, c))
			hit = true;
		if (MakeCircle(powerDirection * scale + worldPos + Vector3.right * r * 3f * scale, r * scale, c * 0.8f))
			hit = true;
		if (MakeCircle(powerDirection * scale + worldPos + Vector3.up * r * 3f * scale, r * 0.5f * scale, c))
			hit = true;
		if (MakeCircle(powerDirection * scale + worldPos + Vector3.down * r * 2f * scale, r * scale, c * 0.4f))
			hit = true;

		DamageColor(worldPos, r);
		return hit;
	}
	

	public void SetBlackColor()
	{


		Mesh mesh = meshFilter.mesh;
		Vector3[] vertices = mesh.vertices;
		Color[] colors = mesh.colors;
		if (mesh.colors.Length == 0)
			colors = new Color[vertices.Length];

		for (int i = 0; i < vertices.Length; i++)
		{
			colors[i] = Color.black;
		}
		mesh.colors = colors;
	}

	public void DamageColor(Vector3 point, float pow)
	{


		Mesh mesh = meshFilter.mesh;
		Vector3[] vertices = mesh.vertices;
		Color[] colors = mesh.colors;
		if (mesh.colors.Length == 0)
			colors = new Color[vertices.Length];
		for (int i = 0; i < vertices.Length; i++)
		{
			Vector3 worldPoint = transform.TransformPoint(vertices[i]);
			// The blend weight is 2 * pow / distance³, clamped to 0..1 by Color.Lerp: with pow
			// 0.5, a vertex 1 unit away turns fully white and one 2 units away moves 1/8 of the
			// way.
			colors[i] = Color.Lerp(colors[i], Color.white, 1f / Mathf.Pow(Vector3.Distance(point, worldPoint), 3f) * pow * 2f);
		}
		mesh.colors = colors;
	}


	public bool MakeCircle(Vector3 worldPos, float r, Color c)
	{
		Vector3 localPos = transform.InverseTransformPoint(worldPos);
		localPos.z = 0;
		// The center pixel is half the size plus local offset times size, so on a 256-wide texture
		// local x 0.25 gives 128 + 64 = 192; r is a fraction of half the width, times damageScale.
		return MakeCircle(
			(int)((copy.width / 2) + localPos.x * copy.width),
			(int)((copy.height / 2) + localPos.y * copy.height),
			(int)(r * copy.width / 2f * damageScale),
			c);
	}

	public bool RayCastHit(Vector3 worldPos, Vector3 velosity, out Vector3 hitPoint)
	{
		return LineCastHit(worldPos, worldPos + velosity, out hitPoint);
	}

	public bool LineCastHit(Vector3 worldPosF, Vector3 worldPosT, out Vector3 hitPoint)
	{
		bool isHit = false;
		Vector3 point = Vector3.zero;
		// Samples t = 0, 0.1, ... below 1 and stops at the first pixel with alpha above 0.3;
		// without a hit, hitPoint stays Vector3.zero.
		for (float t = 0f; t < 1f; t += 0.1f)
		{
			Vector3 localPos = transform.InverseTransformPoint(Vector3.Lerp(worldPosF, worldPosT, t));
			localPos.z = 0;
			if (IsHit((int)((copy.width / 2) + localPos.x * copy.width), (int)((copy.height / 2) + localPos.y * copy.height)))
			{
				isHit = true;
				point = Vector3.Lerp(worldPosF, worldPosT, t);
				break;
			}

		}
		hitPoint = point;
		return isHit;
	}

	public bool IsHit(int i, int j)
	{
		if (i < 1 || i > copy.width - 1) return false;
		if (j < 1 || j > copy.height - 1) return false;

		if (copy.GetPixel(i, j).a > 0.3f)
		{
			return true;
		}
		return false;
	}

	public Color GetColor(int i, int j)
	{
		return maintex2D.GetPixel(i, j);
	}
	
	public bool MakeCircle(int i, int j, int r, Color c)
    {
		bool hit = false;
		if (i < 0 || i > copy.width) return hit;
        if (j < 0 || j > copy.height) return hit;
        // Offsets run from -r to r - 1 and pixels closer than r are painted; alpha is tested
        // before each write until the first hit, so the result reflects the texture as it was
        // before this stamp.
        for (int k = -r;k<r;k++)
        {
            for (int h = -r; h < r; h++)
            {
                int x = i + k;
                int y = j + h;
                if (new Vector2(k, h).magnitude <r)
                { 
					if (!hit)
                    {
                        if (copy.GetPixel(x, y).a > 0.8f)
                        {
                            hit = true;
                        }
                    }
					copy.SetPixel(x, y, c);
                }
            }
        }
		return hit;
	}

	public void Apply()
	{
		copy.Apply();
	}
}
