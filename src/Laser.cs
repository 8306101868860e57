/*
 * Casts a ray forward each frame, draws the beam to the first hit on hitMask, and raises onConnect
 * or onDisconnect when hitting an object tagged LaserReceiver starts or stops.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(LineRenderer))]
public class Laser : MonoBehaviour
{
    public LayerMask hitMask;
    public UnityEvent onConnect;
    public UnityEvent onDisconnect;

    private bool connected;
    private bool triggering = true;

    private LineRenderer lr;

    void Start()
    {
        lr = GetComponent<LineRenderer>();

        // The state at level start becomes the baseline, so a beam already on a receiver raises no
        // onConnect.
        PlayerController.singleton.onReady.AddListener(() => { connected = CheckConnection(); });
    }

    void Update()
    {
        if (!PlayerController.singleton.isLvlReady)
            return;

        bool newConnected = CheckConnection();
        // After StopTriggering the beam keeps updating but no more events fire.
        if (!triggering)
            return;
        if (connected && !newConnected)
        {
            connected = false;
            onDisconnect.Invoke();
        }
        else if (!connected & newConnected)
        {
            connected = true;
            onConnect.Invoke();
        }
    }

    private bool CheckConnection()
    {
        bool hitReceiver = Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, Mathf.Infinity, hitMask);
        if (hitReceiver)
        {
            // Line point 1 is in local space, so the world hit point is converted; on a miss the
            // line keeps its last end point.
            lr.SetPosition(1, transform.worldToLocalMatrix.MultiplyPoint(hit.point));
            return hit.collider.gameObject.CompareTag("LaserReceiver");
        }
        else
            return false;
    }

    public void StopTriggering()
    {
        triggering = false;
    }
}
