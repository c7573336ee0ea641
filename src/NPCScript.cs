/*
 * An NPC that wanders with a random orientation and is destroyed after 0.75 seconds inside player
 * or dangerous lights.
 */
using System;
using UnityEngine;
using UnityMovementAI;

public class NPCScript : MonoBehaviour
{
    [SerializeField] private SpriteRenderer mSprite;
    private Wander1 wander;
    private float timeInLight = 0;
    
    System.Random rand = new System.Random();

    private void Start()
    {
        mSprite = gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>();
        wander = gameObject.GetComponent<UnityMovementAI.Wander1>();
        // rand.Next(0, 100) gives 0 to 99, so the orientation ranges from -37.5 to 36.75.
        wander.wanderOrientation = 1.5f*(rand.Next(0,100) - 50f)/2; //random orientation kinda

    }

    private void Update()
    {
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("PlayerLight") || other.CompareTag("DangerousLight"))
        {
            // Stay fires per overlapping light, so two lights add time twice as fast, and leaving
            // any one of them resets the count.
            timeInLight += Time.deltaTime;
            if (timeInLight > 0.75f)
            {
                Destroy(gameObject);
                GameManager.Instance.PlaySound(Sounds.NpcDeath);
                // Destroy waits for the end of the frame, so another light or step before it must
                // not kill this NPC again.
                timeInLight = 0f;
            }
        }
    }
    
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PlayerLight") || other.CompareTag("DangerousLight"))
        {
            timeInLight = 0f;
        }
    }
}
