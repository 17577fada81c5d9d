/*
 * Merges the SkinnedMeshRenderers under this object that share the most common material array into
 * one SkinnedMeshRenderer added to this object. Renderers are grouped by material arrays compared
 * element by element, and the largest group needs at least three members and a single shared root
 * bone. Each source's submeshes are combined per material slot, its bones are joined into one
 * union with remapped bone weights and bind poses, and the sources are disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using UnityEngine;

public sealed class SkinnedMeshCombiner : MonoBehaviour
{
    private static readonly MaterialsComparer _materialsComparer = new MaterialsComparer();

    private class MaterialsComparer : IEqualityComparer<Material[]>
    {
        public bool Equals(Material[] x, Material[] y)
        {
            if (x == null || y == null)
            {
                return false;
            }

            return x.SequenceEqual(y);
        }

        public int GetHashCode(Material[] obj)
        {
            // Order-insensitive sum of element hashes starting from 13; equal sequences always
            // hash equally, which is what the dictionary needs.
            return obj.Aggregate(13, (total, next) => total + next.GetHashCode() * 7);
        }
    }

    public void CombineMeshes()
    {
        var allSkinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();

        // group layers by materials
        var groupByMaterials = new Dictionary<Material[], List<SkinnedMeshRenderer>>(_materialsComparer);
        foreach (var mr in allSkinnedMeshRenderers)
        {
            var materials = mr.sharedMaterials;
            // A renderer with more materials than submeshes is left out of every group.
            if (materials.Length > mr.sharedMesh.subMeshCount)
            {
                Debug.LogError("SkinnedMeshRenderer " + mr.GetPath() + " has more materials than subMeshes, skipping it", gameObject);
                continue;
            }
            List<SkinnedMeshRenderer> list;
            if (groupByMaterials.TryGetValue(materials, out list))
            {
                list.Add(mr);
            }
            else
            {
                groupByMaterials[materials] = new List<SkinnedMeshRenderer> { mr };
            }
        }

        // find group that has more than two layers
		var layersToCombine = groupByMaterials.Values.OrderByDescending(v =>
		{
			return v.Count;
		}).First().ToArray();
        if (layersToCombine.Length <= 2)
        {
            Debug.LogWarning($"SkinnedMeshRenderers within {gameObject.GetPath()} have only {layersToCombine.Length} materials in common, skipping", gameObject);
            return;
        }

        var combineInstances = new List<CombineInstance>();
        var boneUnion = new HashSet<Transform>();
        var rootBone = layersToCombine[0].rootBone;
        var newBindPoses = new List<Matrix4x4>();
        var boneToNewBindPoses = new Dictionary<Transform, Matrix4x4>();
        foreach (var mr in layersToCombine)
        {
            for (int i = 0, l = mr.sharedMaterials.Length; i < l; i++)
            {
                // Any renderer whose root bone differs from the first one's sets rootBone to null,
                // which stops the combine before any renderer is disabled.
                if (mr.rootBone != rootBone)
                {
                    rootBone = null;
                }

                // Each material slot becomes its own instance tagged with its submesh index, with
                // vertices moved into this object's local space.
                var ci = new CombineInstance
                {
                    mesh = mr.sharedMesh,
                    subMeshIndex = i,
                    transform = transform.worldToLocalMatrix * mr.transform.localToWorldMatrix
                };
                combineInstances.Add(ci);
            }

            var bones = mr.bones;
            mr.sharedMesh.GetBindposes(newBindPoses);
            for (int i = 0, l = newBindPoses.Count; i < l; i++)
            {
                // A bone shared by several renderers keeps the bind pose from the first renderer
                // that lists it.
                if (!boneToNewBindPoses.ContainsKey(bones[i]))
                {
                    // The bind pose times the renderer's worldToLocalMatrix maps world space to
                    // bone space; multiplied later by this object's localToWorldMatrix, it maps
                    // the combined mesh's space to bone space.
                    boneToNewBindPoses[bones[i]] = newBindPoses[i] * mr.worldToLocalMatrix;
                }
            }
            boneUnion.UnionWith(bones);
        }

        if (rootBone == null)
        {
            Debug.LogWarning($"SkinnedMeshRenderers within {gameObject.GetPath()} have more than one root bone in use, this is currently not supported", gameObject);
            return;
        }

        var bonesArray = boneUnion.ToArray();
        var boneIndexLookup = new Dictionary<Transform, int>(bonesArray.Length);
        for (int i = 0; i < bonesArray.Length; i++)
        {
            boneIndexLookup[bonesArray[i]] = i;
        }

        var bws = new List<BoneWeight>();
        var allBoneWeights = new List<BoneWeight>(0);
        foreach (var mr in layersToCombine)
        {
            mr.sharedMesh.GetBoneWeights(bws);
            allBoneWeights.Capacity += bws.Count;
            var rendererBones = mr.bones;
            foreach (var bw in bws)
            {
                // Each source bone index is looked up in the renderer's bone array and then in the
                // union, so the new indices refer to bonesArray.
                allBoneWeights.Add(
                    new BoneWeight
                    {
                        boneIndex0 = boneIndexLookup[rendererBones[bw.boneIndex0]],
                        boneIndex1 = boneIndexLookup[rendererBones[bw.boneIndex1]],
                        boneIndex2 = boneIndexLookup[rendererBones[bw.boneIndex2]],
                        boneIndex3 = boneIndexLookup[rendererBones[bw.boneIndex3]],
                        weight0 = bw.weight0,
                        weight1 = bw.weight1,
                        weight2 = bw.weight2,
                        weight3 = bw.weight3,
                    });
            }

            mr.enabled = false;
		}

        var bindPosesArray = Array.ConvertAll(bonesArray, bone => boneToNewBindPoses[bone] * transform.localToWorldMatrix);
        var renderer = gameObject.AddComponent<SkinnedMeshRenderer>();
        renderer.bones = bonesArray;
        renderer.rootBone = rootBone;
        renderer.sharedMaterials = layersToCombine[0].sharedMaterials;
        renderer.sharedMesh = new Mesh();
        var materialCount = layersToCombine[0].sharedMaterials.Length;
        // Each material slot is first merged into one mesh, then those meshes are joined without
        // merging, so submesh i of the result matches sharedMaterials[i] of the first renderer.
        var subMeshInstances = new CombineInstance[materialCount];
        for (int i = 0; i < materialCount; i++)
        {
            var subMesh = new Mesh();
            var index = i;
            subMesh.CombineMeshes(combineInstances.Where(c => c.subMeshIndex == index).ToArray(), true, true);
            subMeshInstances[i] = new CombineInstance { mesh = subMesh, subMeshIndex = 0, transform = Matrix4x4.identity };
        }
        renderer.sharedMesh.CombineMeshes(subMeshInstances, false, false);
        foreach (var subMeshInstance in subMeshInstances)
        {
            // The intermediate meshes are only inputs, so they are destroyed once the final mesh
            // has been built from them.
            Destroy(subMeshInstance.mesh);
        }
        // The weight list is repeated once per material; for example, 3 renderers with 100 weights
        // each and 2 materials give 600 entries.
        renderer.sharedMesh.boneWeights = Enumerable.Repeat(allBoneWeights, materialCount).SelectMany(w => w).ToArray();
        renderer.sharedMesh.bindposes = bindPosesArray;
        renderer.sharedMesh.RecalculateBounds();
    }
}
