using UnityEngine;

public class markerLight : MonoBehaviour
{
    [SerializeField]
    private GameObject mLight;
    // Update is called once per frame
    void Update()
    {
        // Copies the light's full position, including z, every frame.
        transform.position = mLight.transform.position;
    }
}
