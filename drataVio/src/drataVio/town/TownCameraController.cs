/*
 * Lets the player pan the town camera by dragging and zoom it by scrolling or pinching, and passes
 * taps on to the town. Zoom changes the field of view between 3 and 12. The ground point under the
 * cursor or pinch centre is kept in place. Pan bounds are then derived from the new field of view
 * and the position is clamped to them. Every gesture is refused while the base class reports the
 * camera locked or animating. The public CameraState presets are not used here.
 */
using drataVio;
using drataVio.core;
using scene;
using scene.map;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using drataVio.models;
using System.Collections.Generic;
using scene.ui;

namespace drataVio.town
{
    public class TownCameraController : ATownCameraController, IPointerClickHandler, IScrollHandler, IPinchAndDragHandler
    {
        public static readonly CameraState STATE_DEFAULT = new CameraState(
            new Vector3(-0.38f, 0, -13.13f),
            Quaternion.Euler(0, 0, 0),
            8f, 1.8f, false);

        public static readonly CameraState STATE_INTRO_START = new CameraState(
            new Vector3(-0.23f, 0.2f, 0.05f),
            Quaternion.Euler(0, 0, 0),
            4f, 1.8f, true
        );

        public static readonly CameraState STATE_BATTLE_DEFENSE = new CameraState(
            new Vector3(4.88f, 1.97f, 4.24f),
            Quaternion.Euler(10.00f, -16.35f, 5.8f),
            7f, 1f, true);
        
        public static readonly CameraState STATE_BATTLE_START = new CameraState(
	        new Vector3(5.91f, -0.26f, 0.00f),
	        Quaternion.Euler(2.06f, -16.59f, 5.8f),
	        6f, 1f, true);

        public static readonly CameraState STATE_BATTLE_MIDDLE = new CameraState(
            new Vector3(5.91f, -0.26f, 0.00f),
            Quaternion.Euler(1.24f, -16.53f, 5.8f),
            5.4f, 1f, true);

        public static readonly CameraState STATE_BATTLE_END = new CameraState(
            new Vector3(5.91f, -0.26f, 0.00f),
            Quaternion.Euler(0.60f, -16.39f, 5.8f),
            4.8f, 1f, true);
        public static readonly CameraState STATE_BATTLE_SPECIAL_EVENT = new CameraState(
            new Vector3(6.4f, -0.26f, 0.00f),
            Quaternion.Euler(1.69f, -16.77f, 5.8f),
            6f, 1f, true);

        public const string IGNORE_DURING_VISIT_LAYER = "ignoreDuringVisit";
		public const string IGNORE_DURING_VISIT_AND_INTRO_LAYER = "ignoreDuringVisitAndIntro";
        
        /// <summary>
        /// Zero size, so at the widest field of view panning is pinned to this centre.
        /// </summary>
        private static readonly Bounds BOUNDS_MAX_FOV = new Bounds(new Vector3(-0.38f, 0, -13.13f), new Vector3(0, 0, 0));
        /// <summary>
        /// Extents of 3.5 by 2.6 let x run from -3.88 to 3.12 and y from -2.6 to 2.6 when fully
        /// zoomed in; z stays at -13.13.
        /// </summary>
        private static readonly Bounds BOUNDS_MIN_FOV = new Bounds(new Vector3(-0.38f, 0, -13.13f), new Vector3(7, 5.2f, 0));
        
        private const float MAX_FOV = 12f;
        
        private const float MIN_FOV = 3f;
        
        private Vector3 _startMovePosition;

        private Vector3 _startLocalCameraPosition;

        private Vector3 _minClamp;

        private Vector3 _maxClamp;

        private float _sqrDeltaStart;

        private float _fovStart;

        /// <summary>
        /// Horizontal plane through the origin, used to find which ground point lies under a screen
        /// position.
        /// </summary>
        static readonly Plane groundPlane = new Plane(Vector3.up, Vector3.zero);

        public TownController town;

        private void Start()
        {
            // The clamp bounds are first computed when the base raises OnCameraReady.
            OnCameraReady += UpdateScalesAndFactors;
        }

        private void UpdateScalesAndFactors(ACameraController cameraController)
        {
            SetFovFactor();
        }

        public void OnBeginDrag(PointerEventData e)
        {
            if (IsLocked() || IsAnimating())
            {
                // Clearing pointerDrag cancels the gesture, so no OnDrag or OnEndDrag follows for
                // it.
                e.pointerDrag = null;
                return;
            }

            var localWorldPosition = GetLocalWorldPosition(e);
            if (localWorldPosition == null)
            {
                e.pointerDrag = null;
                return;
            }

            // The hit point is kept in camera space so OnDrag can compare later hits against it.
            _startMovePosition = camera.transform.InverseTransformPoint((Vector3) localWorldPosition);
            _startLocalCameraPosition = camera.transform.localPosition;
        }

        public void OnDrag(PointerEventData e)
        {
            var localWorldPosition = GetLocalWorldPosition(e);
            if (localWorldPosition == null)
            {
                e.pointerDrag = null;
                return;
            }

            var movePosition = camera.transform.InverseTransformPoint((Vector3) localWorldPosition);
            // The camera moves opposite to the pointer's hit point: a hit 0.5 further right puts
            // the camera 0.5 left of where the drag began, before clamping.
            ClampPosition(_startLocalCameraPosition + (_startMovePosition - movePosition));
        }

