/*
 * When a bullet or missile enters its trigger, the orb hides its own sprite and collider and shows
 * a collectible. After `delay` seconds it reverses both. The collectible is a child copy of the
 * prefab, made hidden in Start.
 */
using System.Collections;
using UnityEngine;

public class LongBeamOrb : MonoBehaviour
{
    [SerializeField] private float delay;
    [SerializeField] private GameObject beamCollectiblePrefab;
    private GameObject beamCollectible;

    private SpriteRenderer spriteRenderer;
    private Collider2D col;
    private void Start() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        col = GetComponent<Collider2D>();
        // The copy is parented to the orb so it appears where the orb was. It stays inactive until
        // a hit.
        beamCollectible = Instantiate(beamCollectiblePrefab, transform);
        beamCollectible.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.tag == "Bullet" || collision.tag == "Missile") {
            StartCoroutine(HitRoutine());
        }
    }

    private IEnumerator HitRoutine() {
        // Unity's bool test is false once the child has been destroyed, so a destroyed collectible
        // is skipped here and after the wait.
        if (beamCollectible) {
            beamCollectible.SetActive(true);
        }
        spriteRenderer.enabled = false;
        col.enabled = false;
        yield return new WaitForSeconds(delay);
        if (beamCollectible) {
            beamCollectible.SetActive(false);
        }

        spriteRenderer.enabled = true;
        col.enabled = true;
    }
}
