// Stand-in for Unity's standard asset MeshCombineUtility (used by CombineChildren): merges submeshes into one mesh.
using UnityEngine;

public static class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>One mesh with each instance's vertices moved by its matrix and its submesh's triangles;
	/// no triangle strips are made.</summary>
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		foreach (MeshInstance instance in combines)
		{
			foreach (int index in instance.mesh.GetTriangles(instance.subMeshIndex)) triangles.Add(vertices.Count + index);
			foreach (Vector3 vertex in instance.mesh.vertices) vertices.Add(instance.transform.MultiplyPoint3x4(vertex));
		}
		return new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray() };
	}
}
