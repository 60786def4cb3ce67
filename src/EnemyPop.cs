/*
 * Plays a three-frame pop on its own SpriteRenderer: the small sprite, then blank, then the large
 * sprite, each held for its own delay, and destroys the object after the last one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyPop : MonoBehaviour
{
    [SerializeField]
    private Sprite smallPop;
    [SerializeField]
    private Sprite blank;
    [SerializeField]
    private Sprite largePop;
    [Space(10f)]
    [SerializeField]
    private float smallDelay;
    [SerializeField]
    private float blankDelay;
    [SerializeField]
    private float largeDelay;

    private SpriteRenderer spriteRenderer;

    private void Start()
    {
        // Needs a SpriteRenderer on the same object; the sequence starts at once.
        spriteRenderer = GetComponent<SpriteRenderer>();
        StartCoroutine(EnemyPopRoutine());
    }

    private IEnumerator EnemyPopRoutine()
    {
        spriteRenderer.sprite = smallPop;
        yield return new WaitForSeconds(smallDelay);

        spriteRenderer.sprite = blank;
        yield return new WaitForSeconds(blankDelay);

        spriteRenderer.sprite = largePop;
        yield return new WaitForSeconds(largeDelay);

        // The total lifetime is the sum of the three delays, e.g. 0.1 + 0.05 + 0.2 = 0.35 seconds.
        Destroy(gameObject);
    }
}
