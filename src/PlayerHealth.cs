/*
 * Keeps the player's health, which starts at 30 and is held between 0 and 99. Enemy trigger
 * contacts cost 8 health, push the player away and start a blinking invulnerable window. Lava
 * drains 1 health a second. At zero the game stops the music, freezes time, plays a jingle and
 * reloads the scene after three real seconds. PlayerHit is raised on each damaging hit, and
 * Instance lets other scripts change health.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using TMPro;

public class PlayerHealth : MonoBehaviour
{
    public static PlayerHealth Instance;

    public static UnityEvent PlayerHit = new UnityEvent();
    public int knockback_force = 500;
    public AudioClip hurtClip;
    
    private AudioSource level_music;
    public AudioClip dead_jingle;


    public int health;
    private bool dead;
    private Rigidbody2D playerRB;
    public int iframe_sec = 1;
    public bool iframe_start;
    public SpriteRenderer sprite_renderer;
    public TextMeshProUGUI health_txt;
    public bool left_lava = true;
    public float lava_health_drop_time = 1f;
    private Coroutine lavaRoutine;


    private void Start() {
        health = 30;
        Update_Health();
        playerRB = GetComponent<Rigidbody2D>();
        // A second instance removes its whole GameObject, but the lava listeners below are still
        // added before that takes effect; OnDestroy removes them again.
        if (Instance == null) {
            Instance = this;
        }
        else if (Instance != this) {
            Destroy(gameObject);
        }
        LavaLogic.InLava.AddListener(Start_Lava_Health_Drop);
        LavaLogic.LeftLava.AddListener(Stop_Lava_Health_Drop);

        level_music = GameObject.Find("Main Camera").GetComponent<AudioSource>();
    }

    private void OnDestroy() {
        // The lava events are static and outlive this object.
        LavaLogic.InLava.RemoveListener(Start_Lava_Health_Drop);
        LavaLogic.LeftLava.RemoveListener(Stop_Lava_Health_Drop);
    }

    private IEnumerator PlayerDead() {
        level_music.Stop();
        AudioSource.PlayClipAtPoint(dead_jingle, Camera.main.transform.position);
        // Setting time scale to 0 freezes gameplay. A realtime wait still advances while time is
        // frozen.
        Time.timeScale = 0;
        yield return new WaitForSecondsRealtime(3);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        // Time scale is global, so it must be restored here or the reloaded scene would start
        // frozen.
        Time.timeScale = 1;
    }

    private void Update() {
        // The dead flag stops the death routine from starting again on later frames while health
        // stays at or below zero.
        if (health <= 0 && !dead) {
            dead = true;
            StartCoroutine(PlayerDead());
            Door.assignedPlayer = false;
        }
        if (health > 99) {
            health = 99;
            Update_Health();
        }
    }

    private IEnumerator TriggerIFrames() {
        AudioSource.PlayClipAtPoint(hurtClip, Camera.main.transform.position);
        iframe_start = true;
        // Each pass takes 0.04 s (two 0.02 s waits) and adds 0.04 to the counter. With iframe_sec
        // 1 that is about 25 blinks over one second.
        for(float curr_iframe_len = 0.00f; curr_iframe_len < iframe_sec; curr_iframe_len += 0.04f) {
            sprite_renderer.enabled = false;
            yield return new WaitForSeconds(0.02f);
            sprite_renderer.enabled = true;
            yield return new WaitForSeconds(0.02f);
        }
        sprite_renderer.enabled = true;
        iframe_start = false;
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.CompareTag("Enemy")) {
            if (!iframe_start) {
                if(GodMode.god_mode) {
                    return;
                }

                health -= 8;
                PlayerHit.Invoke();
                Update_Health();
                // A fatal hit skips knockback and invulnerability; Update starts the death
                // routine.
                if (health > 0) {
                    // The push is away from the enemy horizontally with a 0.5 upward part,
                    // normalized. An enemy to the left gives about (0.894, 0.447) times 500.
                    Vector2 knockback_dir = new Vector2(Mathf.Sign(transform.position.x - collision.transform.position.x), 0.5f).normalized;
                    playerRB.linearVelocity = knockback_dir * knockback_force;
                    StartCoroutine(TriggerIFrames());
                }
            }
        }
    }

    public void Update_Health() {
        if (health < 0)
            health = 0;
        // Single digits get a leading zero, so 7 shows as "07". The clamp above keeps a minus sign
        // out of the text.
        health_txt.text = (health.ToString().Length == 1 ? "0" : "") + health;
    }

    private IEnumerator Lava_Health_Drop() {
        left_lava = false;
        // Loses 1 health a second until LeftLava sets the flag; each InLava call restarts the loop.
        while (!left_lava) {
            health--;
            Update_Health();
            yield return new WaitForSeconds(1);
        }
    }
    public void Start_Lava_Health_Drop() {
        // Stops a loop still waiting out its second, which would drain alongside the new one.
        if (lavaRoutine != null) {
            StopCoroutine(lavaRoutine);
        }
        lavaRoutine = StartCoroutine(Lava_Health_Drop());
    }
    
    public void Stop_Lava_Health_Drop() {
        left_lava = true;
    }


}
