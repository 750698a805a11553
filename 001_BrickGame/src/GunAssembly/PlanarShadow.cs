/*
 * SetShadow appends a shadow material to every child MeshRenderer. For meshes with several
 * submeshes, it first adds one extra submesh holding all triangles, so the appended material draws
 * the whole mesh.
 */
using System.Linq;
using Obfuz;
using UnityEngine;

namespace GunAssembly
{
    [ObfuzIgnore]
    public class PlanarShadow : MonoBehaviour
    {
        [SerializeField] private Material _shadowMat;

        public void SetShadow()
        {
            var meshRenderers = GetComponentsInChildren<MeshRenderer>();
            foreach (var renderer in meshRenderers)
            {
                var meshFilter = renderer.GetComponent<MeshFilter>();

                CombineSubmeshes(meshFilter.sharedMesh, renderer.sharedMaterials);

                ApplyShadowMat(renderer);
            }
        }

        private void ApplyShadowMat(Renderer rend)
        {
            var mats = rend.sharedMaterials.ToList();
            mats.Add(_shadowMat);
            rend.materials = mats.ToArray();
        }

        private void CombineSubmeshes(Mesh mesh, Material[] materials)
        {
            if (mesh.subMeshCount == 1)
            {
                return;
            }

            if (mesh.subMeshCount > materials.Length)
            {
                return;
            }

            // The new last submesh gets every triangle of the mesh, lining up with the material
            // added after the existing ones. This is skipped when submeshes already outnumber
            // materials.
            mesh.subMeshCount++;
            mesh.SetTriangles(mesh.triangles, mesh.subMeshCount - 1);
        }
    }
}
