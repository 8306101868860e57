/*
 * After each player move, tests a box matching this object's world scale for the player; the first
 * hit plays the level-end sound and removes the component so it fires once.
 */
using UnityEngine;

public class TriggerBox : MonoBehaviour
{
    private LayerMask playerLayer;

    private void Start()
    {
        PlayerController.singleton.afterMove.AddListener(Check);
        playerLayer = 1 << LayerMask.NameToLayer("Player");
    }

    private void Check()
    {
        if (Physics.CheckBox(transform.position, transform.lossyScale / 2, Quaternion.identity, playerLayer))
        {
            AudioManager.LevelEnded();
            Destroy(this);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawCube(transform.position, transform.lossyScale);
    }
}
