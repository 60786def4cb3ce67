/*
 * Holds the player's upgrade flags and missile count. Trigger contact with a tagged pickup either
 * grants an upgrade, or adds 5 health or 2 missiles at once. Granting an upgrade freezes time and
 * music while the item jingle plays, then destroys the pickup. God mode pins the missile count at
 * 255 every frame.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class PlayerInventory : MonoBehaviour
{
    
    public bool hasMorphBall;
    public bool hasLongBeam;
    public bool hasMissiles;
    public bool hasPortal;

    public int num_missiles;
    public TextMeshProUGUI missiletxt;

    public AudioClip itemjingle;
    private AudioSource level_music;

    private void Start()
    {
        num_missiles = 5;
        UpdateMissileText();
        level_music = GameObject.Find("Main Camera").GetComponent<AudioSource>();
    }

    /// <summary>
    /// OnValidate runs in the editor when an inspector value changes. Ticking hasMissiles there
    /// shows the missile counter.
    /// </summary>
    private void OnValidate() {
        if (this.hasMissiles) {
            hasMissiles = true;
            missiletxt.gameObject.SetActive(true);
        }
    }

    private void Update()
    {
        if(GodMode.god_mode) {
            num_missiles = 255;
            missiletxt.gameObject.SetActive(true);
            UpdateMissileText();
        }
    }

    private IEnumerator ItemGet(GameObject pickup_GO) {
        level_music.Stop();
        Time.timeScale = 0f;
        AudioSource.PlayClipAtPoint(itemjingle, Camera.main.transform.position);
        // The wait must be realtime because time scale is 0 here. A scaled wait would never
        // finish.
        yield return new WaitForSecondsRealtime(itemjingle.length);
        Time.timeScale = 1f;
        Destroy(pickup_GO);
        level_music.Play();
    }
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "MorphBall")
        {
            StartCoroutine(ItemGet(collision.gameObject));
            // The flag is set at once, while the pickup itself lasts until the jingle ends.
            hasMorphBall = true;
        }
        else if (collision.tag == "LongBeam")
        {
            StartCoroutine(ItemGet(collision.gameObject));
            hasLongBeam = true;
        }
        else if (collision.tag == "MissilePack")
        {
            StartCoroutine(ItemGet(collision.gameObject));
            hasMissiles = true;
            missiletxt.gameObject.SetActive(true);
        }
        else if (collision.tag == "PortalGun")
        {
            StartCoroutine(ItemGet(collision.gameObject));
            hasPortal = true;
        }
        else if(collision.tag == "HealthPickup") {
            Destroy(collision.gameObject);
            // Can go over 99 for a moment; PlayerHealth.Update caps it and its text on the next frame.
            PlayerHealth.Instance.health += 5;
            PlayerHealth.Instance.Update_Health();
        }
        else if(collision.tag == "MissilePickup") {
            Destroy(collision.gameObject);
            num_missiles += 2;
            UpdateMissileText();
        }
    }

    public bool HasMorphBall()
    {
        return hasMorphBall;
    }

    public bool HasLongBeam()
    {
        return hasLongBeam;
    }

    public bool HasMissiles()
    {
        return hasMissiles;
    }

    public void UpdateMissileText()
    {
        // Pads to three digits: 7 becomes "007" and 255 stays "255".
        missiletxt.text = num_missiles.ToString().PadLeft(3, '0');
    }
}
