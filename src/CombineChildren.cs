/*
 * Merges the meshes of this object and its children into one mesh per material at startup. Start
 * groups the mesh slots of every enabled renderer by shared material in a table and disables those
 * renderers. It then builds one combined mesh per group through MeshCombineUtility.Combine. With a
 * single material the result goes on this object; with several, each goes on a new child object.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour
{
    public bool generateTriangleStrips = true;

    private void Start()
    {
        // GetComponentsInChildren also returns this object's own filter, so its renderer is
        // disabled below as well and is re-enabled only in the single-material branch.
        var filters = GetComponentsInChildren(typeof (MeshFilter));
        var worldToLocal = gameObject.transform.worldToLocalMatrix;
        var materialToMeshFilters = new Hashtable();
        for (var i = 0; i < filters.Length; i++)
        {
            var filter = (MeshFilter) filters[i];
            var curRenderer = filters[i].GetComponent<MeshRenderer>();

            var instance = new MeshCombineUtility.MeshInstance();
            instance.mesh = filter.sharedMesh;
            if (curRenderer != null && curRenderer.enabled && instance.mesh != null)
            {
                // Maps the child's vertices into this object's local space, so the combined mesh
                // lines up when it is placed under this transform.
                instance.transform = worldToLocal*filter.transform.localToWorldMatrix;

                var materials = curRenderer.sharedMaterials;
                for (var m = 0; m < materials.Length; m++)
                {
                    // Material slots beyond the mesh's submeshes reuse the last submesh: three
                    // materials on a two-submesh mesh give indices 0, 1, 1.
                    instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);

                    var objects = (ArrayList) materialToMeshFilters[materials[m]];
                    if (objects != null)
                        objects.Add(instance);
                    else
                    {
                        objects = new ArrayList();
                        objects.Add(instance);
                        materialToMeshFilters.Add(materials[m], objects);
                    }
                }

                // Hides the original so it does not draw alongside the combined mesh.
                curRenderer.enabled = false;
            }
        }

        foreach (DictionaryEntry de in materialToMeshFilters)
        {
            var elements = (ArrayList) de.Value;
            var instances = (MeshCombineUtility.MeshInstance[]) elements.ToArray(typeof (MeshCombineUtility.MeshInstance));

            // We have a maximum of one material, so just attach the mesh to our own game object
            if (materialToMeshFilters.Count == 1)
            {
                // Make sure we have a mesh filter & renderer
                if (GetComponent(typeof (MeshFilter)) == null)
                    gameObject.AddComponent(typeof (MeshFilter));

                if (!gameObject.GetComponent<MeshRenderer>())
                    gameObject.AddComponent<MeshRenderer>();

                var filter = (MeshFilter) GetComponent(typeof (MeshFilter));
                filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
                gameObject.GetComponent<Renderer>().material = (Material) de.Key;
                gameObject.GetComponent<Renderer>().enabled = true;
            }
                // We have multiple materials to take care of, build one mesh / gameobject for each material
                // and parent it to this object
            else
            {
                // The identity local transform keeps the already local-space vertices in place
                // relative to this object.
                var go = new GameObject("Combined mesh");
                go.transform.parent = this.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localPosition = Vector3.zero;
                go.AddComponent(typeof (MeshFilter));
                go.AddComponent<MeshRenderer>();
                go.GetComponent<Renderer>().material = (Material) de.Key;
                var filter = (MeshFilter) go.GetComponent(typeof (MeshFilter));
                filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
            }
        }
    }
}
