/*
 * Merges the meshes of this object and its children into one new mesh on this object's MeshFilter,
 * keeping one submesh per source, and hides the source objects.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]

public class LopoMeshCombiner : MonoBehaviour
{
	void Start ()
	{
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];

		for (int i = 0; i < meshFilters.Length; ++i)
		{
			combine[i].mesh = meshFilters[i].sharedMesh;
			combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
			meshFilters[i].gameObject.SetActive(false);
		}

		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine, false);
		// GetComponentsInChildren also returns this object's own MeshFilter, which the loop
		// deactivated, so the object is switched back on here.
		transform.gameObject.SetActive(true);
	}
}
