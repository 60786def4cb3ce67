/*
 * Keeps one enemy alive at spawnPoint while the player is within spawnRange horizontally. Update
 * starts a coroutine that spawns a new enemy whenever activeZeb is null, and stops it once the
 * player is out of range. Touching this object's collider blocks spawning until the contact ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZebSpawner : MonoBehaviour
{
    [SerializeField]
    Transform spawnPoint;

    [SerializeField]
    GameObject zebPrefab;

    [SerializeField]
    float spawnRange;

    Transform player;
    GameObject activeZeb;
    Coroutine spawnerRoutine;
    /// <summary>
    /// False during player contact, so Update cannot restart the loop then.
    /// </summary>
    bool canBegin = true;

    void Start()
    {
        player = Camera.main.GetComponent<CamFollowPlayer>().player;
    }

    private void OnDisable()
    {
        StopSpawning();
    }

    void StopSpawning()
    {
        if (spawnerRoutine != null)
        {
            StopCoroutine(spawnerRoutine);
            spawnerRoutine = null;
        }
    }

    void Update()
    {
        float distance = Mathf.Abs(player.position.x - spawnPoint.position.x);
        if (spawnerRoutine == null && canBegin && distance < spawnRange)
        {
            spawnerRoutine = StartCoroutine(ZebSpawnRoutine());
        }
        // Out of range, the loop stops, so no new enemy appears until the player comes back.
        else if (distance >= spawnRange)
        {
            StopSpawning();
        }
    }

    void SpawnNewZeb()
    {
        // Faces the new enemy toward the player: the scale is 1 when the player is on the left and
        // -1 otherwise.
        float xScale = player.position.x < spawnPoint.position.x ? 1 : -1;

        activeZeb = Instantiate(zebPrefab, spawnPoint.position, Quaternion.identity);

        activeZeb.transform.localScale = new Vector3(xScale, 1, 1);

        // On a kill, activeZeb takes the object the event passes. Once that object is destroyed,
        // Unity's null check treats it as null, and the loop spawns the next enemy.
        activeZeb.GetComponent<EnemyTakeDamage>().enemyKilled.AddListener((GameObject obj) =>
        {
            activeZeb = obj;
        });
    }

    IEnumerator ZebSpawnRoutine()
    {
        while (true)
        {
            if (activeZeb == null)
            {
                SpawnNewZeb();
            }

            yield return null;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            canBegin = false;
            StopSpawning();
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            canBegin = true;
            // Starts the loop even if the player is out of range, and Update stops it on the next
            // frame.
            spawnerRoutine = StartCoroutine(ZebSpawnRoutine());
        }
    }
}
