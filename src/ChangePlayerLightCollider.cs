/*
 * Clamps this object's position every frame to a fixed rectangle, x from -11.5 to 11.5 and y from
 * -6.1 to 6.1, leaving z unchanged.
 */
using UnityEngine;

public class ChangePlayerLightCollider : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Each axis is checked separately, so an object past a corner is pulled back on both x and
        // y in the same frame.
        if (transform.position.x > 11.5f)
        {
            Vector3 c = transform.position;
            transform.position = new Vector3(11.5f, c.y, c.z);
        }

        if (transform.position.x < -11.5f)
        {
            Vector3 c = transform.position;
            transform.position = new Vector3(-11.5f, c.y, c.z);
        }

        if (transform.position.y > 6.1f)
        {
            Vector3 c = transform.position;
            transform.position = new Vector3(c.x, 6.1f, c.z);
        }

        if (transform.position.y < -6.1f)
        {
            Vector3 c = transform.position;
            transform.position = new Vector3(c.x, -6.1f, c.z);
        }
    }
}
