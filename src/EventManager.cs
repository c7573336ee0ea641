/*
 * Spawns a random event prefab every twenty seconds once the GameManager first reports
 * GameState.Game, and tracks the running events so StopEvents can destroy them.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventManager : MonoBehaviour
{
    [SerializeField] private GameObject event1;
    [SerializeField] private GameObject event2;
    [SerializeField] private GameObject gameManager;

    // Events
    private List<GameObject> mEventList = new List<GameObject>(); //all events
    /// <summary>
    /// Static, so it is shared by every EventManager; events add and remove themselves from their
    /// own Start and end code.
    /// </summary>
    private static List<GameObject> mActiveEvents = new List<GameObject>(); //all active events

    // Variables
    private bool hasStarted = false;
    private float timer = 0f;

    void Start()
    {
        mEventList.Add(event1);
        mEventList.Add(event2);
    }

    void FixedUpdate()
    {
        if (hasStarted == false && gameManager.GetComponent<GameManager>().GameState == GameState.Game)
        {
            hasStarted = true;
        }

        if (hasStarted == true)
        {
            timer += Time.fixedDeltaTime;
        }

        // The timer keeps running after the first Game state until StopEvents clears hasStarted;
        // FixedUpdate does not run while the time scale is 0.
        if (timer > 20f)
        {
            timer = 0;
            // Any event of the list, picked at random.
            int randomValue = Random.Range(0, mEventList.Count);
            Instantiate(mEventList[randomValue]);
        }
    }

    public void StopEvents()
    {
        foreach (GameObject activeEvent in mActiveEvents)
        {
            Destroy(activeEvent);
        }

        hasStarted = false;
        timer = 0;
    }

    // Add new event to list
    public void AddActiveEvent(GameObject ev)
    {
        mActiveEvents.Add(ev);
    }

    // Delete event form list
    public void DeleteEvent(GameObject ev)
    {
        mActiveEvents.Remove(ev);
    }
}
