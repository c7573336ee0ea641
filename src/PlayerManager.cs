using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// Static, so the count is shared by every PlayerManager and survives scene loads; only
    /// ResetPlayerCount zeroes it.
    /// </summary>
    private static int mPlayerCounter;

    public void AddPlayer()
    {
        if(mPlayerCounter < 0) { mPlayerCounter = 0; }
        mPlayerCounter++;
    }

    public void KillPlayer()
    {
        mPlayerCounter--;
        // GameManager receives the number of players left after this death.
        GameManager.Instance.OnPlayerKilled(mPlayerCounter);
    }

    public int GetPlayerCount() { return mPlayerCounter; }

    /// <summary>
    /// Happens when player goes back from the end screen to the menu.
    /// </summary>
    public static void ResetPlayerCount()
    {
        Debug.Log("Player Amount has been reset!");
        mPlayerCounter = 0;
    }
}
