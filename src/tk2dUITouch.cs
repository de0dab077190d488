/*
 * Immutable copy of touch data, built either field by field or from a Unity Touch. Properties have
 * private setters, so values are fixed at construction. MOUSE_POINTER_FINGER_ID is a fixed
 * fingerId value kept alongside the touch fields.
 */
using UnityEngine;

public struct tk2dUITouch {
    public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime) {
        phase = _phase;
        fingerId = _fingerId;
        position = _position;
        deltaPosition = _deltaPosition;
        deltaTime = _deltaTime;
    }
    public tk2dUITouch(Touch touch) {
        phase = touch.phase;
        fingerId = touch.fingerId;
        position = touch.position;
        deltaPosition = touch.deltaPosition;
        deltaTime = touch.deltaTime;
    }

    public TouchPhase phase { get; private set; }
    public int fingerId { get; private set; }
    public Vector2 position { get; private set; }
    public Vector2 deltaPosition { get; private set; }
    public float deltaTime { get; private set; }

    public const int MOUSE_POINTER_FINGER_ID = 9999;

    /// <summary>
    /// Comma-separated in the order phase, fingerId, position, deltaPosition, deltaTime.
    /// </summary>
    public override string ToString()
    {
        return phase.ToString( ) +","+fingerId+","+position+","+deltaPosition+","+deltaTime;
    }
}
