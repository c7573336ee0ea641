/*
 * Keeps the camera at the offset from its target that it had in Start. The offset is applied in
 * LateUpdate, after the target has moved, and the camera stops following once the target is
 * destroyed.
 */
using UnityEngine;

namespace UnityMovementAI
{
    public class CameraMovement : MonoBehaviour
    {

        public Transform target;
        Vector3 displacement;

        // Use this for initialization
        void Start()
        {
            displacement = transform.position - target.position;
        }

        void LateUpdate()
        {
            if (target != null)
            {
                transform.position = target.position + displacement;

            }
        }
    }

}
