/*
 * Drives the map camera from pointer input. A drag pans, the scroll wheel and a two-finger pinch
 * zoom by changing the field of view, and a tap passes the pressed object to MapController. After
 * a drag, or a scroll or pinch that changes the FOV, the camera's local position is clamped to a
 * rectangle that SetFovFactor interpolates from the FOV; SetFovFactor first runs when the base
 * controller raises OnCameraReady. Gesture starts, scrolls and clicks are ignored while the
 * controller is locked or animating, and a refused gesture is cancelled by clearing pointerDrag.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

using scene;

using drataVio.core;

namespace drataVio.map {
	public class MapCameraController : ACameraController, IScrollHandler, IPointerClickHandler, IPinchAndDragHandler {
		public readonly static CameraState STATE_INTRO_1 = new CameraState(new Vector3(-3.85f, 1.28f, 0f), Quaternion.Euler(0f, 0f, 0f), 8.5f, 1.3f, true);
		public readonly static CameraState STATE_INTRO_2 = new CameraState(new Vector3(-3.52f, 0.62f, 0f), Quaternion.Euler(0f, 0f, 0f), 14f, 1.3f, true);
		public readonly static CameraState STATE_INTRO_3 = new CameraState(new Vector3(-0.42f, 0.58f, 0f), Quaternion.Euler(0f, 0f, 0f), 33.5f, 1.9f, true);
		public readonly static CameraState STATE_DEFAULT = new CameraState(new Vector3(-0.42f, 0.58f, 0f), Quaternion.Euler(0f, 0f, 0f), 33.5f, 1.9f, false);
		public readonly static CameraState STATE_GROUPWAR = new CameraState(new Vector3(3.52f, 1.58f, 0f), Quaternion.Euler(0f, 0f, 0f), 8.5f, 2.1f, false);

		private const float MAX_FOV = 38f;
		private const float MIN_FOV = 8.5f;
		/// <summary>
		/// Pan rectangles. At MAX_FOV, x spans -1.3..0.5 and y spans -0.4..0.8; at MIN_FOV, x spans
		/// -4.4..3.6 and y spans -2.4..2.8, so zooming in allows wider panning. Both have zero
		/// depth, so clamping pins local z to 0.
		/// </summary>
		private static readonly Bounds BOUNDS_MAX_FOV = new Bounds(
			new Vector3(-0.4f, 0.2f, 0f),
			new Vector3(1.8f, 1.2f, 0f)
		);
		private static readonly Bounds BOUNDS_MIN_FOV = new Bounds(
			new Vector3(-0.4f, 0.2f, 0f),
			new Vector3(8f, 5.2f, 0f)
		); 
		private static readonly Plane groundPlane = new Plane(
			Vector3.up,
			Vector3.zero
		);

		public MapController map;

		private Vector3 _startMovePosition;
		private Vector3 _startLocalCameraPosition;
		private Vector3 _minClamp;
		private Vector3 _maxClamp;
		private float _sqrDeltaStart;
		private float _fovStart;

		private void Start() {
			OnCameraReady += UpdateScalesAndFactors;
		}

		private void UpdateScalesAndFactors(ACameraController cameraController) {
			SetFovFactor();
		}

		public void OnBeginDrag(PointerEventData e) {
			if (IsLocked() || IsAnimating()) {
				e.pointerDrag = null;
				return;
			}

			Vector3? worldPos = GetLocalWorldPosition(e);
			if (!worldPos.HasValue) {
				e.pointerDrag = null;
				return;
			}

			// Store the grabbed point in camera space; OnDrag moves the camera by how far that
			// point has shifted, which keeps the map under the finger.
			_startMovePosition = camera.transform.InverseTransformPoint(worldPos.Value);
			_startLocalCameraPosition = camera.transform.localPosition;
		}

		public void OnDrag(PointerEventData e) {
			Vector3? worldPos = GetLocalWorldPosition(e);
			if (!worldPos.HasValue) {
				e.pointerDrag = null;
				return;
			}
		
			Vector3 localPos = camera.transform.InverseTransformPoint(worldPos.Value);
			Vector3 cameraPosition = _startLocalCameraPosition + (_startMovePosition - localPos);
			ClampPosition(cameraPosition);
		}

		public void OnEndDrag(PointerEventData e) {
		}

		/// <summary>
		/// Moves the camera by the ground-plane distance from the hit under the screen centre to
		/// the hit under zoomCenter. UnfocusZoomCenter, called after the FOV change, applies the
		/// reverse offset measured with the new FOV, so the ground point under the pointer ends up
		/// back under it.
		/// </summary>
		private void FocusZoomCenter(Vector3 zoomCenter) {
			Vector3 beforeZooming = groundPlane.GetIntersection(camera.ScreenPointToRay(Screen.safeArea.center));
			Vector3 afterZooming = groundPlane.GetIntersection(camera.ScreenPointToRay(zoomCenter));
			Vector3 offset = afterZooming - beforeZooming;
			camera.transform.position += offset;
		}

		private void UnfocusZoomCenter(Vector3 zoomCenter) {
			Vector3 beforeZooming = groundPlane.GetIntersection(camera.ScreenPointToRay(zoomCenter));
			Vector3 afterZooming = groundPlane.GetIntersection(camera.ScreenPointToRay(Screen.safeArea.center));
			Vector3 offset = afterZooming - beforeZooming;
			camera.transform.position += offset;
		}

		public void OnScroll(PointerEventData e) {
			if (IsLocked() || IsAnimating()) {
				return;
			}

			FocusZoomCenter(e.position);
			float oldFov = camera.fieldOfView;
			camera.fieldOfView = Mathf.Clamp(camera.fieldOfView - e.scrollDelta.y, MIN_FOV, MAX_FOV);
			UnfocusZoomCenter(e.position);

			// When clamping leaves the FOV unchanged, the two shifts cancel out, so the pan
			// rectangle only needs updating on a real change.
			if (oldFov != camera.fieldOfView) {
				SetFovFactor();
				ClampPosition(camera.transform.localPosition);
			}
		}

		public void OnBeginPinch(PinchEventData e) {
			if (IsLocked() || IsAnimating()) {
				e.First.pointerDrag = null;
				e.Second.pointerDrag = null;
				return;
			}

			// Flooring the start value at 10000 stops a tiny initial finger spread from making the
			// ratio in OnPinch explode.
			_sqrDeltaStart = Mathf.Max(e.SqrDelta(), 10000);
			_fovStart = camera.fieldOfView;
		}

		public void OnPinch(PinchEventData e) {
			Vector2 avgPosition = e.AvgPosition();

			FocusZoomCenter(avgPosition);
			float oldFov = camera.fieldOfView;
			// The FOV scales by the inverse of the spread ratio. If SqrDelta goes from 40000 to
			// 160000, sqrt(0.25) halves it, for example from 30 to 15, and the result is then
			// clamped to 8.5..38.
			camera.fieldOfView = Mathf.Clamp(_fovStart * Mathf.Sqrt(_sqrDeltaStart / e.SqrDelta()), MIN_FOV, MAX_FOV);
			UnfocusZoomCenter(avgPosition);

			if (oldFov != camera.fieldOfView) {
				SetFovFactor();
				ClampPosition(camera.transform.localPosition);
			}
		}

		public void OnEndPinch(PinchEventData e) {
		}

		private Vector3? GetLocalWorldPosition(PointerEventData e) {
			RaycastResult first = e.pointerCurrentRaycast;
			// Takes the current hit when it is this object; otherwise searches every raycast hit.
			// Returns null when the map isn't under the pointer, and callers then cancel the drag.
			if (first.gameObject == gameObject) {
				return e.pointerCurrentRaycast.worldPosition;
			}

			List<RaycastResult> results = new List<RaycastResult>();

			EventSystem.current.RaycastAll(e, results);
			foreach (RaycastResult result in results) {
				if (result.gameObject == gameObject) {
					return result.worldPosition;
				}
			}

			return null;
		}

		private void ClampPosition(Vector3 pos) {
			camera.transform.localPosition = new Vector3(
				Mathf.Clamp(pos.x, _minClamp.x, _maxClamp.x),
				Mathf.Clamp(pos.y, _minClamp.y, _maxClamp.y),
				Mathf.Clamp(pos.z, _minClamp.z, _maxClamp.z)
			);
		}

		private void SetFovFactor() {
			if (camera.fieldOfView < MIN_FOV || camera.fieldOfView > MAX_FOV) {
				Debug.LogWarning("fieldOfView = " + camera.fieldOfView + " [" + MIN_FOV + ", " + MAX_FOV + "]");
			}

			// factor is 0 at MIN_FOV and 1 at MAX_FOV. For example, an FOV of 23.25 gives 0.5, so
			// _minClamp.x = lerp(-4.4, -1.3, 0.5) = -2.85.
			float factor = (camera.fieldOfView - MIN_FOV) / (MAX_FOV - MIN_FOV);
			_minClamp = Vector3.Lerp(BOUNDS_MIN_FOV.min, BOUNDS_MAX_FOV.min, factor);
			_maxClamp = Vector3.Lerp(BOUNDS_MIN_FOV.max, BOUNDS_MAX_FOV.max, factor);
		}

		public void OnPointerClick(PointerEventData eventData) {
			// A click that ends a drag is skipped, and the object hit at press time, not at
			// release, is passed on.
			if (IsLocked() || IsAnimating() || eventData.dragging) {
				return;
			}
			map.ProcessTouch(eventData.pointerPressRaycast.gameObject);
		}
	}
}
