/*
 * Wraps scene navigation and keeps the screen awake. StartGame loads the game scene through
 * LoadingScreen, while the other methods load directly, with ResetApp loading build index 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneManager : MonoBehaviour
{
    public string menuScene, gameScene, creditsScene, gameOverScene;
	
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void StartGame ()
    {
        FindObjectOfType<LoadingScreen>().LoadScene(gameScene);
    }

    public void GoToMenu ()
    {
        Application.LoadLevel(menuScene);
    }

    public void GoToCredits ()
    {
        Application.LoadLevel(creditsScene);
    }

    public void ResetScene ()
    {
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void ResetApp ()
    {
        Application.LoadLevel(0);   
    }

    public void QuitGame ()
    {
        Application.Quit();
    }
}
