// Stand-in for Unity's rendering holders (renderers, materials, meshes, lights, particles, quality settings): they keep values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials;

        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public int lightmapIndex = -1;
        public int realtimeLightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);

        // the first read gives the renderer its own copies, named as Unity names instances
        public Material[] materials =>
            _materials ??= sharedMaterials = Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });

        public Matrix4x4 worldToLocalMatrix => transform.worldToLocalMatrix;

        /// <summary>
        /// This stub ignores the block. Unity applies the block's property overrides when it draws
        /// this renderer.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            // In this stub the shared mesh itself is returned. Unity instead gives the filter its
            // own copy of the mesh on the first read.
            get => sharedMesh;
            set => sharedMesh = value;
        }
    }

    public class Mesh : Object
    {
        public int subMeshCount = 1;
        public Matrix4x4[] bindposes = new Matrix4x4[0];
        public BoneWeight[] boneWeights = new BoneWeight[0];

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices, bool hasLightmapData = false)
        {
            // Only the sub-mesh count changes in this stub. Unity also merges the given meshes'
            // geometry into this mesh.
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }

        public void GetBindposes(List<Matrix4x4> result)
        {
            result.Clear();
            result.AddRange(bindposes);
        }

        public void GetBoneWeights(List<BoneWeight> result)
        {
            result.Clear();
            result.AddRange(boneWeights);
        }

        public void RecalculateBounds() { }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
        public Vector4 lightmapScaleOffset;
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }

        public void SetTexture(int nameID, Texture value) { }
    }

    public class MaterialPropertyBlock
    {
        public void SetColor(int nameID, Color value) { }
    }

    public static class Shader
    {
        public static int PropertyToID(string name) => Animator.StringToHash(name);
    }

    public class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;

        public void Play() { }
        public void Stop() { }
        public void Clear() { }
    }

    public static class QualitySettings
    {
        private static int _level = 2;

        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel() => _level;
        public static void SetQualityLevel(int index) => _level = index;
    }
}
