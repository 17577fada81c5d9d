/*
 * Feedback components built from a server event of type T; the non-generic base lets them be
 * stored together.
 */
using UnityEngine;
using drataVio.core.serverEvent;

public abstract class AbstractFeedback : MonoBehaviour {}

public abstract class AbstractFeedback<T> : AbstractFeedback where T :IServerEvent {
    public abstract AbstractFeedback InitFromEvent(T e);
}
