using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;


public class AddIntensityPreLight : MonoBehaviour
{
    private Light2D mLight;
    // Start is called before the first frame update
    void Start()
    {
        mLight = gameObject.GetComponent<Light2D>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Raises intensity by 0.1 per second until it reaches at least 0.69; it is never lowered
        // here.
        if (mLight.intensity < 0.69f)
        {
            mLight.intensity += (Time.fixedDeltaTime * 0.1f);
        }
    }
}
