/*
 * Drops the object from height 10 to its start height with a bouncing ease after a random 0 to
 * 0.25 s delay; on the player's object, the landing starts the ready sequence once.
 */
using DG.Tweening;
using UnityEngine;

public class BounceOnStart : MonoBehaviour
{
    private void Start()
    {
        float oldY = transform.position.y;
        transform.position = new Vector3(transform.position.x, 10, transform.position.z);
        transform.DOMoveY(oldY, 2f).SetEase(Ease.OutBounce).SetDelay(Random.value / 4).OnComplete(SetReady);
    }

    private void SetReady()
    {
        if (GetComponent<PlayerController>() == null)
            return;
        PlayerController player = PlayerController.singleton;
        if (!player.isLvlReady)
            player.Ready();
    }
}
