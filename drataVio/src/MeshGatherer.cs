/*
 * Holds roots and a renderer array; MeshCombiner reads renderers instead of its children.
 */
using UnityEngine;

[ExecuteInEditMode]
public sealed class MeshGatherer : MonoBehaviour
{
    public GameObject[] roots = new GameObject[0];
    public MeshRenderer[] renderers;
}
