/*
 * Cycles a sprite renderer through a fixed list, advancing one frame per flipDelay seconds.
 */
using UnityEngine;

public class SpriteFlip : MonoBehaviour
{
    [SerializeField] private Sprite[] sprites;
    public float flipDelay;
    private SpriteRenderer spriteRenderer;
    private int currentSprite;
    private float currentTime;
    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    private void Update()
    {
        currentTime+=Time.deltaTime;
        if(currentTime>flipDelay)
        {
            // Counts whole delays elapsed so a long frame skips ahead; 0.25s with delay 0.1
            // advances two sprites and keeps 0.05.
            int c = (int)(currentTime/flipDelay);
            currentSprite = (currentSprite+c)%sprites.Length;
            spriteRenderer.sprite = sprites[currentSprite];
            currentTime-=flipDelay*c;
        }
    }
}
