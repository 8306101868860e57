/*
 * Moves in step with the player: before each roll the player's direction is mapped through a
 * matrix built from the six public coefficients, and each changed axis is tweened over the
 * player's animation time. Freeze stops this, and falling below y -10 restarts the level.
 */
using DG.Tweening;
using UnityEngine;

public class MovingObject : MonoBehaviour
{
    private PlayerController player;

    public float XX;
    public float XY;
    public float XZ;
    public float ZX;
    public float ZY;
    public float ZZ;
    public Color freezeColor;

    private Rigidbody rb;

    public bool frozen;

    /// <summary>
    /// MultiplyVector uses the upper 3x3, so the move is (XX·dx + ZX·dz, XY·dx + ZY·dz, XZ·dx +
    /// ZZ·dz); e.g. XX = ZZ = -1 turns a player step (1,0,0) into (-1,0,0).
    /// </summary>
    Matrix4x4 Matrix => new Matrix4x4()
    { // XX + XZ = 0 ||| YX=YY=YZ=0 ||| ZX=- XZ, ZY=0, ZZ=XX
        m00 = XX,
        m02 = ZX,
        m10 = XY,
        m12 = ZY,
        m20 = XZ,
        m22 = ZZ
    };

    void Start()
    {
        player = PlayerController.singleton;
        rb = this.GetComponent<Rigidbody>();
        player.beforeMove += Move;
    }

    private void Move(Vector3 direction)
    {
        if (frozen)
            return;

        var newDirection = Matrix.MultiplyVector(direction);
        var newPosition = transform.position + newDirection;

        if (newDirection.x != 0)
            transform.DOMoveX(newPosition.x, player.animationDuration);
        if (newDirection.y != 0)
            transform.DOMoveY(newPosition.y, player.animationDuration);
        if (newDirection.z != 0)
            transform.DOMoveZ(newPosition.z, player.animationDuration);
    }

    private void Update()
    {
        if (rb)
        {
            // sqrMagnitude over 100 means speed above 10, which is then limited to 10.
            if (rb.linearVelocity.sqrMagnitude > 100.0f)
            {
                rb.linearVelocity = rb.linearVelocity.normalized * 10f;
            }
        }

        if (transform.position.y < -10f)
            player.ResetLevel();
    }

    public void Freeze()
    {
        GetComponent<Renderer>().material.color = freezeColor;
        frozen = true;
    }
}
