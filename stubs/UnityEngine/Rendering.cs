// Stand-in for the Unity engine: cameras, renderers, meshes, materials, line renderers and particle
// systems as plain data; nothing is drawn.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[0];

		public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }

		public Material sharedMaterial
		{
			get => mats.Length > 0 ? mats[0] : null;
			set
			{
				var a = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1];
				a[0] = value;
				mats = a;
			}
		}

		/// <summary>As in Unity, the first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (sharedMaterial != null && sharedMaterial.Owner != this) sharedMaterial = new Material(sharedMaterial) { Owner = this };
				return sharedMaterial;
			}
			set => sharedMaterial = value;
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	/// <summary>Vertices and one triangle list per submesh.</summary>
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };

		public int subMeshCount
		{
			get => subMeshes.Count;
			set
			{
				while (subMeshes.Count < value) subMeshes.Add(new int[0]);
				subMeshes.RemoveRange(value, subMeshes.Count - value);
			}
		}

		/// <summary>All submeshes' triangles; setting makes a single submesh.</summary>
		public int[] triangles
		{
			get => subMeshes.SelectMany(t => t).ToArray();
			set => subMeshes = new List<int[]> { (int[])value.Clone() };
		}

		public int[] GetTriangles(int submesh) => (int[])subMeshes[submesh].Clone();
		public void SetTriangles(int[] triangles, int submesh) => subMeshes[submesh] = (int[])triangles.Clone();
	}

	/// <summary>Named colours, vectors and floats, and the main texture's offset.</summary>
	public class Material : Object
	{
		internal Renderer Owner; // the renderer this copy was made for by Renderer.material
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public Vector2 mainTextureOffset;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			floats = new Dictionary<string, float>(source.floats);
			mainTextureOffset = source.mainTextureOffset;
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Color GetColor(string name) => colors.GetValueOrDefault(name);
		public void SetColor(string name, Color value) => colors[name] = value;
		public Vector4 GetVector(string name) => vectors.GetValueOrDefault(name);
		public void SetVector(string name, Vector4 value) => vectors[name] = value;
		public float GetFloat(string name) => floats.GetValueOrDefault(name);
		public void SetFloat(string name, float value) => floats[name] = value;
	}

	/// <summary>Keeps its points and widths so they can be read back.</summary>
	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];
		public float startWidth, endWidth;

		public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
		public void SetVertexCount(int count) => positionCount = count;
		public void SetPosition(int index, Vector3 position) => points[index] = position;
		public Vector3 GetPosition(int index) => points[index];

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
	}

	/// <summary>Nothing is emitted: the particles are only those set with SetParticles.</summary>
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
		}

		Particle[] particles = new Particle[0];
		public bool isPlaying { get; private set; }
		public int particleCount => particles.Length;

		public void Play(bool withChildren = true)
		{
			foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.isPlaying = true;
		}

		public void Stop(bool withChildren = true)
		{
			foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.isPlaying = false;
		}

		public int GetParticles(Particle[] into)
		{
			int n = Math.Min(into.Length, particles.Length);
			Array.Copy(particles, into, n);
			return n;
		}

		public void SetParticles(Particle[] from, int size) => particles = from.Take(size).ToArray();
	}
}
