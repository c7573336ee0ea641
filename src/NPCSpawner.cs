/*
 * Keeps amountForEachPlayer NPCs per player during a round: an empty field is filled in one batch
 * spread over quadrants, and after that one NPC a frame is added at a random spot until the count
 * is back up.
 */
using System;
using UnityEngine;

public class NPCSpawner : MonoBehaviour
{
    [SerializeField] private GameObject preset;
    [SerializeField] private int amountForEachPlayer = 3;
    System.Random rand = new System.Random();
    
    private void Start()
    {
        
    }

    private void Update()
    {
        if (GameManager.Instance.GameState == GameState.Game)
        {
            int npcCount = GameObject.FindGameObjectsWithTag("NPC").Length;
            int playerAmount = GameObject.FindGameObjectsWithTag("Player").Length;
            if (npcCount < amountForEachPlayer * playerAmount)
            {
                if (npcCount == 0) //also spawn in NPC's on the beginning, dependent on amount of players
                {
                    // With 3 per player and 2 players, six NPCs are made and i % 2 sends them
                    // alternately to the x<0, y>0 and the x>0, y<0 quadrants.
                    for (int i = 0; i < playerAmount * amountForEachPlayer; i++)
                    {
                        SpawnStart(i, playerAmount);
                    }

                    return;
                }

                SpawnNewNPC();
            }
        }
    }

    private void SpawnStart(int i, int playerAmount) //per player's room...
    {
        int xMin = 1;
        int xMax = 21;
        int yMin = 1;
        int yMax = 11;
        switch (i % playerAmount)
        {
            case 0: // linksboven
                xMax = 10;
                yMin = 7;
                break;
            case 1: // rechtsonder
                xMin = 12;
                yMax = 5;
                break;
            case 2: // rechtsboven
                xMin = 12;
                yMin = 7;
                break;
            case 3: // linksonder
                xMax = 10;
                yMax = 5;
                break;
        }

        // rand.Next excludes its upper bound, so the default range gives x -10 to 9 and y -5 to 4,
        // and case 0 gives x -10 to -2, y 1 to 4; remainders of 4 and up keep the default range.
        Vector3 newPos = new Vector3(rand.Next(xMin, xMax) - 11, rand.Next(yMin, yMax) - 6, 0);
        Instantiate(preset, newPos,
            Quaternion.identity);
    }

    private void SpawnNewNPC()
    {
        Vector3 newPos = new Vector3(rand.Next(0, 22) - 11, rand.Next(0, 12) - 6, 0); 

        Instantiate(preset, newPos,
            Quaternion.identity);
    }
}
