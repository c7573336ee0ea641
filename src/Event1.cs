/*
 * A timed light event: it registers with the EventManager, waits four seconds with child 1 shown
 * and child 0 hidden, then swaps them and travels through the four corners at x ±11.4, y ±6 in
 * shuffled order before unregistering and destroying itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Event1 : MonoBehaviour
{
    List<Vector3> points = new List<Vector3>();
    List<Vector3> path = new List<Vector3>();
    float warningTimer = 4f;
    private bool hasStarted = false;
    
    void Start()
    {
        GameObject.Find("EventManager").GetComponent<EventManager>().AddActiveEvent(gameObject);

        points.Add(new Vector3(11.4f, -6f, transform.position.z));
        points.Add(new Vector3(-11.4f, -6f, transform.position.z));
        points.Add(new Vector3(-11.4f, 6f, transform.position.z));
        points.Add(new Vector3(11.4f, 6f, transform.position.z));

        // Sorting by fresh Guids shuffles the corners; the start is also a random corner, which
        // may be path[0] and is then dropped on the first moving step.
        path = points.OrderBy(x => System.Guid.NewGuid()).ToList();
        transform.position = path[Random.Range(0, path.Count)];
        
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

        // Once the path is empty the event is only waiting for its deferred destroy.
        if (hasStarted && path.Count > 0)
        {
            // At 0.02 units per fixed step, one 22.8-unit horizontal side takes 1140 steps.
            transform.position = Vector3.MoveTowards(transform.position, path[0], 0.02f);

            if (path.Count > 0 && transform.position == path[0])
            {
                path.RemoveAt(0);
            }

            if (path.Count == 0)
            {
                GameObject.Find("EventManager").GetComponent<EventManager>().DeleteEvent(gameObject);
                Destroy(gameObject);
            }
        }
    }
}
