using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Rotates the object about its forward axis to follow the drag angle around its screen position.
/// </summary>
public class TestGizmo : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    private Quaternion originalRotation;
    private float startAngle;
    private float angle;
    private Vector2 pos;

    public void Start()
    {
        originalRotation = transform.rotation;
    }

    public void OnBeginDrag(PointerEventData ped)
    {
        InputIsDown(ped);
    }

    public void OnDrag(PointerEventData ped)
    {
        InputIsHeld(ped);
    }

    public void OnEndDrag(PointerEventData ped)
    {
        startAngle = 0;
    }

    public void InputIsDown(PointerEventData ped)
    {
        pos = transform.position;
        Vector2 dir = ped.position - pos;

        // Subtracts the angle kept from the last drag so the rotation continues without a jump;
        // OnEndDrag keeps it.
        startAngle = Mathf.Atan2(dir.y, dir.x) - angle * Mathf.Deg2Rad;
    }

    public void InputIsHeld(PointerEventData ped)
    {
        Vector2 dir = ped.position - pos;

        angle = (Mathf.Atan2(dir.y, dir.x) - startAngle) * Mathf.Rad2Deg;

        // angle is in degrees and already measured from startAngle.
        Quaternion spriteRot = Quaternion.AngleAxis(angle, transform.forward);
        spriteRot.y = 0;
        spriteRot.eulerAngles = new Vector3(0, 0, spriteRot.eulerAngles.z);
        transform.rotation = originalRotation * spriteRot;
    }
}
