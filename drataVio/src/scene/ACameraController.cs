/*
 * Moves a Unity camera between CameraState snapshots, either at once through SetState or by a
 * frame-driven pan through PanTo run on App.promiseTimer. _animationPromise is non-null only while
 * a pan runs, which is what IsAnimating reports. Both paths finish the same way: they store the
 * new current state, move the sound listener to the camera's world position, and raise
 * OnCameraReady. IsLocked, GetState and pans read _currentState, so one SetState or finished pan
 * must come first.
 */
using drataVio;
using drataVio.core;
using scene.audio;
using scene.ui;
using RSG;
using System;
using UnityEngine;

namespace scene {
	public abstract class ACameraController : MonoBehaviour {
		
		public delegate void OnCameraReadyDelegate(ACameraController cameraController);

		private OnCameraReadyDelegate _onCameraReady;

		/// <summary>
		/// A handler added while no pan runs is called at once, so late subscribers still learn the
		/// camera is ready; one added during a pan waits for the pan to end.
		/// </summary>
		public event OnCameraReadyDelegate OnCameraReady {
			add {
				_onCameraReady += value;
				if (_animationPromise == null) value(this);
			}
			remove => _onCameraReady -= value;
		}

		public new Camera camera;
		public ScreenFader screenFader;
		CameraState _currentState;
		IPromise _animationPromise;

		public bool IsAnimating() {
			return _animationPromise != null;
		}

		public bool IsLocked() {
			return _currentState.locked;
		}

		public IPromise FadeOut() {
			return screenFader.FadeOut();
		}

		public IPromise FadeIn() {
			return screenFader.FadeIn();
		}

		public IPromise PanTo(CameraState target) {
			// Stored before Then runs, so IsAnimating is true for the whole pan.
			_animationPromise = App.promiseTimer.WaitUntil(DoPanTo(target));
			return _animationPromise.Then(() => {
				_currentState = target;
				MoveSoundController();
				// Cleared before handlers run, so a handler sees IsAnimating false and a
				// subscription it adds fires at once.
				_animationPromise = null;
				_onCameraReady?.Invoke(this);
			});
		}

		/// <summary>
		/// The pan starts from the camera's live pose, not the stored state, and uses the stored
		/// state's speed. Progress grows by speed times deltaTime: speed 2 at 60 fps adds about
		/// 0.033 per frame, ending after about 30 frames. The Lerp calls clamp their factor to 1,
		/// so the last frame lands exactly on the target.
		/// </summary>
		private Func<TimeData, bool> DoPanTo(CameraState target) {
			CameraState origin = new CameraState(camera, _currentState);
			float progress = 0;
			return time => {
				progress += origin.animationSpeed * time.deltaTime;
				camera.transform.localRotation = Quaternion.Lerp(origin.rotation, target.rotation, progress);
				camera.transform.localPosition = Vector3.Lerp(origin.position, target.position, progress);
				camera.fieldOfView = Mathf.Lerp(origin.fieldOfView, target.fieldOfView, progress);
				return progress >= 1;
			};
		}

		/// <summary>
		/// Stops a running pan first so it no longer drives the camera after the snap.
		/// </summary>
		public virtual void SetState(CameraState state) {
			if (_animationPromise != null) {
				App.promiseTimer.Cancel(_animationPromise);
				_animationPromise = null;
			}

			camera.transform.localPosition = state.position;
			camera.transform.localRotation = state.rotation;
			camera.fieldOfView = state.fieldOfView;

			_currentState = state;
			MoveSoundController();
			_onCameraReady?.Invoke(this);
		}

		private void MoveSoundController() {
			SoundController.Move(camera.transform.position);
		}

		/// <summary>
		/// Returns a fresh state holding the live pose plus the current speed and lock flag.
		/// </summary>
		public CameraState GetState() {
			return new CameraState(camera, _currentState);
		}

		public void IgnoreLayers(params string[] layersToIgnore) {
			// Clears the named layers' bits: mask 1111 minus layers 0100 gives 1011.
			camera.cullingMask &= ~(LayerMask.GetMask(layersToIgnore));
		}

		public void UnignoreLayers(params string[] layersToShow) {
			// Sets the named layers' bits again, leaving the rest unchanged.
			camera.cullingMask |= LayerMask.GetMask(layersToShow);
		}
	}

	[Serializable]
	public sealed class CameraState {
		[SerializeField]
		Vector3 _position;

		[SerializeField]
		Quaternion _rotation;

		[SerializeField]
		float _fieldOfView;

		[SerializeField]
		float _animationSpeed;

		[SerializeField]
		bool _locked;

		/// <summary>
		/// Pose comes from the camera; speed and lock come from the given state.
		/// </summary>
		public CameraState(Camera camera, CameraState cameraState) {
			_position = camera.transform.localPosition;
			_rotation = camera.transform.localRotation;
			_fieldOfView = camera.fieldOfView;
			_animationSpeed = cameraState._animationSpeed;
			_locked = cameraState._locked;
		}

		/// <summary>
		/// States built here are locked unless told otherwise.
		/// </summary>
		public CameraState(Vector3 position, Quaternion rotation, float fieldOfView, float animationSpeed, bool locked = true) {
			_position = position;
			_rotation = rotation;
			_fieldOfView = fieldOfView;
			_animationSpeed = animationSpeed;
			_locked = locked;
		}

		public Vector3 position => _position;

		public Quaternion rotation => _rotation;

		public float fieldOfView => _fieldOfView;

		public float animationSpeed => _animationSpeed;

		public bool locked => _locked;

		/// <summary>
		/// Speed and lock flag are left out of the text.
		/// </summary>
		public override string ToString() {
			return _position +" / "+ _rotation +" / "+ _fieldOfView;
		}
	}
}
