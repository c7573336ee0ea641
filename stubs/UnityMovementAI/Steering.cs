// Stand-in for the UnityMovementAI steering library: small working steering written from its callers in
// src/ (LightAvoidance, NPCScript), not the library's own code.
using System;
using UnityEngine;

namespace UnityMovementAI
{
    public class SteeringBasics : MonoBehaviour
    {
        [SerializeField] private float maxVelocity = 1.5f;

        /// <summary>
        /// Adds the acceleration over one step to the body's velocity, up to the top speed.
        /// </summary>
        public void Steer(Vector3 linearAcceleration)
        {
            var body = GetComponent<Rigidbody>();
            body.velocity += linearAcceleration * Time.deltaTime;
            if (body.velocity.magnitude > maxVelocity)
            {
                body.velocity = body.velocity.normalized * maxVelocity;
            }
        }

        public void LookWhereYoureGoing()
        {
            Vector3 velocity = GetComponent<Rigidbody>().velocity;
            if (velocity.magnitude > 0)
            {
                transform.rotation = Quaternion.Euler(0, 0, MathF.Atan2(velocity.y, velocity.x) * 180 / MathF.PI);
            }
        }
    }

    public class Flee : MonoBehaviour
    {
        public float panicDist = 3;
        [SerializeField] private float maxAcceleration = 5;

        /// <summary>
        /// Full acceleration away from a point closer than panicDist, else none.
        /// </summary>
        public Vector3 GetSteering(Vector3 targetPosition)
        {
            Vector3 away = transform.position - targetPosition;
            return away.magnitude < panicDist ? away.normalized * maxAcceleration : Vector3.zero;
        }
    }

    public class Wander1 : MonoBehaviour
    {
        /// <summary>
        /// Degrees from the x axis.
        /// </summary>
        public float wanderOrientation;
        [SerializeField] private float wanderRate = 10;
        [SerializeField] private float maxAcceleration = 1;

        /// <summary>
        /// Turns the orientation a little at random and accelerates that way.
        /// </summary>
        public Vector3 GetSteering()
        {
            wanderOrientation += UnityEngine.Random.Range(-wanderRate, wanderRate);
            float radians = wanderOrientation * MathF.PI / 180;
            return new Vector3(MathF.Cos(radians), MathF.Sin(radians), 0) * maxAcceleration;
        }
    }
}
