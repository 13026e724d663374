/*
 * Spawns one unrotated boss at spawnPosition spawnDelay seconds after Start. The spawn does not
 * happen if this object is destroyed first.
 */
using System.Collections;
using UnityEngine;

public class BossSpawner : MonoBehaviour
{
    public GameObject bossPrefab;
    public float spawnDelay = 5.0f;
    public Vector3 spawnPosition;

    void Start()
    {
        StartCoroutine(SpawnBoss());
    }

    IEnumerator SpawnBoss()
    {
        yield return new WaitForSeconds(spawnDelay);
        Instantiate(bossPrefab, spawnPosition, Quaternion.identity);
    }
}
