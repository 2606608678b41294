/*
 * Every frame, including in the editor, bakes the skinned mesh and moves each child transform to
 * the vertex whose index matches its position among the children.
 */
using UnityEngine;


[ExecuteInEditMode()]
public class Puppet2D_Bakedmesh : MonoBehaviour {

	public SkinnedMeshRenderer skin;


	void Start() 
	{
		skin = transform.GetComponent<SkinnedMeshRenderer>();
	}


	void Update() 
	{
		if(skin)
		{
			Mesh mesh = new Mesh();
			skin.BakeMesh(mesh);
			
			int k = 0;
			// The mesh needs at least as many vertices as there are children, or the indexing
			// throws.
			foreach (Transform g in transform)
			{
				if(!float.IsNaN(mesh.vertices[k].x))
				{
					g.localPosition = mesh.vertices[k];
				}
				else
				{
					Debug.LogWarning("vertex " + k + " is corrupted");
				}
				k++;
			}
			
			DestroyImmediate(mesh);
		}
	}
}
