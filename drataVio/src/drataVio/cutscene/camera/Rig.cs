/*
 * Plays a camera flight: each child of steps is one step, steps run one after another in child
 * order, and the actions on a step run together on this rig's camera.
 */
namespace drataVio.cutscene.camera
{
	using System.Collections.Generic;
	using UnityEngine;
	using RSG;
	using UnityStandardAssets.ImageEffects;

	[RequireComponent(typeof(Camera))]
	[RequireComponent(typeof(DepthOfField))]
	[RequireComponent(typeof(VignetteAndChromaticAberration))]
	public class Rig : MonoBehaviour
	{
		public GameObject steps;

		private List<System.Func<IPromise>> _actions;

		private List<System.Func<IPromise>> PrepareActions(ACutscene parent)
		{
			_actions = new List<System.Func<IPromise>>();
			foreach (Transform waypoint in steps.transform)
			{
				_actions.Add(PrepareStep(parent, waypoint));
			}
			return _actions;
		}

		private System.Func<IPromise> PrepareStep(ACutscene parent, Transform step)
		{
			// Wrapped in a delegate so a step's actions start, and capture their start values,
			// only after the previous step has resolved.
			return delegate() {
				var commands = new List<IPromise>();
				foreach (var action in step.GetComponents<AAction>())
				{
					commands.Add(action.Prepare(parent, GetComponent<Camera>()));
				}
				return Promise.All(commands);
			};
		}

		public IPromise StartFlight(ACutscene parent)
		{
			// The vignette is switched on for every flight; a Vignette action can turn it off.
			GetComponent<VignetteAndChromaticAberration>().enabled = true;
			return Promise.Sequence(PrepareActions(parent));
		}
	}
}
