/*
 * Serializes panels and cameras that are assigned in the Unity inspector.
 */
using UnityEngine;

namespace scene
{
	public class IPhoneFixer : MonoBehaviour
	{
		[SerializeField] RectTransform[] panelsToFix;
		[SerializeField] Camera[] camsToFix;
    }
}
