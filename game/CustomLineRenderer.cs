using System;
using UnityEngine;

// Draws a strip through its points into its MeshFilter's mesh: two vertices per point, the left
// one first, the strip running up the texture from the first point to the last.
[Serializable]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("Hero/Custom line renderer")]
public class CustomLineRenderer : MonoBehaviour
{
	[Serializable]
	public class UVCoords
	{
		// Corners of the drawn part of the texture in pixels; equal corners mean the whole texture.
		public Vector2 leftDown;
		public Vector2 rightUp;
		
		public virtual Vector2 GetLD(Texture t) { return Corner(t, false, false); }
		public virtual Vector2 GetLU(Texture t) { return Corner(t, false, true); }
		public virtual Vector2 GetRD(Texture t) { return Corner(t, true, false); }
		public virtual Vector2 GetRU(Texture t) { return Corner(t, true, true); }
		
		Vector2 Corner(Texture t, bool right, bool up)
		{
			if (t == null || leftDown == rightUp) return new Vector2(right ? 1 : 0, up ? 1 : 0);
			return new Vector2((right ? rightUp.x : leftDown.x) / t.width, (up ? rightUp.y : leftDown.y) / t.height);
		}
	}
	
	[DoNotSerialize]
	public bool useWorldSpace = true;
	[DoNotSerialize]
	public UVCoords uvCoords = new UVCoords();
	
	Vector3[] points = new Vector3[0];
	float[] widths = { 1f, 1f };
	Mesh mesh;
	bool changed;
	
	public virtual Mesh GetMesh()
	{
		// The filter's own mesh, made by the filter when it has none.
		if (mesh == null) mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		return mesh;
	}
	
	// Resizes the mesh at once, with triangles and default UVs, so its uv can be set right after.
	public virtual void SetVertexCount(int count)
	{
		Vector3[] old = points;
		points = new Vector3[count];
		Array.Copy(old, points, Mathf.Min(old.Length, count));
		Texture tex = renderer != null && renderer.sharedMaterial != null ? renderer.sharedMaterial.mainTexture : null;
		Vector2[] uv = new Vector2[count * 2];
		int[] tris = new int[Mathf.Max(0, count - 1) * 6];
		for (int i = 0; i < count; i++)
		{
			float v = count > 1 ? i / (count - 1f) : 0;
			uv[i*2] = Vector2.Lerp(uvCoords.GetLD(tex), uvCoords.GetLU(tex), v);
			uv[i*2+1] = Vector2.Lerp(uvCoords.GetRD(tex), uvCoords.GetRU(tex), v);
			if (i == count - 1) break;
			tris[i*6] = i*2; tris[i*6+1] = i*2+2; tris[i*6+2] = i*2+1;
			tris[i*6+3] = i*2+1; tris[i*6+4] = i*2+2; tris[i*6+5] = i*2+3;
		}
		Mesh m = GetMesh();
		m.Clear();
		m.vertices = new Vector3[count * 2];
		m.uv = uv;
		m.triangles = tris;
		changed = true;
	}
	
	public virtual void SetPosition(int index, Vector3 position)
	{
		points[index] = position;
		changed = true;
	}
	
	// Widths are spread evenly along the line and lerped between; one value means a constant width.
	public virtual void SetWidth(float[] w)
	{
		widths = w;
		changed = true;
	}
	
	public virtual void SetWidth(float start, float end)
	{
		SetWidth(new float[] { start, end });
	}
	
	float WidthAt(int i)
	{
		if (widths.Length == 1 || points.Length < 2) return widths[0];
		float c = i / (points.Length - 1f) * (widths.Length - 1);
		return Mathf.Lerp(widths[Mathf.FloorToInt(c)], widths[Mathf.CeilToInt(c)], c - Mathf.Floor(c));
	}
	
	public virtual void UpdateMesh()
	{
		int n = points.Length;
		Vector3[] local = new Vector3[n];
		for (int i = 0; i < n; i++) local[i] = useWorldSpace ? transform.InverseTransformPoint(points[i]) : points[i];
		Vector3[] verts = new Vector3[n * 2];
		Vector3 side = Vector3.right;
		for (int i = 0; i < n; i++)
		{
			// The strip is widened across the direction through the neighbouring points, in the
			// xy plane; where that is zero the last side is kept.
			Vector3 dir = local[Mathf.Min(i + 1, n - 1)] - local[Mathf.Max(i - 1, 0)];
			dir.z = 0;
			if (dir.sqrMagnitude > 0.0000001f) side = new Vector3(dir.y, -dir.x, 0).normalized;
			float half = WidthAt(i) / 2;
			verts[i*2] = local[i] - side * half;
			verts[i*2+1] = local[i] + side * half;
		}
		Mesh m = GetMesh();
		m.vertices = verts;
		m.RecalculateBounds();
		changed = false;
	}
	
	// Points set during Update are drawn even when the owner does not call UpdateMesh (Tail).
	public virtual void LateUpdate()
	{
		if (changed) UpdateMesh();
	}
}
