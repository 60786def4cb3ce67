/*
 * Swooping enemy with three states: descending, comebacking and paused. While descending it moves
 * sideways toward the player and drops until just below the player's height. Once the player is
 * behind it or rises above it, it climbs until a Wall lies within one unit overhead. It then waits
 * pauseSec and dives again toward the player's current side. Enabling starts a dive, and disabling
 * stops the body.
 */
using UnityEngine;

public class ReoDive : MonoBehaviour
{
    /// <summary>
    /// Static, found by name once and shared by every ReoDive.
    /// </summary>
    private static GameObject player;
    private Rigidbody2D rb;
    private LayerMask wallmask;
    private float pauseTimeCounter;

    [SerializeField]
    private bool descending = true;
    [SerializeField]
    private float pauseSec = 1.0f;

    [Space(10f)]
    [SerializeField] private float vert_speed = 2.0f;
    [SerializeField] private float dflt_vert_speed = 2.0f;
    [SerializeField] private float horiz_speed = 1.0f;

    [Space(10f)]
    [SerializeField] private float[] floatingRange = {0.2f,0.5f};
    
    // Awake, not Start: OnEnable and OnDisable use the player and the body, and the engine calls
    // OnEnable before Start.
    void Awake()
    {
        if (player == null)
        {
            player = GameObject.Find("Player");
        }
        rb = GetComponent<Rigidbody2D>();
        // Keeps the inspector speed, since a dive sets vert_speed to zero and the climb restores
        // it.
        dflt_vert_speed = vert_speed;
        wallmask = LayerMask.GetMask("Wall");
    }

    /// <summary>
    /// Horizontal velocity of plus or minus horiz_speed, fixed at the start of each dive.
    /// </summary>
    private float curr_x_dir;

    private void OnEnable()
    {
        // Each enable starts a fresh dive toward the player's current side.
        descending = true;
        curr_x_dir = GetCurrXDir();
    }

    private void OnDisable()
    {
        rb.linearVelocity = Vector3.zero;
        descending = false;
    }

    // Update is called once per frame
    void Update()
    {
        


        if (descending) 
        {
            rb.linearVelocity = new Vector2(curr_x_dir, -vert_speed);
            // make dwindle at player height.
            if (transform.position.y <= player.transform.position.y - floatingRange[0]) 
            {
                // The fall stops floatingRange[0] below the player, e.g. at y 2.8 for a player at
                // y 3; the zero takes effect on the next frame.
                vert_speed = 0;
            }

            // go back up if player passed this position horizontally or player has risen above.
            if (Mathf.Sign(player.transform.position.x - transform.position.x) != Mathf.Sign(curr_x_dir)
                || player.transform.position.y - floatingRange[1] > transform.position.y) 
            {
                // Diving right from x 0, a player who moves to x -1 flips the sign and ends the
                // dive; so does a player more than floatingRange[1] above.
                descending = false;
                comebacking = true;
                pauseTimeCounter = 0;
                return;
            }
        }
        else if(comebacking) 
        {
            vert_speed = dflt_vert_speed;
            rb.linearVelocity = new Vector2(curr_x_dir, vert_speed);
            // The climb ends once a Wall lies within one unit along transform.up.
            if(Physics2D.Raycast(transform.position, transform.up, Mathf.Infinity, wallmask).distance < 1)
            {
                comebacking = false;
                return;
            }
        }
        else
        {
            // Paused: held still for pauseSec, then the next dive takes the player's side at that
            // moment.
            rb.linearVelocity = Vector3.zero;
            pauseTimeCounter += Time.deltaTime;
            if(pauseTimeCounter >= pauseSec)
            {
                descending = true;
                curr_x_dir = GetCurrXDir();
            }
        }
    }

    [SerializeField]
    bool comebacking;

    /// <summary>
    /// Only the sign comes from the player's side; the size is always horiz_speed.
    /// </summary>
    float GetCurrXDir() 
    { return horiz_speed * Mathf.Sign((player.transform.position.x - transform.position.x)); }
}
