/*
 * Morphs two skinned meshes toward each other. Start snapshots both vertex arrays, and each Update
 * writes slerped blends into the shared meshes and sets the materials' _Blend to the same growing
 * factor. Editing sharedMesh changes every renderer that uses those meshes. Only the shorter
 * vertex count is blended; the rest keep their snapshot.
 */
using UnityEngine;

public class MeshChange : MonoBehaviour {
	public GameObject org;
	public GameObject target;
	private Vector3[] orgVectors;
	private Vector3[] targetVectors;
	float slerpTime = 0;
	// Use this for initialization
	void Start () 
	{
		Mesh orgMesh = org.GetComponent<SkinnedMeshRenderer>().sharedMesh;
		orgVectors = orgMesh.vertices;
		
		Mesh targetMesh = target.GetComponent<SkinnedMeshRenderer>().sharedMesh;
		targetVectors = targetMesh.vertices;
	}
	
	// Update is called once per frame
	void Update () {
		Mesh orgMesh = org.GetComponent<SkinnedMeshRenderer>().sharedMesh;
		Mesh targetMesh = target.GetComponent<SkinnedMeshRenderer>().sharedMesh;
		
		Vector3[] vectors = (Vector3[])orgVectors.Clone();
		Vector3[] orgvectors = (Vector3[])targetVectors.Clone();
		if(orgMesh)
		{
			for(int i = 0; i < Mathf.Min(orgVectors.Length, targetVectors.Length); i ++)
			{
				vectors[i] = Vector3.Slerp(orgVectors[i], targetVectors[i], slerpTime);
				orgvectors[i] = Vector3.Slerp(targetVectors[i], orgVectors[i], slerpTime);
			}
			orgMesh.vertices = vectors;
			targetMesh.vertices = orgvectors;
		}
		
		org.renderer.material.SetFloat("_Blend",slerpTime);
		target.renderer.material.SetFloat("_Blend", slerpTime);
		// The factor keeps growing past 1. Vector3.Slerp clamps it, so the vertices stay at the
		// final shapes, but _Blend receives the raw value.
		slerpTime += Time.deltaTime;
		if(slerpTime > 1)
		{
		}
	}
}
