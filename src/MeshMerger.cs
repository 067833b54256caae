/*
 * Combines all parts into one skinned mesh, using each part's transform as a bone so that moving a
 * part still moves its geometry.
 */
using UnityEngine;
 
// Attach to a parent of meshes to merge them.

 
public class MeshMerger : MonoBehaviour {
   public MeshFilter[] meshFilters;
   public Material material;
   
	/// <summary>
	/// Each part's vertices, colours, UVs and triangles are copied into shared arrays at that
	/// part's vertex offset. Each vertex is weighted fully to one bone, the part's own transform,
	/// with an identity bind pose, so vertices keep their local coordinates and the bone supplies
	/// the placement. The original MeshRenderers are turned off, and a SkinnedMeshRenderer holding
	/// the new mesh is added to this object.
	/// </summary>
	public SkinnedMeshRenderer create() 
	{
		if (meshFilters.Length == 0) {
			// When no filters are assigned, every MeshFilter under this object is gathered,
			// including one on this object itself.
			Component[] filters = GetComponentsInChildren(typeof(MeshFilter));
			meshFilters = new MeshFilter[filters.Length];
			int c = 0;
			foreach (Component filter in filters) {
				meshFilters[c++] = (MeshFilter)filter;
			}
		}
		int vertexCount = 0;
		int normalCount = 0;
		int indexCount = 0;

		foreach (MeshFilter filter in meshFilters) {
			vertexCount += filter.mesh.vertices.Length;
			normalCount += filter.mesh.normals.Length;
			indexCount += filter.mesh.triangles.Length;
			// The first part's renderer material is used when none is set.
			if (material == null) {
				material = filter.gameObject.GetComponent<Renderer>().material;
			}
		}

		Vector3[] vertices = new Vector3[vertexCount];
		Vector3[] normals = new Vector3[normalCount];
		Transform[] bones = new Transform[meshFilters.Length];
		Matrix4x4[] bindPoses = new Matrix4x4[meshFilters.Length];
		BoneWeight[] weights = new BoneWeight[vertexCount];
		int[] triangles = new int[indexCount];
		Vector2[] uvs = new Vector2[vertexCount];
		Color32[] colors = new Color32[vertexCount];

		int vertexOffset = 0;
		int normalOffset = 0;
		int indexOffset = 0;
		int uvOffset = 0;
		int boneIndex = 0;
		int colorIndex = 0;

		foreach (MeshFilter filter in meshFilters) {
			colorIndex = uvOffset = vertexOffset;	// each mesh's colours and uvs start at its first vertex
			foreach (int val in filter.mesh.triangles) {
				// Triangle indices are shifted by the vertices already copied: if the first part
				// has 24 vertices, index 0 of the second part becomes 24.
				triangles[indexOffset++] = val + vertexOffset;
			}
			bones[boneIndex] = filter.transform;
			bindPoses[boneIndex] = Matrix4x4.identity;
			foreach (Vector3 vert in filter.mesh.vertices) {
				weights[vertexOffset].weight0 = 1;
				weights[vertexOffset].boneIndex0 = boneIndex;
				vertices[vertexOffset++] = vert;	
			}
			foreach (Color32 color in filter.mesh.colors32) {
				colors[colorIndex++] = color;	
			}
			foreach (Vector3 normal in filter.mesh.normals) {
				normals[normalOffset++] = normal;
			}
			foreach (Vector2 coord in filter.mesh.uv) {
				uvs[uvOffset++] = coord;
			}
			boneIndex++;
			MeshRenderer renderer = filter.gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
			if (renderer) {
				renderer.enabled = false;
			}
		}

		Mesh mesh = new Mesh();
		mesh.name = gameObject.name;
		mesh.vertices = vertices;
		mesh.boneWeights = weights;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.bindposes = bindPoses;
		mesh.colors32 = colors;
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
		mesh.Optimize();

		SkinnedMeshRenderer r = gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		r.updateWhenOffscreen = true;
		r.sharedMaterial = material;
		// Bone1 matches the weights, which give every vertex a single bone.
		r.quality = SkinQuality.Bone1;
		r.castShadows = false;
		r.receiveShadows = false;
		r.sharedMesh = mesh;
		r.bones = bones;

		// The filter list is cleared after the merge.
		meshFilters = null;
		return r;
	}

    private void OnDestroy()
    {
       
        // On destruction, the MeshFilter on this object itself is removed.
        MeshFilter  filter = gameObject.GetComponent<MeshFilter>();
        Destroy(filter);

        

    }

}
