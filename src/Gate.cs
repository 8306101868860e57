/*
 * Laser gate: Open hides the lasers at once and cancels any pending close, while Close waits until
 * no player is inside the hitbox before showing them again.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Gate : MonoBehaviour
{
    public GameObject lasers;
    public Vector3 hitboxOffset;
    public Vector3 hitboxSize;

    private LayerMask playerMask;

    private void Start()
    {
        playerMask = 1 << LayerMask.NameToLayer("Player");
    }

    public void Open()
    {
        // Cancels a close still waiting for the player to leave, so an Open right after a Close
        // keeps the lasers hidden.
        StopAllCoroutines();
        lasers.SetActive(false);
    }

    private bool IsBlockedByPlayer()
    {
        return Physics.CheckBox(transform.position + hitboxOffset, hitboxSize / 2, Quaternion.identity, playerMask);
    }

    private IEnumerator CloseCoroutine()
    {
        // Keeps the lasers from reappearing on top of the player.
        yield return new WaitWhile(IsBlockedByPlayer);
        lasers.SetActive(true);
    }

    public void Close()
    {
        StartCoroutine(CloseCoroutine());
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawCube(transform.position + hitboxOffset, hitboxSize);
    }
}
