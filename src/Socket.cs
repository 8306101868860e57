/*
 * After each player move, looks for a MovingObject in a small box half a unit above the socket;
 * the first one found is frozen, snapped into place and parented to the bottom part, loses its
 * Rigidbody, and the socket closes and turns green. It also fires onTrigger and the challenge
 * sound, then removes itself so this happens once.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;

public class Socket : MonoBehaviour
{
    public float animationDuration = 0.2f;
    public Transform top;
    public Transform bottom;
    public LayerMask objectMask;
    public UnityEvent onTrigger;

    void Start()
    {
        PlayerController.singleton.afterMove.AddListener(Detect);
    }

    private void Detect()
    {
        Collider collider = Array.Find(Physics.OverlapBox(transform.position + Vector3.up * 0.5f, Vector3.one * 0.3f, Quaternion.identity, objectMask), hit => hit.GetComponent<MovingObject>());
        if (collider != null)
        {
            MovingObject mo = collider.GetComponent<MovingObject>();
            Catch(mo);
        }
    }

    private void Catch(MovingObject mo)
    {
        onTrigger.Invoke();
        AudioManager.ChallengeDone();

        mo.Freeze();
        mo.transform.position = transform.position;
        mo.transform.SetParent(bottom);
        // Without the Rigidbody, physics no longer moves the object, and it follows the bottom
        // part as it rises.
        Destroy(mo.GetComponent<Rigidbody>());

        top.DOMoveY(top.transform.position.y - 0.5f, animationDuration);
        bottom.DOMoveY(bottom.transform.position.y + 0.5f, animationDuration);

        top.DORotate(top.eulerAngles + Vector3.up * 90, animationDuration);
        bottom.DORotate(bottom.eulerAngles + Vector3.up * 90, animationDuration);

        top.GetComponent<Renderer>().material.color = Color.green;
        bottom.GetComponent<Renderer>().material.color = Color.green;

        Destroy(this);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawCube(transform.position + Vector3.up * 0.5f, Vector3.one * 0.3f * 2);
    }
}
