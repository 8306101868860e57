/*
 * Holds the gear and extension transforms that Decuber animates for one part.
 */
using UnityEngine;

public class DecuberPart : MonoBehaviour
{
    public Transform gear;
    public Transform extension;
}
