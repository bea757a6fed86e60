// Stand-in for EasyTouch: reads the engine's touches (and the mouse as one finger) each frame and raises the static swipe and pinch events.
// The first subscription creates the hidden EasyTouch object that does the reading, as the scene's EasyTouch prefab would.
using System;
using UnityEngine;

/// <summary>
/// The stub's Gesture carries only these four fields; EasyTouch's own Gesture also has the finger
/// index, timing, swipe length and more.
/// </summary>
public class Gesture
{
    public Vector2 position;
    public Vector2 deltaPosition;
    public EasyTouch.SwipeDirection swipe;
    public float deltaPinch;
}

public class EasyTouch : MonoBehaviour
{
    public enum SwipeDirection { None, Left, Right, Up, Down, UpLeft, UpRight, DownLeft, DownRight, Other }

    public delegate void SwipeHandler(Gesture gesture);
    public delegate void PinchInHandler(Gesture gesture);
    public delegate void PinchOutHandler(Gesture gesture);

    static SwipeHandler s_Swipe;
    static PinchInHandler s_PinchIn;
    static PinchOutHandler s_PinchOut;
    static EasyTouch s_Instance;

    public static event SwipeHandler On_Swipe { add { Ensure(); s_Swipe += value; } remove { s_Swipe -= value; } }
    public static event PinchInHandler On_PinchIn { add { Ensure(); s_PinchIn += value; } remove { s_PinchIn -= value; } }
    public static event PinchOutHandler On_PinchOut { add { Ensure(); s_PinchOut += value; } remove { s_PinchOut -= value; } }

    /// <summary>Moves shorter than this many pixels in a frame are not swipes.</summary>
    public float swipeTolerance = 1f;

    private Vector2 m_LastPosition;
    private bool m_Down;
    private float m_LastPinch = -1f;

    static EasyTouch() { EngineLoop.Resetting += () => { s_Swipe = null; s_PinchIn = null; s_PinchOut = null; s_Instance = null; }; }

    static void Ensure()
    {
        if (s_Instance != null) return;
        var go = new GameObject("EasyTouch");
        DontDestroyOnLoad(go);
        s_Instance = go.AddComponent<EasyTouch>();
    }

    private void Update()
    {
        if (Input.touchCount >= 2)
        {
            m_Down = false;
            Touch a = Input.GetTouch(0), b = Input.GetTouch(1);
            float distance = Vector2.Distance(a.position, b.position);
            if (m_LastPinch >= 0f && distance != m_LastPinch)
            {
                var g = new Gesture { position = (a.position + b.position) * 0.5f, deltaPinch = Mathf.Abs(distance - m_LastPinch) };
                if (distance < m_LastPinch) { if (s_PinchIn != null) s_PinchIn(g); }
                else if (s_PinchOut != null) s_PinchOut(g);
            }
            m_LastPinch = distance;
            return;
        }
        m_LastPinch = -1f;
        bool down = Input.touchCount == 1 || Input.GetMouseButton(0);
        Vector2 position = Input.touchCount == 1 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
        if (down && m_Down)
        {
            Vector2 delta = position - m_LastPosition;
            if (delta.magnitude >= swipeTolerance && s_Swipe != null)
                s_Swipe(new Gesture { position = position, deltaPosition = delta, swipe = Direction(delta) });
        }
        m_Down = down;
        m_LastPosition = position;
    }

    /// <summary>The nearest of the eight directions.</summary>
    private static SwipeDirection Direction(Vector2 v)
    {
        float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
        int sector = Mathf.RoundToInt(angle / 45f);
        switch (sector)
        {
            case 0: return SwipeDirection.Right;
            case 1: return SwipeDirection.UpRight;
            case 2: return SwipeDirection.Up;
            case 3: return SwipeDirection.UpLeft;
            case 4: case -4: return SwipeDirection.Left;
            case -3: return SwipeDirection.DownLeft;
            case -2: return SwipeDirection.Down;
            case -1: return SwipeDirection.DownRight;
        }
        return SwipeDirection.Other;
    }
}
