/*
 * Drives a floating icon over a visitable decoration that spins and bobs, is tinted green or red
 * by a resource level, and turns the decoration's wares into money when clicked. A click first
 * checks the money storage and stops with a notice if it is full. Otherwise it spawns particles,
 * shrinks the icon along disappearCurve and only then runs the transfer action, whose callback
 * plays a sound and animates the gain.
 */
using DG.Tweening;
using RSG;
using scene;
using scene.audio;
using UnityEngine;
using drataVio.core;
using drataVio.core.actions;
using drataVio.infra;
using drataVio.models;

namespace drataVio.town
{
	public class DecorationWaresIcon : MonoBehaviour
	{
		
		public float disappearDuration = 0.3f;

		public VisitableDecorationController decorationController;
		public Mesh greenMesh, redMesh;
		public MeshFilter rotator;

		public ParticleSystem haloGlow;
		public ParticleSystem particles;
		public AnimationCurve disappearCurve;

		private bool _isRotating = true;
		private static readonly Quaternion startRotation = Quaternion.Euler(-90f, 0f, 0f);

		//Green = 4aff21 - Red = ff0000
		static readonly Color greenColor = new Color32(0x4a, 0xff, 0x21, 0xff);
		static readonly Color redColor = new Color32(0xff, 0x00, 0x00, 0xff);

		private void Update()
		{
			if (!_isRotating)
				return;

			rotator.transform.Rotate(0, 0, Time.deltaTime * 100f);
			rotator.transform.localPosition = new Vector3(0f,0f, Mathf.Sin(Time.time * 4.3f) * 0.05f);
		}

		public void AdjustColor(int resourceAmount, int resourceMax)
		{
			// Green while the amount is below the max, red at or above it: 5 of 10 gives green, 10
			// of 10 gives red.
			rotator.mesh = resourceAmount < resourceMax ? greenMesh : redMesh;
			haloGlow.startColor = resourceAmount < resourceMax ? greenColor : redColor;
		}

		public void AdjustRotation(int decorationWares)
		{
			// At 1000 or more the icon stops spinning and snaps back to its start pose, and Update
			// then leaves it still.
			if (decorationWares >= 1000)
			{
				_isRotating = false;
				rotator.transform.rotation = startRotation;
				rotator.transform.localPosition = Vector3.zero;
			}
			else
			{
				_isRotating = true;
			}
		}

		private void PlayEffect()
		{
			var eff = Object.Instantiate(particles, transform, false);
			// The copy is moved to the icon's parent with its world pose kept, so the icon's
			// shrinking scale no longer acts on it.
			eff.transform.SetParent(transform.parent, true);
				
			Destroy(eff.gameObject, 1.5f);
		}

		public void OnClick(Vector2 pos)
		{
			TransferWares(pos);
		}

		private void TransferWares(Vector2 pos)
		{
			if (Models.town.IsStorageFull("money"))
			{
				Town.ShowStorageFull("money");
				return;
			}
			
			PlayEffect();
			
			App.promiseTimer.WaitWhile(timeData =>
			{
				// Elapsed time is normalised by the duration: with 0.3 s, the curve is sampled at
				// 0.5 after 0.15 s.
				transform.localScale = Vector3.one * disappearCurve.Evaluate(timeData.elapsedTime / disappearDuration);
				return timeData.elapsedTime < disappearDuration;
			}).Then(() =>
			{
				// Money is read before the transfer so the difference afterwards is the amount
				// gained.
				var old = Models.town.wares["money"];
				new TransferDecorationWares(decorationController.GetPosition()).Run(_ =>
				{
					Sound.TRANSFER_WARES.Play();
					TransferWaresAni.Animate("money", Models.town.wares["money"] - old, pos);
				});
			}).Done();
		}
	}
}
