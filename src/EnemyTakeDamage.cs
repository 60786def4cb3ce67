/*
 * Enemy health and hit reaction. A bullet costs one point and a missile ten, and each counted hit
 * swaps in a damage sprite and pauses the listed scripts for damageDelay. Hits that arrive during
 * that window do no damage. When health reaches zero, the enemy leaves an explosion, is destroyed,
 * and may drop a health or missile pickup. It reports the pickup, or null, through enemyKilled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EnemyTakeDamage : MonoBehaviour
{
    [SerializeField]
    int health;

    [SerializeField]
    GameObject explosionPrefab;
    [SerializeField]
    GameObject healthPickupPrefab;
    [SerializeField]
    GameObject missilePickupPrefab;

    [Space(10f)]
    [SerializeField]
    private float damageDelay;
    [SerializeField]
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private Sprite damageSprite;
    [SerializeField]
    private MonoBehaviour[] pauseScripts;

    private Coroutine damageRoutine;
    private Sprite tempSprite;
    private bool[] tempActive;
    private bool dead;

    public UnityEvent<GameObject> enemyKilled = new UnityEvent<GameObject>();

    private void OnTriggerEnter2D(Collider2D other)
    {
        // A running damageRoutine acts as a short invulnerability: hits are ignored until it is
        // cleared.
        if(other.tag == "Bullet" && damageRoutine == null)
        {
            health--;
            damageRoutine = StartCoroutine(DamageRoutine());
        }
        if (other.tag == "Missile" && damageRoutine == null)
        {
            // A missile takes ten points at once, so health 12 falls to 2.
            health -= 10;
            damageRoutine = StartCoroutine(DamageRoutine());
        }

        // Checked on every trigger contact, so health at or below zero after any hit kills. The dead
        // flag kills only once, since contacts in the same frame still arrive before the Destroy.
        if (health <= 0 && !dead)
        {
            dead = true;
            KillEnemy();
        }
    }

    /// <summary>
    /// Re-enables only the scripts that were enabled before the hit, so any already switched off
    /// stay off.
    /// </summary>
    private void RestoreValues()
    {
        spriteRenderer.sprite = tempSprite;
        for (int i = 0; i < tempActive.Length; i++)
        {
            if (tempActive[i])
            {
                pauseScripts[i].enabled = true;
            }
        }
    }

    private IEnumerator DamageRoutine()
    {
        // Saves the sprite and each script's enabled state before overriding them, so
        // RestoreValues can put them back.
        tempSprite = spriteRenderer.sprite;
        tempActive = new bool[pauseScripts.Length];
        for (int i = 0; i < tempActive.Length; i++)
        {
            tempActive[i] = pauseScripts[i].enabled;
            pauseScripts[i].enabled = false;
        }
        spriteRenderer.sprite = damageSprite;
        yield return new WaitForSeconds(damageDelay);
        RestoreValues();
        // Cleared last, which ends the window in which hits are ignored.
        damageRoutine = null;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the code after it still runs and can spawn
    /// a pickup at this position.
    /// </summary>
    private void KillEnemy()
    {
        Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        Destroy(gameObject);

        // Integer Random.Range excludes its maximum, giving 0 to 2, so one kill in three drops
        // health.
        if (Random.Range(0, 3) == 0) // 33.333% chance for health
        {
            GameObject healthPickup = Instantiate(healthPickupPrefab, transform.position, Quaternion.identity);
            enemyKilled.Invoke(healthPickup);
            Destroy(gameObject);
        }
        else
        {
            // A missile drop needs a roll of 0 in 0 to 5 and a player with missiles; overall 2/3 ×
            // 1/6 = 1/9 of kills at most.
            int missileRoll = Random.Range(0, 6);
            if (GameObject.Find("Player").GetComponentInParent<PlayerInventory>().HasMissiles() && missileRoll == 0) // 1/6 = 16.666666% chance for missile
            {
                GameObject missilePickup = Instantiate(missilePickupPrefab, transform.position, Quaternion.identity);
                enemyKilled.Invoke(missilePickup);
                Destroy(gameObject);
            }
            else
            {
                // Listeners get null when nothing drops.
                enemyKilled.Invoke(null);
            }
        }
    }
}
