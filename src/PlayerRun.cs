/*
 * Sets the player's horizontal velocity from input each frame. During a spin jump it uses
 * spinInput, eased in FixedUpdate toward the last non-zero input, so turning mid-spin is gradual.
 * After a PlayerHit it blends velocity toward the input target instead of replacing it. This lasts
 * until 0.2 s have passed and the player is not airborne. Lava events swap the speed.
 */
using UnityEngine;

public class PlayerRun : MonoBehaviour
{
    public float movementSpeed = 5;
    private float std_mov_spd = 5;

    public float lava_mov_spd = 2f;

    private Rigidbody2D rigid;
    public float spinBlend = 0.2f;

    private float lastXInput;
    private float spinInput;

    private PlayerDirection playerDirection;

    [HideInInspector] public bool knockback;
    [HideInInspector] public float knockbackTime;
    
    void Start()
    {
        rigid = GetComponent<Rigidbody2D>();
        playerDirection = GetComponent<PlayerDirection>();
        PlayerHealth.PlayerHit.AddListener(StartKnockback);
        std_mov_spd = movementSpeed;

        LavaLogic.InLava.AddListener(InLavaSlow);
        LavaLogic.LeftLava.AddListener(LeftLavaNormal);
    }

    private void OnDestroy() {
        // The events are static and outlive this object.
        PlayerHealth.PlayerHit.RemoveListener(StartKnockback);
        LavaLogic.InLava.RemoveListener(InLavaSlow);
        LavaLogic.LeftLava.RemoveListener(LeftLavaNormal);
    }

    private void FixedUpdate() {
        // Exponential smoothing: with spinBlend 0.2, going from 0 toward 1 gives 0.2, 0.36, 0.488
        // over successive physics steps.
        spinInput = (1 - spinBlend) * spinInput + spinBlend * lastXInput;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 newVelocity = rigid.linearVelocity;

        float xInput = Input.GetAxis("Horizontal");
        // Keeping the last non-zero direction means releasing the keys mid-spin keeps drifting the
        // same way.
        lastXInput = xInput == 0 ? lastXInput : xInput;
        
        float xVelocity = 0f;
        if (playerDirection.state == PlayerDirection.PlayerState.SpinJumping) {
            xVelocity = spinInput * movementSpeed;
        }
        else {
            xVelocity = xInput * movementSpeed;
        }

        // Knockback ends only after 0.2 s and once the player is no longer in an airborne state.
        if (knockback && Time.time - knockbackTime > 0.2f && !playerDirection.IsJumping()) {
            knockback = false;
        }
        
        if (knockback) {
            // Each frame closes 10% of the gap to the target, or only 2% within 0.4 s of a
            // teleport so carried momentum fades more slowly.
            float lerpWeight = (Time.time - PortalManager.Instance.lastTeleport < 0.4f) ? 0.02f : 0.1f;
            newVelocity.x = Mathf.Lerp(newVelocity.x, xVelocity, lerpWeight);
        }
        else {
            newVelocity.x = xVelocity;
        }

        rigid.linearVelocity = newVelocity;
    }

    private void StartKnockback() {
        knockback = true;
        knockbackTime = Time.time;
    }

    private void InLavaSlow() {
        movementSpeed = lava_mov_spd;
    }

    private void LeftLavaNormal() {
        movementSpeed = std_mov_spd;
    }
}
