/*
 * Merges static MeshRenderers into one MeshRenderer per material and lightmap index, under a
 * "[Combined Meshes]" child, and disables the originals. CombineMeshes gathers renderers,
 * BuildCombineInfo groups their submeshes, SkipMinMeshes drops groups that are too small along
 * with every renderer touching them, and then each remaining group is merged. _combinedGo and
 * _disabledMeshRenderers record the result so CleanUpPrevMeshes can destroy it and re-enable the
 * originals. Combine cleans up before rebuilding, and OnDisable undoes the work only when the
 * component itself is turned off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using UnityEngine;

public sealed class MeshCombiner : MonoBehaviour
{
    /// <summary>
    /// A group is combined only if at least this many of its entries come from renderers that were
    /// not skipped; a renderer with several materials counts once in each of its material groups.
    /// </summary>
    public byte minMeshes = 2;
    public MeshGatherer gatherer;
    public bool combineOnStart = true;

    private GameObject _combinedGo;
    /// <summary>
    /// Renderers this component turned off; it starts empty so cleanup before any combine has
    /// nothing to restore.
    /// </summary>
    private MeshRenderer[] _disabledMeshRenderers = new MeshRenderer[0];

    private void OnEnable()
    {
        // The !_combinedGo check keeps a re-enable from building a second set while the first one
        // still exists.
        if (combineOnStart && !_combinedGo)
        {
            CombineMeshes();
        }
    }

    private void OnDisable()
    {
        // enabled stays true when OnDisable comes from the GameObject being deactivated, so the
        // combined meshes are kept then and removed only when this component is disabled.
        if (enabled || !_combinedGo)
        {
            return;
        }

        CleanUpPrevMeshes();
    }

    public void Combine()
    {
        CleanUpPrevMeshes();
        CombineMeshes();
    }

    private void CleanUpPrevMeshes()
    {
        if (_combinedGo)
        {
            // Deactivated first because Destroy takes effect only at the end of the frame, so the
            // combined meshes disappear before the originals are re-enabled.
            _combinedGo.SetActive(false);
            Destroy(_combinedGo);
            _combinedGo = null;
        }

        foreach (var mr in _disabledMeshRenderers)
        {
            if (!mr)
            {
                Debug.LogWarning("skip mesh renderer because it's null");
                continue;
            }
            mr.enabled = true;
        }
        _disabledMeshRenderers = new MeshRenderer[0];
    }

    private void CombineMeshes()
    {
        Debug.Log("CombineMeshes() for " + gameObject.GetPath());

        var ts = DateTime.UtcNow;
        var meshRenderers = gatherer ? gatherer.renderers : GetComponentsInChildren<MeshRenderer>();
        var combineInfoByMaterialAndLightmap = BuildCombineInfo(meshRenderers);
        var skippedRenderers = SkipMinMeshes(minMeshes, combineInfoByMaterialAndLightmap);

        var t1 = DateTime.UtcNow;

        _combinedGo = CreateChild("[Combined Meshes]", gameObject);

        var disabledMeshRenderers = new List<MeshRenderer>();

        foreach (var kv in combineInfoByMaterialAndLightmap)
        {
            var materialAndLightmap = kv.Key;
            var combineInfos = kv.Value;
            // Groups dropped by SkipMinMeshes were cleared and produce no child.
            if (combineInfos.Count == 0)
            {
                continue;
			}

            var combinedGo = CreateChild(materialAndLightmap + " - " + combineInfos.Count, _combinedGo);
            var combinedMr = combinedGo.AddComponent<MeshRenderer>();
            combinedMr.lightmapIndex = materialAndLightmap.lightMapIndex;
            combinedMr.sharedMaterials = new[] { materialAndLightmap.material };
            var combinedMf = combinedGo.AddComponent<MeshFilter>();
            combinedMf.sharedMesh = new Mesh();
            var cis = new List<CombineInstance>();
            var mrs = new List<MeshRenderer>();
            // Entries from skipped renderers are left out, so a renderer is either merged for all
            // its materials or left fully visible; disabling it with one material unmerged would
            // drop that material from view.
            foreach (var ci in combineInfos.Where(v => !skippedRenderers.Contains(v.mr)))
            {
                cis.Add(ci.ci);
                mrs.Add(ci.mr);
            }
            try
            {
                // Merges into a single submesh using each instance's transform and lightmap
                // scale/offset, matching the single material and lightmap index set on this
                // renderer.
                combinedMf.sharedMesh.CombineMeshes(cis.ToArray(), true, true, true);
			}
			catch (Exception ex)
			{
				Debug.LogError("Combining failed for " + materialAndLightmap + " because of " + ex.Message);
                // On failure this group's renderers are not added to the disabled list, so they
                // stay visible.
                Destroy(combinedGo);
                continue;
			}
            disabledMeshRenderers.AddRange(mrs);
        }

        var t2 = DateTime.UtcNow;

        // Distinct because a renderer with several materials lands in several groups.
        _disabledMeshRenderers = disabledMeshRenderers.Distinct().ToArray();
        foreach (var mr in _disabledMeshRenderers)
        {
            mr.enabled = false;
        }

        var t3 = DateTime.UtcNow;

        if (disabledMeshRenderers.Count > 0)
        {
            Debug.Log("    combined " + string.Join(", ", combineInfoByMaterialAndLightmap
                .Where(e => e.Value.Count >= minMeshes)
                .OrderByDescending(e => e.Value.Count)
                .Select(e => e.Key + " - " + e.Value.Count)
                .ToArray()));
        }

        Debug.Log($"    scanning took {(t1 - ts).TotalMilliseconds:N0} ms, combining took {(t2 - t1).TotalMilliseconds:N0} ms, disabling took {(t3 - t2).TotalMilliseconds:N0} ms");
	}

    /// <summary>
    /// Builds one CombineInfo per usable material slot, keyed by material and lightmap index.
    /// Renderers that are inactive, disabled, lack a MeshFilter, have only a realtime lightmap, or
    /// sit outside the Default layer are skipped with a warning.
    /// </summary>
    private Dictionary<MaterialAndLightmap, List<CombineInfo>> BuildCombineInfo(MeshRenderer[] meshRenderers)
    {
        var combineInfoByMaterialAndLightmap = new Dictionary<MaterialAndLightmap, List<CombineInfo>>();
        var layer = LayerMask.NameToLayer("Default");
        foreach (var mr in meshRenderers)
        {
            if (!mr.gameObject.activeInHierarchy || !mr.enabled)
            {
                continue;
            }

            var mf = mr.GetComponent<MeshFilter>();
            if (!mf)
            {
                Debug.LogWarning("MeshRenderer " + mr.GetPath() + " has no MeshFilter, skipping");
                continue;
            }

            if (mr.lightmapIndex == -1 && mr.realtimeLightmapIndex != -1)
            {
                Debug.LogWarning("MeshRenderer " + mr.GetPath() + " is using dynamic lighting only, skipping");
                continue;
            }

            if (mr.gameObject.layer != layer)
            {
                Debug.LogWarning("MeshRenderer " + mr.GetPath() + " isn't in Default layer, skipping");
                continue;
            }

            for (int i = 0, l = mr.sharedMaterials.Length; i < l; i++)
            {
                // Material slots past the mesh's submesh count have no geometry; with 3 materials
                // on a 2-submesh mesh, slot 2 is skipped.
                if (i >= mf.sharedMesh.subMeshCount)
                {
                    Debug.LogWarning("MeshRenderer " + mr.GetPath() + " has more materials than subMeshes");
                    continue;
                }

                // The transform maps mesh space into this object's local space; since CreateChild
                // puts combined children at identity under this object, merged vertices keep their
                // world positions. The lightmap scale/offset keeps each source's baked lightmap
                // UVs valid after merging.
                var combineInstance = new CombineInstance
                {
                    mesh = mf.sharedMesh,
                    subMeshIndex = i,
                    transform = transform.worldToLocalMatrix * mf.transform.localToWorldMatrix,
                    lightmapScaleOffset = mr.lightmapScaleOffset
                };
                // The key includes the lightmap index because the combined renderer can carry only
                // one.
                var key = new MaterialAndLightmap(mr.sharedMaterials[i], mr.lightmapIndex);
                List<CombineInfo> combineInfos;
                if (combineInfoByMaterialAndLightmap.TryGetValue(key, out combineInfos))
                {
                    combineInfos.Add(new CombineInfo(combineInstance, mr));
                }
                else
                {
                    combineInfoByMaterialAndLightmap[key] = new List<CombineInfo>
                    {
                        new CombineInfo(combineInstance, mr)
                    };
                }
            }
        }
        return combineInfoByMaterialAndLightmap;
    }

    /// <summary>
    /// Repeats until a pass drops nothing, because skipping a renderer lowers the counts of the
    /// other groups it belongs to. Example with minMeshes 2: group A holds r1 and r2, group B only
    /// r2. Pass one drops B and skips r2, leaving A with one unskipped entry. Pass two drops A and
    /// skips r1, and pass three changes nothing and ends.
    /// </summary>
    private HashSet<MeshRenderer> SkipMinMeshes(byte minMeshes, Dictionary<MaterialAndLightmap, List<CombineInfo>> byMaterialAndLightmap)
    {
        var skippedRenderers = new HashSet<MeshRenderer>();

        bool anySkipped;
        do
        {
            anySkipped = false;
            foreach (var kv in byMaterialAndLightmap)
            {
                var infos = kv.Value;
                if (infos.Count == 0)
                {
                    continue;
                }
                if (infos.Count >= minMeshes && infos.Count(v => !skippedRenderers.Contains(v.mr)) >= minMeshes)
                {
                    continue;
                }
                Debug.Log($"    removing {kv.Key} - count = {infos.Count}, filtered count = {infos.Count(v => !skippedRenderers.Contains(v.mr))} ({skippedRenderers.Count})");
                foreach (var ci in infos)
                {
                    skippedRenderers.Add(ci.mr);
                }
                // Clearing marks the group as dropped for later passes and for CombineMeshes.
                infos.Clear();
                anySkipped = true;
            }
        } while (anySkipped);

        if (skippedRenderers.Count > 0)
        {
            Debug.Log($"    skipped {skippedRenderers.Count} renderers (" + string.Join(", ", skippedRenderers.Select(v => v.GetPath()).ToArray()) + ")");
        }
        return skippedRenderers;
    }

    /// <summary>
    /// Uses an identity local transform and the parent's layer, so combined meshes render in the
    /// parent's space and layer.
    /// </summary>
    private GameObject CreateChild(string name, GameObject parent)
    {
        return new GameObject
        {
            name = name,
            layer = parent.layer,
            transform =
            {
                parent = parent.transform,
                localPosition = Vector3.zero,
                localRotation = Quaternion.identity,
                localScale = Vector3.one,
            }
        };
    }

    /// <summary>
    /// Dictionary key pairing a material with a lightmap index. Equality compares the material with
    /// UnityEngine.Object equality plus the index, and ToString gives "name@index" for child names
    /// and logs.
    /// </summary>
    private sealed class MaterialAndLightmap
    {
        public readonly Material material;
        public readonly int lightMapIndex;

        public MaterialAndLightmap(Material material, int lightMapIndex)
        {
            this.material = material;
            this.lightMapIndex = lightMapIndex;
        }

        public override string ToString()
        {
            return material.name + "@" + lightMapIndex;
        }

        public override int GetHashCode()
        {
            return material.GetHashCode() + 7 * lightMapIndex;
        }

        public override bool Equals(object obj)
        {
            var other = obj as MaterialAndLightmap;
            if (other == null)
            {
                return false;
            }

            return material == other.material && lightMapIndex == other.lightMapIndex;
        }
    }

    /// <summary>
    /// Pairs a CombineInstance with its source renderer so skipping and disabling work per
    /// renderer.
    /// </summary>
    private sealed class CombineInfo
    {
        public readonly CombineInstance ci;
        public readonly MeshRenderer mr;

        public CombineInfo(CombineInstance ci, MeshRenderer mr)
        {
            this.ci = ci;
            this.mr = mr;
        }
    }
}
