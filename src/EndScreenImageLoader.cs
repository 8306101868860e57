/*
 * Shows the decubed sprite when the "Decubed" preference is 1, otherwise the cubed one, including
 * when it was never set.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndScreenImageLoader : MonoBehaviour
{
    public Sprite decubed;
    public Sprite cubed;

    private void Awake()
    {
        GetComponent<Image>().sprite = PlayerPrefs.GetInt("Decubed") == 1 ? decubed : cubed;
    }
}
