using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuOnClick : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Button callback; like Return in the pause menu, it resumes first so the pause menu is hidden,
    /// and restart handling lives in GameManager.RestartFromMenu.
    /// </summary>
    public void MenuScene()
    {
        GameManager.Instance.ResumeGame();
        GameManager.Instance.RestartFromMenu();
    }
}
