using UnityEngine;
using UnityEngine.SceneManagement;

public class NextSceneOnClick : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void NextScene()
    {
        int i = SceneManager.GetActiveScene().buildIndex + 1;
        // On the last scene in build settings the click does nothing.
        if (SceneManager.sceneCountInBuildSettings > i)
            SceneManager.LoadScene(i);
    }
}
