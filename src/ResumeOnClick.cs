using UnityEngine;
using UnityEngine.SceneManagement;

public class ResumeOnClick : MonoBehaviour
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
    /// Button callback; resuming is handled entirely by GameManager.ResumeGame.
    /// </summary>
    public void ResumeScene()
    {
        GameManager.Instance.ResumeGame();
    }
}
