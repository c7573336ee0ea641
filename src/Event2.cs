/*
 * A light event that stays in one place: it registers with the EventManager, sits at a random one
 * of four corners at x ±10, y ±4.6 with child 1 shown for five seconds, then shows child 0 for
 * eleven seconds, fades its Light2D out, unregisters and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class Event2 : MonoBehaviour
{
    List<Vector3> points = new List<Vector3>();
    Vector3 start;
    float warningTimer = 5f;
    float eventTimer = 11f;
    private bool hasStarted = false;
    private bool fadeout = false;

    void Start()
    {
        GameObject.Find("EventManager").GetComponent<EventManager>().AddActiveEvent(gameObject);

        points.Add(new Vector3(10f, -4.6f, transform.position.z));
        points.Add(new Vector3(-10f, -4.6f, transform.position.z));
        points.Add(new Vector3(-10f, 4.6f, transform.position.z));
        points.Add(new Vector3(10f, 4.6f, transform.position.z));

        transform.position = points[Random.Range(0, points.Count)];
        transform.GetChild(0).gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        if (hasStarted == false)
        {
            warningTimer -= Time.fixedDeltaTime;
            if (warningTimer < 0)
            {
                hasStarted = true;
                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(1).gameObject.SetActive(false);
            }
        }

        // fadeout latches, so after the eleven seconds only the fade below runs.
        if (hasStarted && !fadeout)
        {
            eventTimer -= Time.fixedDeltaTime;
            if (eventTimer < 0)
            {
                fadeout = true;
            }
        }

        if (fadeout == true)
        {
            float intensity = transform.GetChild(0).GetComponent<Light2D>().intensity;
            if (intensity > 0)
            {
                // Once the intensity is under 0.05, the event is moved to (-40, -30, 0) for its
                // last fade steps.
                if (intensity < 0.05)
                {
                    transform.position = new Vector3(-40f, -30f, 0f);
                }
                // Each step lowers the intensity by fixedDeltaTime * 0.3, e.g. 0.006 at a 0.02
                // step; the first step that finds it at 0 or below destroys the event.
                transform.GetChild(0).GetComponent<Light2D>().intensity -= Time.fixedDeltaTime * 0.3f;
            }
            else
            {
                GameObject.Find("EventManager").GetComponent<EventManager>().DeleteEvent(gameObject);
                Destroy(gameObject);
            }
        }
    }
}
