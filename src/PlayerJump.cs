/*
 * Handles jump input and ground detection, and raises static land, jump and fall events that
 * PlayerDirection animates from. Each Update circle-casts below the collider. A hit while
 * airborne, at least minJumpTime after the last jump, raises playerLand; a miss while grounded
 * raises playerFall. Pressing Z or Period on the ground raises playerJump, sets upward velocity
 * and starts a routine that ends the rise early when the key is released. Lava events swap
 * jumpPower between the lava value and the one captured in Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class PlayerJump : MonoBehaviour
{
    public static UnityEvent playerLand = new UnityEvent();
    public static UnityEvent playerJump = new UnityEvent();
    public static UnityEvent playerFall = new UnityEvent();

    
    [SerializeField] private float jumpPower = 15;
    [SerializeField] private float minJumpTime = 0.2f;

    public AudioSource jumpSource;
    [SerializeField] private float lava_jump_pwr = 10f;
    private float std_jump_pwr = 15f;

    private Rigidbody2D rigid;
    private Collider2D col;

    [HideInInspector] public bool grounded = true;
    private float lastJump;
    
    private Coroutine jumpVelocityRoutine;

    private PlayerDirection playerDirection;

    private void Awake() {
        rigid = GetComponentInParent<Rigidbody2D>();
        playerDirection = GetComponentInParent<PlayerDirection>();
        col = GetComponent<Collider2D>();

        // Stops the variable-height routine on landing, so it cannot zero vertical velocity
        // afterwards.
        playerLand.AddListener(() => {
            if (jumpVelocityRoutine != null) {
                StopCoroutine(jumpVelocityRoutine);
            }
        });

        // Captures the inspector value so LeftLavaNormal can restore it.
        std_jump_pwr = jumpPower;

        LavaLogic.InLava.AddListener(InLavaSlow);
        LavaLogic.LeftLava.AddListener(LeftLavaNormal);
    }

    private void OnDestroy() {
        // The lava events are static and outlive this object.
        LavaLogic.InLava.RemoveListener(InLavaSlow);
        LavaLogic.LeftLava.RemoveListener(LeftLavaNormal);
    }

    private void Update() {
        Vector2 newVelocity = rigid.linearVelocity;

        // Grounded logic
        if (IsGrounded()) {
            // The minJumpTime check keeps the cast, which may still touch the ground just after
            // takeoff, from counting as a landing.
            if (!grounded && Time.time-lastJump > minJumpTime) {
                playerLand.Invoke();
                grounded = true;
            }
        }
        else {
            if (grounded) {
                playerFall.Invoke();
            }
            grounded = false;
        }

        // Jumping logic
        if (Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Period)) {
            if (grounded) {
                playerJump.Invoke();
                grounded = false;
                newVelocity.y = jumpPower;
                lastJump = Time.time;
                jumpVelocityRoutine = StartCoroutine(JumpVelocityRoutine());
                jumpSource.Play();
            }
        }

        // The x read at the top is written back unchanged; only y may differ.
        rigid.linearVelocity = newVelocity;
    }

    private bool IsGrounded() {
        // Ground checks are skipped while rising in a jump state, and for 0.2 s after a portal
        // teleport.
        if (playerDirection.IsJumping() && rigid.linearVelocityY > 0)
            return false;
        if (PortalManager.Instance.lastTeleport + 0.2f > Time.time)
            return false;

        float reductionAmount = 0.1f;
        // The circle is narrower than the collider and cast slightly past its bottom. Extents of
        // (0.5, 1) give radius 0.4 and distance 1.1.
        float width = col.bounds.extents.x - reductionAmount;
        float height = col.bounds.extents.y + reductionAmount;

        // Only Wall and Door layers count as ground.
        LayerMask layer = LayerMask.GetMask("Wall", "Door");

        Debug.DrawLine(col.bounds.center, col.bounds.center + Vector3.down * (col.bounds.extents.y + col.bounds.extents.x));

        return Physics2D.CircleCast(col.bounds.center, width, Vector2.down, height, layer);
    }

    

    private IEnumerator JumpVelocityRoutine() {
        float elapsedTime = 0;
        // During the first minJumpTime any downward velocity is replaced with 0.5, so every jump
        // rises for at least that long.
        while (elapsedTime < minJumpTime) {
            elapsedTime += Time.deltaTime;
            if (rigid.linearVelocityY < 0)
                rigid.linearVelocityY = 0.5f;
            yield return null;
        }
        // After that, the rise continues only while the key is held and velocity is not negative.
        while (rigid.linearVelocityY >= 0 && 
            (Input.GetKey(KeyCode.Z) || Input.GetKey(KeyCode.Period))) {
            yield return null;
        }
        
        // Zeroing the vertical velocity on release cuts a short tap into a low jump.
        rigid.linearVelocityY = 0;
        
    }

    private void InLavaSlow() {
        jumpPower = lava_jump_pwr;
    }

    private void LeftLavaNormal() {
        jumpPower = std_jump_pwr;
    }
}
