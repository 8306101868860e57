/*
 * Loads the scene after the active one in build order.
 */
using DG.Tweening;
using System.Transactions;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class LevelManager
{
    public static void NextLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
