/*
 * Creates a blackout item at the _spawnAt object's x and y with z set to 0, tells the item which
 * spawner made it, and parents it under _spawnAt.
 */
using UnityEngine;

public class SpawnBlackoutItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _blackoutItemPrefab;

    [SerializeField]
    private GameObject _spawnAt;

    public void Spawn()
    {
        Vector3 spawnPos = _spawnAt.transform.position;
        
        GameObject go = Instantiate(_blackoutItemPrefab, new Vector3(spawnPos.x, spawnPos.y, 0), Quaternion.identity);
        go.GetComponent<BlackoutItem>().Spawner = this;
        go.transform.parent = _spawnAt.transform;
    }
}
