/*
 * Steers an agent with wander steering on every physics step, replaced by flee steering from the
 * nearest light inside flee.panicDist. The lights considered are those tagged DangerousLight,
 * PreLight or PlayerLight. Each light's position is the parent of its tagged object, moved to the
 * agent's z.
 */
using UnityEngine;

namespace UnityMovementAI
{
    public class LightAvoidance : MonoBehaviour
    {
        private SteeringBasics steeringBasics;
        private Flee flee;
        private Wander1 wander;
        // Use this for initialization
        void Start()
        {
            steeringBasics = GetComponent<SteeringBasics>();
            flee = GetComponent<Flee>();

            wander = GetComponent<Wander1>();
        }

        void FixedUpdate()
        {
            Vector3 accel = wander.GetSteering();
            // The tag lookups run on every step, so lights that appear or disappear are taken into
            // account on the next step.
            GameObject[] dangerousLights = GameObject.FindGameObjectsWithTag("DangerousLight");
            GameObject[] preLights = GameObject.FindGameObjectsWithTag("PreLight");
            GameObject[] playerLights = GameObject.FindGameObjectsWithTag("PlayerLight");

            // Only a light closer than the panic distance takes over.
            var distance = flee.panicDist;

            foreach (GameObject target in dangerousLights)
            {
                Vector3 lightPosition = target.transform.parent.position;
                IsClosest(lightPosition, ref accel, ref distance);
            }
            foreach (GameObject target in preLights)
            {
                Vector3 lightPosition = target.transform.parent.position;
                IsClosest(lightPosition, ref accel, ref distance);
            }
            foreach (GameObject target in playerLights)
            {
                Vector3 lightPosition = target.transform.parent.position;
                IsClosest(lightPosition, ref accel, ref distance);
            }
            // The chosen acceleration is applied before the agent turns, so it faces along its
            // updated movement.
            steeringBasics.Steer(accel);
            steeringBasics.LookWhereYoureGoing();
        }

        /// <summary>
        /// With panicDist 5, lights at 4 and then 2 each replace the flee target in turn. A light
        /// at 3 that comes after the one at 2 is ignored, so the agent flees the light at 2.
        /// </summary>
        void IsClosest(Vector3 lightPosition, ref Vector3 accel, ref float distance)
        {
            // Matching the agent's z makes the distance a planar one, so depth differences do not
            // push a light out of range.
            lightPosition.z = gameObject.transform.position.z;
            float lightDistance = (lightPosition - gameObject.transform.position).magnitude;
            if (lightDistance < distance)
            {
                accel = flee.GetSteering(lightPosition);
                // The threshold drops to this light's distance, so only a closer light takes over
                // after it.
                distance = lightDistance;
            }
        }
    }

}
