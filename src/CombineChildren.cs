/*
 * Merges child meshes into one mesh per material, grouped by material name. The matching children
 * lose their renderers and are drawn by new children named Combined mesh.
 */
using System.Collections.Generic;
using UnityEngine;

/// Combine all children meshes into one (Optimization trick).
[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Matrix4x4 myTransform = transform.worldToLocalMatrix;
        // Both maps are keyed by material name, so two materials that share a name merge into the
        // first one found.
        Dictionary<string, List<CombineInstance>> combine = new Dictionary<string, List<CombineInstance>>();
        Dictionary<string, Material> mats = new Dictionary<string, Material>();

        // GetComponentsInChildren also returns this object's own components and skips inactive
        // children.
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mr in meshRenderers)
        {
            foreach (Material material in mr.sharedMaterials)
            {
                if (material != null && !combine.ContainsKey(material.name))
                {
                    combine.Add(material.name, new List<CombineInstance>());
                    mats.Add(material.name, material);
                }
            }
        }

        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();

        foreach (MeshFilter mf in meshFilters)
        {
            if (mf.sharedMesh == null) continue;
            Renderer curRenderer = mf.GetComponent<Renderer>();
            if (curRenderer == null || curRenderer.sharedMaterial == null) continue;
            // Renderers with several materials are left untouched, since their meshes would need
            // per-submesh grouping.
            if (curRenderer.sharedMaterials.Length > 1)
                continue;

            CombineInstance ci = new CombineInstance();
            ci.mesh = mf.sharedMesh;
            // Takes each mesh to this object's local space, so the identity transform set on the
            // new child lines the result up.
            ci.transform = myTransform * mf.transform.localToWorldMatrix;
            combine[curRenderer.sharedMaterial.name].Add(ci);

            // Only the renderer is destroyed, after this frame; the original MeshFilter remains.
            Destroy(curRenderer);
        }

        foreach (Material material in mats.Values)
        {
            GameObject go = new GameObject("Combined mesh");
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localPosition = Vector3.zero;
            go.AddComponent<MeshFilter>();
            // Merges into one submesh and applies each instance's matrix; a material with no
            // eligible meshes still gets an empty object.
            go.GetComponent<MeshFilter>().mesh.CombineMeshes(combine[material.name].ToArray(), true, true);

            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.material = material;
        }

    }
}
