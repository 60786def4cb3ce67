/*
 * Shows an on or off sprite matching the power it is given.
 */
using UnityEngine;

public class Wire : GetPower
{
    [SerializeField] private Sprite offSprite;
    [SerializeField] private Sprite onSprite;
    private SpriteRenderer spriteRenderer;
    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    public override void SetPower(bool power)
    {
        // Runs the inherited SetPower before swapping the sprite.
        base.SetPower(power);
        spriteRenderer.sprite = power ? onSprite : offSprite;
    }
}
