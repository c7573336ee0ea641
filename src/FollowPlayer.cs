/*
 * Each frame places this object at PlayerTransform plus Offset, and does nothing while the target
 * is unassigned or destroyed.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    public Transform PlayerTransform;

    public Vector3 Offset;

    private void Update()
    {
        if (PlayerTransform)
        {
            transform.position = PlayerTransform.position + Offset;
        }
    }
}
