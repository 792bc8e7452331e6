/*
 * Sits on "CombineChildrenObject". Half a second into a machine scene InGameUserInterfaceBehavior
 * sends it ActivateCombineChildren (RequireReceiver): the meshes of its children are merged into one
 * mesh per material under this object and the children's renderers are turned off, so the scenery
 * is drawn in a few calls.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CombineChildren : MonoBehaviour {
	public void ActivateCombineChildren() {
		Dictionary<Material, List<MeshFilter>> filters_by_material = new Dictionary<Material, List<MeshFilter>>();
		foreach (MeshFilter filter in GetComponentsInChildren<MeshFilter>()) {
			Renderer child_renderer = filter.renderer;
			if (filter.sharedMesh == null || child_renderer == null || !child_renderer.enabled || child_renderer.sharedMaterial == null) continue;
			if (!filters_by_material.ContainsKey(child_renderer.sharedMaterial)) filters_by_material[child_renderer.sharedMaterial] = new List<MeshFilter>();
			filters_by_material[child_renderer.sharedMaterial].Add(filter);
		}
		
		foreach (KeyValuePair<Material, List<MeshFilter>> pair in filters_by_material) {
			List<Vector3> vertices = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
			List<int> triangles = new List<int>();
			foreach (MeshFilter filter in pair.Value) {
				// the child's vertices, moved into this object's space
				foreach (int index in filter.sharedMesh.triangles) triangles.Add(vertices.Count + index);
				foreach (Vector3 vertex in filter.sharedMesh.vertices) vertices.Add(transform.InverseTransformPoint(filter.transform.TransformPoint(vertex)));
				uv.AddRange(filter.sharedMesh.uv);
				filter.renderer.enabled = false;
			}
			
			Mesh mesh = new Mesh();
			mesh.vertices = vertices.ToArray();
			mesh.uv = uv.ToArray();
			mesh.triangles = triangles.ToArray();
			
			GameObject combined = new GameObject("Combined mesh");
			combined.transform.parent = transform;
			combined.transform.localPosition = Vector3.zero;
			combined.transform.localRotation = Quaternion.identity;
			combined.transform.localScale = Vector3.one;
			combined.AddComponent<MeshFilter>().mesh = mesh;
			combined.AddComponent<MeshRenderer>().material = pair.Key;
		}
	}
}
