namespace Menu
{
    using UnityEngine;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// This class handles the Exit button on the menu
    /// </summary>
    public class ExitOnClick : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
        }

        public void ExitGame()
        {
            // Application.Quit is ignored in the editor and only closes a built player.
            Application.Quit();
        }
    }
}
