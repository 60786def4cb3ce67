/*
 * Swaps the player between standing and morph-ball forms by toggling two child objects. Pressing
 * down while standing, with the morph ball owned, plays a sound and switches to the morphed form.
 * Pressing up while morphed raycasts upward against walls and unmorphs only if there is room,
 * lifting the player by one unit.
 */
using UnityEngine;

public class PlayerStates : MonoBehaviour
{
    private PlayerInventory playerInventory;
    public AudioClip transformClip;

    public GameObject standing;
    public GameObject morphed;

    private bool isStanding = true;
    
    private void Awake()
    {
        playerInventory = GetComponent<PlayerInventory>();
    }

    private void Update()
    {
        if (isStanding)
        {
            if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                if (playerInventory.HasMorphBall())
                {
                    AudioSource.PlayClipAtPoint(transformClip, Camera.main.transform.position);
                    standing.SetActive(false);
                    morphed.SetActive(true);
                    isStanding = false;
                    // Returning stops down and up pressed on the same frame from morphing and
                    // unmorphing at once.
                    return;
                }
            }
        }

        if (!isStanding)
        {
            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                // Only the Wall layer blocks standing up.
                LayerMask wallMask = LayerMask.GetMask("Wall");
                RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.up, Mathf.Infinity, wallMask);
                
                // Needs more than one unit of room overhead, because the player is moved up 1 to
                // stand; a miss, with no wall above at all, leaves room.
                if (!hit || hit.distance > 1) {
                    transform.position = transform.position + new Vector3(0, 1);
                    standing.SetActive(true);
                    morphed.SetActive(false);
                    isStanding = true;
                }
            }
        }

    }
}
