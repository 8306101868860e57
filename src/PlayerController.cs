/*
 * Player cube that rolls one cell per accepted key press once the level is ready. Each roll checks
 * for a wall and for ground, invokes beforeMove so linked objects start together, tweens a 90
 * degree turn about the leading bottom edge, then invokes afterMove, which level objects use to
 * test whether the player reached them.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Rigidbody))]
public class PlayerController : MonoBehaviour
{
    public static PlayerController singleton;

    public LayerMask groundMask;
    public LayerMask wallMask;
    public Vector3 initialPosition;
    public float animationDuration = 0.2f;
    public event Action<Vector3> beforeMove;

    public UnityEvent afterMove;

    private Rigidbody rb;
    private bool isMoving;
    private bool isGrounded;

    public bool isLvlReady;
    public UnityEvent onReady;

    public Renderer cube;

    private void Awake()
    {
        if (singleton != null)
            Debug.LogWarning("There is already a player singleton");
        singleton = this;
    }

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        initialPosition = transform.position;
    }

    private void OnDestroy()
    {
        singleton = null;
    }

    public void Ready()
    {
        StartCoroutine(ReadyCoroutine());
    }

    private IEnumerator ReadyCoroutine()
    {
        yield return new WaitForSeconds(0.2f);

        isLvlReady = true;
        onReady.Invoke();
    }

    void Update()
    {
        if (!isLvlReady)
            return;

        // Rolls are only allowed while this downward ray of 1.1 finds ground.
        isGrounded = Physics.Raycast(transform.position, Vector3.down, out RaycastHit _, 1.1f, groundMask);

        // Checked in order A, W, S, D; the first accepted roll sets isMoving, so later keys that
        // frame are ignored, and held keys keep rolling.
        if (Input.GetKey(KeyCode.A))
            Roll(Vector3.left);
        if (Input.GetKey(KeyCode.W))
            Roll(Vector3.forward);
        if (Input.GetKey(KeyCode.S))
            Roll(Vector3.back);
        if (Input.GetKey(KeyCode.D))
            Roll(Vector3.right);
        if (transform.position.y < -10f || Input.GetKeyDown(KeyCode.R))
            ResetLevel();
        #region Audio
        if (Input.GetKey(KeyCode.Alpha1))
            AudioManager.VolumeDown();
        if (Input.GetKey(KeyCode.Alpha2))
            AudioManager.VolumeUp();
        #endregion
    }

    public void ResetLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    private Vector3 RotateAround(Vector3 point, Vector3 pivot, Vector3 axis,  float angle)
    {
        Vector3 p = point - pivot;
        p = Quaternion.AngleAxis(angle, axis) * p;
        return pivot + p;
    }

    private void Roll(Vector3 direction)
    {
        bool canMove = !Physics.Raycast(transform.position, direction, 1, wallMask);
        if (isMoving || !canMove || !isGrounded)
            return;

        // Invoked before the tween so listeners begin their moves in the same frame as the player.
        beforeMove?.Invoke(direction);

        isMoving = true;

        float _t = 0;
        // Pivot is the leading bottom edge; e.g. direction (1,0,0) gives axis (0,0,-1) and anchor
        // at +0.5 x, -0.5 y, and a 90 degree turn carries the center one unit right.
        Vector3 axis = Vector3.Cross(Vector3.up, direction);
        Vector3 anchor = transform.position + (direction / 2) + (Vector3.down / 2);
        Vector3 pos = transform.position;
        Quaternion rot = transform.rotation;

        transform.DOComplete();
        DOTween.To(() => _t, (float t) =>
        {
            float angle = 90f * t;
            // Each update restarts from the saved pose and applies the whole angle so far, so no
            // error builds up between frames.
            transform.SetPositionAndRotation(pos, rot);
            transform.RotateAround(anchor, axis, angle);
        }, 1, animationDuration).OnComplete(() =>
        {
            isMoving = false;
            afterMove.Invoke();
        });

        // Only z is passed, so moves along x replay the current note.
        AudioManager.PlayerMoved(direction.z);
    }
}
