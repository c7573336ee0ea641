/*
 * Singleton that shows or hides every marker sprite at once for the blackout.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarkerManager : MonoBehaviour
{
    public static MarkerManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    public void SetVisibilityForAll(bool isVisible)
    {
        var markers = GameObject.FindGameObjectsWithTag("Marker");
        foreach (var marker in markers)
        {
            // Only the renderer is disabled, so the marker stays active and the tag search can
            // find it again to show it.
            marker.GetComponent<SpriteRenderer>().enabled = isVisible;
        }
    }
}
