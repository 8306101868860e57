/*
 * After each player move, checks its hitbox for the player; on a hit it disables input, parents
 * the player so it rides along, rises to maxHeight, plays the elevator sound and, when the screen
 * fade-out completes, invokes onEnd and loads the next scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class Elevator : MonoBehaviour
{
    public Vector3 hitboxOffset;
    public Vector3 hitboxSize;
    public LayerMask playerLayer;
    public float maxHeight;
    public float animationDuration;
    public UnityEvent onEnd;

    private PlayerController player;

    private void Start()
    {
        player = PlayerController.singleton;
        player.afterMove.AddListener(CheckForPlayer);
    }

    private void CheckForPlayer()
    {
        if (Physics.CheckBox(transform.position + hitboxOffset, hitboxSize / 2, Quaternion.identity, playerLayer))
        {
            player.enabled = false;
            player.transform.SetParent(transform);

            transform.DOMoveY(maxHeight, animationDuration);
            Fader.singleton.FadeOut().OnComplete(() =>
            {
                onEnd.Invoke();
                LevelManager.NextLevel();
            });

            AudioManager.ElevatorSound();
        }
    }

    /// <summary>
    /// Draws the box CheckForPlayer uses; DrawCube takes the full size while CheckBox takes half
    /// extents.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawCube(transform.position + hitboxOffset, hitboxSize);
    }
}
