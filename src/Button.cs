/*
 * A trigger plate that counts Player- and Cube-tagged colliders and reports powered while at least
 * one of them is inside, so a second body can leave without switching it off.
 */
using UnityEngine;

public class Button : GetPower
{
    [SerializeField]
    private Sprite offSprite;

    [SerializeField]
    private Sprite onSprite;
    
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Overlap count: power and sprite change only when it moves between 0 and 1.
    /// </summary>
    private int presses;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") || other.CompareTag("Cube"))
        {
            // Only the first entering body switches the plate on.
            if (presses == 0)
            {
                powered = true;
                spriteRenderer.sprite = onSprite;
            }

            presses += 1;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player") || other.CompareTag("Cube"))
        {
            presses -= 1;

            if (presses == 0)
            {
                powered = false;
                spriteRenderer.sprite = offSprite;
            }
        }
    }
}
