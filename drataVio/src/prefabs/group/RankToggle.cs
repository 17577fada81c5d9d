/*
 * Pairs a UI toggle with a rank number and forwards its on state and interactable flag to that
 * toggle.
 */
using UnityEngine;

namespace prefabs.group
{
public class RankToggle : MonoBehaviour
{
	public UnityEngine.UI.Toggle toggle;
	public int rank;

	public bool isOn
	{
		get
		{
			return this.toggle.isOn;
		}

		set
		{
			this.toggle.isOn = value;
		}
	}

	public bool interactable
	{
		get
		{
			return this.toggle.interactable;
		}

		set
		{
			this.toggle.interactable = value;
		}
	}
}
}
