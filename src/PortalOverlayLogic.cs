/*
 * Shows the portal overlay sprite once the player holds a portal item, and each frame picks the
 * sprite that matches the portal colour currently active.
 */
using UnityEngine;

public class PortalOverlayLogic : MonoBehaviour
{
    [SerializeField]
    private Sprite[] overlays;
    private SpriteRenderer spriteRenderer;
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The renderer is switched on here and never switched off again.
        if (GameObject.Find("Player").GetComponentInParent<PlayerInventory>().hasPortal && !spriteRenderer.enabled) {
            spriteRenderer.enabled = true;
        }
        // The overlays array needs at least two sprites: index 0 for orange and index 1 otherwise.
        if (GameObject.Find("Player").GetComponentInChildren<PlayerWeapon>(true).IsOrangePortalActive()) {
            spriteRenderer.sprite = overlays[0]; 
        }
        else {
            spriteRenderer.sprite = overlays[1];
        }
    }
}
