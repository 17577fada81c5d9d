/*
 * Turns two-finger UI drags into pinch callbacks on an IPinchAndDragHandler. Pincho fills two
 * pointer slots from begin-drag events and forwards single-pointer drags unchanged. When a second
 * pointer begins, it ends the first drag and starts a pinch, and while pinching, moves of either
 * pointer are reported as pinches wrapped in PinchEventData. When one pointer ends, the pinch ends
 * and a drag resumes with the remaining pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public sealed class PinchEventData
{
    private readonly PointerEventData _p1;
    private readonly PointerEventData _p2;

    public PinchEventData(PointerEventData p1, PointerEventData p2)
    {
        _p1 = p1;
        _p2 = p2;
    }

    public PointerEventData First
    {
        get { return _p1; }
    }

    public PointerEventData Second
    {
        get { return _p2; }
    }

    public Vector2 AvgPosition()
    {
        return 0.5f * (_p1.position + _p2.position);
    }

    public float SqrDelta()
    {
        return (_p1.position - _p2.position).sqrMagnitude;
    }

    public float Delta()
    {
        return Vector2.Distance(_p1.position, _p2.position);
    }
}

public sealed class Pincho : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public MonoBehaviour PinchAndDragHandler;

    /// <summary>
    /// -1 marks an empty slot; slot 1 is filled first.
    /// </summary>
    private int pointerId1 = -1;
    private int pointerId2 = -1;
    private IPinchAndDragHandler _pinchAndDragHandler;
    private bool pinching;
    private PointerEventData p1;
    private PointerEventData p2;

    private void Awake()
    {
        // The assigned MonoBehaviour must implement IPinchAndDragHandler, otherwise Awake throws.
        _pinchAndDragHandler = PinchAndDragHandler as IPinchAndDragHandler;
        if (_pinchAndDragHandler == null)
        {
            throw new System.InvalidOperationException("pinchAndDragHandler is null");
        }
    }

    /// <summary>
    /// A third pointer finds both slots taken, and since pinching is set, it reaches the handler
    /// only through MaybeFireEndDrag.
    /// </summary>
    public void OnBeginDrag(PointerEventData data)
    {
        if (pointerId1 == -1)
        {
            p1 = data;
            pointerId1 = p1.pointerId;
        }
        else if (pointerId2 == -1)
        {
            p2 = data;
            pointerId2 = p2.pointerId;
            _pinchAndDragHandler.OnEndDrag(p1);
            _pinchAndDragHandler.OnBeginPinch(new PinchEventData(p1, p2));
            pinching = true;
        }
        if (!pinching)
        {
            _pinchAndDragHandler.OnBeginDrag(data);
        }

        MaybeFireEndDrag(data);
    }

    public void OnDrag(PointerEventData data)
    {
        if (data.pointerId == pointerId1)
        {
            p1 = data;
            if (pinching)
            {
                _pinchAndDragHandler.OnPinch(new PinchEventData(p1, p2));
            }
        }
        else if (data.pointerId == pointerId2)
        {
            p2 = data;
            if (pinching)
            {
                _pinchAndDragHandler.OnPinch(new PinchEventData(p1, p2));
            }
        }
        if (!pinching)
        {
            _pinchAndDragHandler.OnDrag(data);
        }

        MaybeFireEndDrag(data);
    }

    public void OnEndDrag(PointerEventData data)
    {
        if (data.pointerId == pointerId1)
        {
            p1 = data;
            // The second pointer moves into slot 1, so after any end the free slot is slot 2.
            pointerId1 = pointerId2;
            pointerId2 = -1;
            if (pinching)
            {
                FireEndPinch(p2);
                return;
            }
        }
        else if (data.pointerId == pointerId2)
        {
            p2 = data;
            pointerId2 = -1;
            if (pinching)
            {
                FireEndPinch(p1);
                return;
            }
        }
        if (!pinching)
        {
            _pinchAndDragHandler.OnEndDrag(data);
        }
    }

    /// <summary>
    /// A null pointerDrag on the event data is treated as a finished drag and OnEndDrag is run for
    /// it directly; while pinching, both tracked pointers are checked.
    /// </summary>
    private void MaybeFireEndDrag(PointerEventData data)
    {
        if (pinching)
        {
            if (p1.pointerDrag == null)
            {
                OnEndDrag(p1);
            }
            if (p2.pointerDrag == null)
            {
                OnEndDrag(p2);
            }
        }
        else
        {
            if (data.pointerDrag == null)
            {
                OnEndDrag(data);
            }
        }
    }

    /// <summary>
    /// Order matters to the handler: the pinch ends with both latest positions, then the remaining
    /// pointer begins a new drag, and only then is pinching cleared so later events are plain
    /// drags.
    /// </summary>
    private void FireEndPinch(PointerEventData otherData)
    {
        _pinchAndDragHandler.OnEndPinch(new PinchEventData(p1, p2));
        _pinchAndDragHandler.OnBeginDrag(otherData);
        pinching = false;
    }
}
