/*
 * A pickup that flashes from white to black and back every two seconds, and calls
 * GameManager.Blackout and removes itself when a player touches it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlackoutItem : MonoBehaviour
{
    public SpawnBlackoutItem Spawner { get; set; }
    private Color _lerpedColor = Color.white;

    [SerializeField]
    private Image _image;

    private void Start()
    {
        
    }

    void Update()
    {
        _lerpedColor = Color.Lerp(Color.white, Color.black, Mathf.PingPong(Time.time, 1));
        _image.color = _lerpedColor;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.transform.parent || !other.transform.parent.CompareTag("Player"))
        {
            return;
        }
        // Only a collider under a Player-tagged parent that is not one of the light tags counts,
        // so a player's light reaching the item does nothing.
        if (!other.CompareTag("PlayerLight") && !other.CompareTag("DangerousLight"))
        {
            GameManager.Instance.Blackout();
            Destroy(gameObject);
        }
    }
}
