// Stand-in for the engine's rendering (UnityEngine.Renderer, MeshRenderer, LineRenderer, MeshFilter, Mesh,
// Material, Shader, Texture, Texture2D, Camera, ParticleSystem): nothing is drawn; the data is kept,
// visibility is computed against the main orthographic camera, cameras map world <-> screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Gives a new shader for any name here; Unity returns null when no shader of that name
		/// exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height)
		{
			base.width = width; base.height = height;
			pixels = new Color[Math.Max(0, width * height)];
		}
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color GetPixel(int x, int y)
		{
			if (pixels.Length == 0) return Color.clear;
			// Out-of-range coordinates are always clamped to the edge here; Unity clamps or
			// repeats them according to the texture's wrap mode.
			x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}
		/// <summary>
		/// Does nothing here, since SetPixel already writes the array GetPixel reads; Unity's Apply
		/// uploads the pixels set so far to the GPU.
		/// </summary>
		public void Apply() { }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = Vector2.one;
		internal Object owner; // the renderer / filter this instance was copied for
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets); scales = new Dictionary<string, Vector2>(source.scales);
		}

		/// <summary>
		/// True only for these two names, whatever the shader, and false for names stored through
		/// SetColor; Unity answers from the properties the material's shader declares.
		/// </summary>
		public bool HasProperty(string propertyName) { return propertyName == "_Color" || propertyName == "_MainTex"; }
		public void SetColor(string propertyName, Color c) { if (propertyName == "_Color") color = c; else colors[propertyName] = c; }
		public Color GetColor(string propertyName)
		{
			Color c;
			return propertyName == "_Color" ? color : colors.TryGetValue(propertyName, out c) ? c : Color.clear;
		}
		public void SetTextureOffset(string propertyName, Vector2 v) { if (propertyName == "_MainTex") mainTextureOffset = v; else offsets[propertyName] = v; }
		public void SetTextureScale(string propertyName, Vector2 v) { if (propertyName == "_MainTex") mainTextureScale = v; else scales[propertyName] = v; }
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		int[] tris = new int[0];
		internal Object owner;
		internal Vector3 boundsMin, boundsMax;

		// Like the engine, the arrays are copied in and out.
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = value == null ? new Color[0] : (Color[])value.Clone(); } }
		/// <summary>
		/// Indices are stored unchecked and the bounds are left as they were; Unity rejects indices
		/// past the vertex count and recalculates the bounds when triangles are assigned.
		/// </summary>
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = value == null ? new int[0] : (int[])value.Clone(); } }
		public int vertexCount { get { return verts.Length; } }
		internal Vector3[] rawVertices { get { return verts; } }

		public void Clear() { verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; cols = new Color[0]; tris = new int[0]; boundsMin = boundsMax = Vector3.zero; }
		public void RecalculateBounds()
		{
			if (verts.Length == 0) { boundsMin = boundsMax = Vector3.zero; return; }
			boundsMin = boundsMax = verts[0];
			foreach (var v in verts) { boundsMin = Vector3.Min(boundsMin, v); boundsMax = Vector3.Max(boundsMax, v); }
		}
		public void RecalculateNormals()
		{
			norms = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 n = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
				norms[tris[i]] += n; norms[tris[i + 1]] += n; norms[tris[i + 2]] += n;
			}
			for (int i = 0; i < norms.Length; i++) norms[i] = norms[i].normalized;
		}
		internal Mesh Copy()
		{
			var m = new Mesh { name = name + " Instance" };
			m.verts = verts; m.norms = norms; m.uvs = uvs; m.cols = cols; m.tris = tris; m.boundsMin = boundsMin; m.boundsMax = boundsMax;
			return m;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		// The first read makes the filter's own copy (or a new mesh when it has none).
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) sharedMesh = new Mesh { owner = this };
				else if (sharedMesh.owner != this) { sharedMesh = sharedMesh.Copy(); sharedMesh.owner = this; }
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		[NonSerialized] internal bool visible;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { var a = sharedMaterials.Length == 0 ? new Material[1] : (Material[])sharedMaterials.Clone(); a[0] = value; sharedMaterials = a; }
		}
		// The first read makes the renderer's own copy (a new white material when it has none).
		public Material material
		{
			get
			{
				var m = sharedMaterial;
				if (m == null) sharedMaterial = m = new Material((Shader)null) { owner = this };
				else if (m.owner != this) { sharedMaterial = m = Own(m); }
				return m;
			}
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				if (sharedMaterials.Length == 0) return new[] { material };
				var a = (Material[])sharedMaterials.Clone();
				for (int i = 0; i < a.Length; i++) if (a[i] != null && a[i].owner != this) a[i] = Own(a[i]);
				sharedMaterials = a;
				return (Material[])a.Clone();
			}
			set { sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
		Material Own(Material m) { var c = new Material(m) { owner = this }; c.name = m.name + " (Instance)"; return c; }
		public bool isVisible { get { return visible; } }

		// World-space x/y extent used for visibility: the mesh's bounds, else the object's position
		// widened by half its scale.
		internal virtual void GetExtent(out Vector3 min, out Vector3 max)
		{
			var t = transform;
			var mf = (MeshFilter)GetComponent(typeof(MeshFilter));
			if (mf != null && mf.sharedMesh != null && mf.sharedMesh.vertexCount > 0)
			{
				min = max = t.TransformPoint(mf.sharedMesh.boundsMin);
				for (int i = 0; i < 8; i++)
				{
					var m = mf.sharedMesh;
					var p = t.TransformPoint(new Vector3((i & 1) == 0 ? m.boundsMin.x : m.boundsMax.x, (i & 2) == 0 ? m.boundsMin.y : m.boundsMax.y, (i & 4) == 0 ? m.boundsMin.z : m.boundsMax.z));
					min = Vector3.Min(min, p); max = Vector3.Max(max, p);
				}
				return;
			}
			Vector3 s = t.lossyScale * 0.5f;
			s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			min = t.position - s; max = t.position + s;
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		internal Vector3[] positions = new Vector3[0];
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;
		public void SetVertexCount(int count) { var a = new Vector3[Math.Max(0, count)]; Array.Copy(positions, a, Math.Min(a.Length, positions.Length)); positions = a; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		internal override void GetExtent(out Vector3 min, out Vector3 max)
		{
			if (positions.Length == 0) { base.GetExtent(out min, out max); return; }
			min = max = useWorldSpace ? positions[0] : transform.TransformPoint(positions[0]);
			foreach (var q in positions)
			{
				var p = useWorldSpace ? q : transform.TransformPoint(q);
				min = Vector3.Min(min, p); max = Vector3.Max(max, p);
			}
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public int emittedCount;
		public bool isPlaying { get; private set; }
		public void Emit(int count) { emittedCount += count; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Does nothing here, so emittedCount keeps its total; Unity's Clear removes every particle
		/// the system has alive.
		/// </summary>
		public void Clear() { }
	}

	// An orthographic camera looking down +z from its transform's position.
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public Color backgroundColor = Color.black;
		public float nearClipPlane = 0.3f;
		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		static Camera cached;
		static int cachedFrame = -1;
		// Kept for the frame while it stays usable (game code asks for it very often).
		public static Camera main
		{
			get
			{
				if (cachedFrame == Time.frameCount && cached != null && cached.enabled && cached.gameObject.activeInHierarchy) return cached;
				Camera first = null;
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
				{
					if (!c.enabled) continue;
					if (c.gameObject.tag == "MainCamera") { first = c; break; }
					// When no enabled camera is tagged MainCamera, this falls back to the first
					// enabled camera found; Unity's Camera.main returns null then.
					if (first == null) first = c;
				}
				cached = first; cachedFrame = Time.frameCount;
				return first;
			}
		}
		public static Camera mainCamera { get { return main; } }

		float HalfH { get { return orthographicSize; } }
		float HalfW { get { return orthographicSize * aspect; } }

		/// <summary>
		/// These mappings use only the camera's position, always treating it as orthographic and
		/// looking down +z, even when orthographic is false or the camera is rotated; Unity applies
		/// the camera's rotation and its perspective projection.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (2f * HalfW) + 0.5f, (p.y - c.y) / (2f * HalfH) + 0.5f, p.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2f * HalfW, c.y + (v.y - 0.5f) * 2f * HalfH, c.z + v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		}
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), Vector3.forward); }

		// Does the world-space box [min,max] overlap this camera's view rectangle?
		internal bool Sees(Vector3 min, Vector3 max)
		{
			Vector3 c = transform.position;
			return max.x >= c.x - HalfW && min.x <= c.x + HalfW && max.y >= c.y - HalfH && min.y <= c.y + HalfH;
		}
	}
}
