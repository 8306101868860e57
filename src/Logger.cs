/*
 * Static Print takes a message; its body performs no action.
 */
using UnityEngine;

public class Logger : MonoBehaviour
{
    public static void Print(string message)
    {
    }
}
