/*
 * Callback contract for objects that handle pointer drags and two-finger pinches, each as begin,
 * update and end calls.
 */
using UnityEngine.EventSystems;

public interface IPinchAndDragHandler
{
    void OnBeginDrag(PointerEventData data);
    void OnDrag(PointerEventData data);
    void OnEndDrag(PointerEventData data);
    void OnBeginPinch(PinchEventData data);
    void OnPinch(PinchEventData data);
    void OnEndPinch(PinchEventData data);
}
