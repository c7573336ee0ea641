/*
 * Handles input messages on the intro screen: OnMenu loads build index 1 and OnExit quits the
 * application.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class IntroControl : MonoBehaviour
{
    void OnMenu()
    {
        Debug.Log("Switch to Menu");
        SceneManager.LoadScene(1);
    }

    void OnExit()
    {
        Debug.Log("Exit");
        Application.Quit();
    }
}