        public void OnEndDrag(PointerEventData e)
        {
        }

        private void FocusZoomCenter(Vector3 zoomCenter)
        {
            // The camera is shifted so the zoom point's ground spot sits at the screen centre. The
            // field of view then changes around that spot. UnfocusZoomCenter undoes the shift,
            // measured at the new field of view, so the spot returns under the pointer.
            var defaultRaycastPoint = groundPlane.GetIntersection(camera.ScreenPointToRay(Screen.safeArea.center));
            var zoomCenterRaycastPoint = groundPlane.GetIntersection(camera.ScreenPointToRay(zoomCenter));
            camera.transform.position += zoomCenterRaycastPoint - defaultRaycastPoint;
        }

        private void UnfocusZoomCenter(Vector3 zoomCenter)
        {
            var zoomCenterRaycastPoint = groundPlane.GetIntersection(camera.ScreenPointToRay(zoomCenter));
            var defaultRaycastPoint = groundPlane.GetIntersection(camera.ScreenPointToRay(Screen.safeArea.center));
            camera.transform.position += defaultRaycastPoint - zoomCenterRaycastPoint;
        }

        public void OnScroll(PointerEventData e)
        {
            if (IsLocked() || IsAnimating())
                return;

            FocusZoomCenter(e.position);
            var prevFov = camera.fieldOfView;
            // Each scroll unit changes the field of view by one degree, and positive y zooms in.
            // From 8, a delta of 2 gives 6, and a delta of -10 stops at 12.
            camera.fieldOfView = Mathf.Clamp(camera.fieldOfView - e.scrollDelta.y, MIN_FOV, MAX_FOV);
            UnfocusZoomCenter(e.position);

            // At a limit the field of view does not change, so bounds and position are left as
            // they are.
            if (prevFov != camera.fieldOfView)
            {
                SetFovFactor();
                ClampPosition(camera.transform.localPosition);
            }
        }

        public void OnBeginPinch(PinchEventData e)
        {
            if (IsLocked() || IsAnimating())
            {
                e.First.pointerDrag = null;
                e.Second.pointerDrag = null;
                return;
            }

            // The starting value is floored at 10000, so a pinch that begins with the touches
            // close together does not make OnPinch's ratio jump.
            _sqrDeltaStart = Mathf.Max(e.SqrDelta(), 10000);
            _fovStart = camera.fieldOfView;
        }

        public void OnPinch(PinchEventData e)
        {
            var avgPos = e.AvgPosition();
            FocusZoomCenter(avgPos);
            var prevFov = camera.fieldOfView;
            // Field of view scales with the inverse of the distance ratio. From 40000 to 160000
            // the ratio is sqrt(0.25), or 0.5, so 8 becomes 4 as the touches spread apart.
            camera.fieldOfView = Mathf.Clamp(_fovStart * Mathf.Sqrt(_sqrDeltaStart / e.SqrDelta()), MIN_FOV, MAX_FOV);
            UnfocusZoomCenter(avgPos);

            if (prevFov != camera.fieldOfView)
            {
                SetFovFactor();
                ClampPosition(camera.transform.localPosition);
            }
        }

        public void OnEndPinch(PinchEventData e)
        {
        }

        private Vector3? GetLocalWorldPosition(PointerEventData e)
        {
            // If the current raycast already hit this object, that point is used without a new
            // raycast.
            if (e.pointerCurrentRaycast.gameObject == gameObject)
                return e.pointerCurrentRaycast.worldPosition;

            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(e, results);
            // Casting to Vector3? makes FirstOrDefault give null when nothing hit this object, and
            // the callers then cancel the drag.
            return (from res in results where res.gameObject == gameObject select res.worldPosition).Cast<Vector3?>().FirstOrDefault();
        }

        private void ClampPosition(Vector3 pos)
        {
            camera.transform.localPosition = new Vector3(
                Mathf.Clamp(pos.x, _minClamp.x, _maxClamp.x),
                Mathf.Clamp(pos.y, _minClamp.y, _maxClamp.y),
                Mathf.Clamp(pos.z, _minClamp.z, _maxClamp.z));
        }

        private void SetFovFactor()
        {
            // Out-of-range values are only logged, and Vector3.Lerp clamps the factor to 0..1
            // anyway.
            if (camera.fieldOfView < MIN_FOV || camera.fieldOfView > MAX_FOV)
                Debug.LogWarning("fieldOfView = " + camera.fieldOfView + " [" + MIN_FOV + ", " + MAX_FOV + "]");

            // The factor is 0 at MIN_FOV and 1 at MAX_FOV. At 7.5 it is 0.5, so the x range
            // becomes -2.13 to 1.37: the further zoomed in, the wider the pan range.
            var factor = (camera.fieldOfView - MIN_FOV) / (MAX_FOV - MIN_FOV);
            _minClamp = Vector3.Lerp(BOUNDS_MIN_FOV.min, BOUNDS_MAX_FOV.min, factor);
            _maxClamp = Vector3.Lerp(BOUNDS_MIN_FOV.max, BOUNDS_MAX_FOV.max, factor);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsLocked() || IsAnimating())
                return;

            // A release that ends a drag does not count as a tap.
            if (eventData.dragging)
                return;
            
            // The town gets the press position and the object hit at press time, not at release.
            this.town.ProcessTouch(eventData.pressPosition, eventData.pointerPressRaycast.gameObject);
        }
    }
}
