/*
 * When a player move ends on this cell, locks input and runs a chained animation on every part:
 * slide up with a gear turn, extend, hide the player's cube renderer, wait
 * decubeAnimationDuration, retract, slide down, then re-enable input. The "Decubed" preference is
 * reset to 0 at Start, set to 1 at the end, and read by the end screen.
 */
using DG.Tweening;
using UnityEngine;

public class Decuber : MonoBehaviour
{
    public float appearAnimationDuration;
    public float extendAnimationDuration;
    public float decubeAnimationDuration;

    public DecuberPart[] decubers;

    private LayerMask playerLayer;

    private void Start()
    {
        playerLayer = 1 << LayerMask.NameToLayer("Player");

        PlayerController.singleton.afterMove.AddListener(CheckForPlayer);
        PlayerPrefs.SetInt("Decubed", 0);
    }

    private void CheckForPlayer()
    {
        // Half extents of 0.4 cover only the cell this object stands on.
        if (!Physics.CheckBox(transform.position, Vector3.one * 0.4f, Quaternion.identity, playerLayer))
            return;

        PlayerController.singleton.enabled = false;

        foreach (DecuberPart decuber in decubers)
        {
            RotateGear(decuber, 90f, appearAnimationDuration);
            decuber.transform.DOLocalMoveY(0f, appearAnimationDuration).OnComplete(() =>
            {
                RotateGear(decuber, 90f, extendAnimationDuration);
                decuber.extension.DOLocalMoveX(0f, extendAnimationDuration).OnComplete(() =>
                {
                    PlayerController.singleton.cube.enabled = false;
                    RotateGear(decuber, -90f, extendAnimationDuration).SetDelay(decubeAnimationDuration);
                    decuber.extension.DOLocalMoveX(0.5f, extendAnimationDuration).SetDelay(decubeAnimationDuration).OnComplete(() =>
                    {
                        RotateGear(decuber, -90f, appearAnimationDuration);
                        decuber.transform.DOLocalMoveY(-2f, appearAnimationDuration).OnComplete(() =>
                        {
                            PlayerController.singleton.enabled = true;

                            PlayerPrefs.SetInt("Decubed", 1);
                            // Removes only this component; the part objects and their tweens
                            // remain.
                            Destroy(this);
                        });
                    });
                });
            });
        }
    }

    /// <summary>
    /// Adds a blendable rotation about local Z, so overlapping gear turns on the same part combine
    /// rather than override each other.
    /// </summary>
    private Tweener RotateGear(DecuberPart decuber, float angle, float duration)
    {
        return decuber.gear.DOBlendableLocalRotateBy(Vector3.forward * angle, duration);
    }
}
