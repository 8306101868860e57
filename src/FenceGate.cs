/*
 * Moves a gate between its start height and bottomHeight, spinning up to two optional gears about
 * local X to match; Open lowers the gate and Close raises it back.
 */
using DG.Tweening;
using UnityEngine;

public class FenceGate : MonoBehaviour
{
    public Transform gate;
    public float bottomHeight;
    public float animationDuration;

    /// <summary>
    /// Taken from the gate's position at Start, so it is the height Close returns to.
    /// </summary>
    private float topHeight;

    public Transform gear1;
    public Transform gear2;

    private void Start()
    {
        topHeight = gate.position.y;
    }

    private void SetY(float y)
    {
        gate.position = new Vector3(gate.position.x, y, gate.position.z);
    }

    public void Open()
    {
        SetY(topHeight);

        // Finishes any running gate tween at its end value before the new move starts, so calls
        // don't stack.
        gate.DOComplete();
        gate.DOMoveY(bottomHeight, animationDuration);

        SpinGear(gear1, 0, +90);
        SpinGear(gear2, 0, -90);
    }

    public void Close()
    {
        SetY(bottomHeight);

        gate.DOComplete();
        gate.DOMoveY(topHeight, animationDuration);

        SpinGear(gear1, +90, 0);
        SpinGear(gear2, -90, 0);
    }

    private void SpinGear(Transform gear, float fromAngle, float toAngle)
    {
        if (gear == null)
            return;
        gear.localEulerAngles = new Vector3(fromAngle, gear.localEulerAngles.y, gear.localEulerAngles.z);

        gear.DOComplete();
        gear.DOLocalRotate(Vector3.right * toAngle, animationDuration);
    }
}
