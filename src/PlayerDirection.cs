/*
 * Picks the player's sprite each frame from a small animation state machine. Update reads
 * horizontal input to set moving and flip the transform, and chooses a sprite sheet from inventory
 * and weapon mode. It then rebuilds the three walk cycles from that sheet and runs the handler for
 * the current state. Handlers switch states through ChangeState and call the new handler at once,
 * so the right sprite shows that same frame. The jump, land, fall and shoot events drive the
 * remaining transitions, and stateTime times the frames within a state.
 */
using UnityEngine;

public class PlayerDirection : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public PlayerSpriteSheet normalSheet;
    public PlayerSpriteSheet missileSheet;
    public PlayerSpriteSheet godSheet;
    public PlayerSpriteSheet portalO;
    public PlayerSpriteSheet portalB;
    /// <summary>
    /// Set by SelectSpriteSheet at the top of every Update, before any state handler reads it.
    /// </summary>
    private PlayerSpriteSheet sheet;
    private Rigidbody2D rigid;
    private PlayerInventory playerInventory;
    private PlayerWeapon playerWeapon;


    [HideInInspector] public bool lookingUp;
    [HideInInspector] public bool facingRight = true;
    [HideInInspector] public bool moving;
    /// <summary>
    /// Stays true while rising. It is cleared for the rest of a descent once the player looks up
    /// while falling in SpinJumping.
    /// </summary>
    private bool spinning = true;


    [HideInInspector] public PlayerState state;
    /// <summary>
    /// Seconds since the last ChangeState that reset it. resetValue lets a caller start partway
    /// into a state.
    /// </summary>
    private float stateTime;
    /// <summary>
    /// Never assigned, so the StopCoroutine in ChangeState does not run.
    /// </summary>
    private Coroutine activeRoutine;
    
    /// <summary>
    /// The y position when the jump event fired. SpinJumping drops to Falling once the player is
    /// falling and below one unit above it.
    /// </summary>
    private float jumpStartHeight;
    /// <summary>
    /// Time.time of the last shot. WalkingShoot reverts 0.3 s after it, and SpinJumping holds the
    /// plain jump pose for 0.1 s after it.
    /// </summary>
    private float shootTime;

    public enum PlayerState {
        Standing,
        Walking,
        WalkingShoot,
        Jumping,
        JumpingForward,
        JumpingUpward,
        SpinJumping,
        Falling,
    }

    /// <summary>
    /// Each cycle has three frames, the third being a jump-begin pose. They are rebuilt every
    /// Update from the current sheet, so a sheet change shows at once.
    /// </summary>
    private Sprite[] walkingSprites;
    private Sprite[] walkingForwardSprites;
    private Sprite[] walkingUpwardSprites;

    private void Start() {
        rigid = GetComponent<Rigidbody2D>();
        playerInventory = GetComponent<PlayerInventory>();
        playerWeapon = GetComponentInChildren<PlayerWeapon>();
        

    }

    /// <summary>
    /// The PlayerJump events are static, so subscribing here and removing in OnDisable keeps them
    /// from calling a disabled component.
    /// </summary>
    private void OnEnable() {
        PlayerJump.playerJump.AddListener(PlayerJumpChange);
        PlayerJump.playerLand.AddListener(PlayerLandChange);
        PlayerJump.playerFall.AddListener(PlayerFallChange);
        PlayerWeapon.playerShoot.AddListener(PlayerShootChange);

    }

    private void OnDisable() {
        PlayerJump.playerJump.RemoveListener(PlayerJumpChange);
        PlayerJump.playerLand.RemoveListener(PlayerLandChange);
        PlayerJump.playerFall.RemoveListener(PlayerFallChange);
        PlayerWeapon.playerShoot.RemoveListener(PlayerShootChange);
    }

    private void Update() {
        stateTime += Time.deltaTime;

        float xInput = Input.GetAxis("Horizontal");
        // Any non-zero axis value counts as moving, however small.
        if (xInput != 0) {
            moving = true;
        }
        else {
            moving = false;
        }
        
        // Flipping by scale mirrors the sprite and every child. Zero input leaves the facing as it
        // was.
        if (xInput < 0 && facingRight) {
            facingRight = false;
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (xInput > 0 && !facingRight) {
            facingRight = true;
            transform.localScale = Vector3.one;
        }

        SelectSpriteSheet();

        walkingSprites = new Sprite[]{sheet.walkApart, sheet.walkTogether, sheet.jumpBeginNone};
        walkingForwardSprites = new Sprite[]{sheet.walkApartForward, sheet.walkTogetherForward, sheet.jumpBeginForward};
        walkingUpwardSprites = new Sprite[]{sheet.walkApartUpward, sheet.walkTogetherUpward, sheet.jumpBeginUpward};

        switch (state) {
            case PlayerState.Standing:
                StandingState();
                break;
            case PlayerState.Walking:
                WalkingState();
                break;
            case PlayerState.WalkingShoot:
                WalkingShootState();
                break;
            case PlayerState.Jumping:
                JumpingState();
                break;
            case PlayerState.JumpingForward:
                JumpingForwardState();
                break;
            case PlayerState.JumpingUpward:
                JumpingUpwardState();
                break;
            case PlayerState.SpinJumping:
                SpinJumpingState();
                break;
            case PlayerState.Falling:
                FallingState();
                break;
        }
    }

    /// <summary>
    /// Owning the portal gun overrides the bullet/missile choice. Without it, shoot_bullets false
    /// selects the missile sheet.
    /// </summary>
    public void SelectSpriteSheet() {
        if (playerInventory.hasPortal) {
            if (playerWeapon.portalMode == PortalPistolMode.Orange) {
                sheet = portalO;
            }
            else {
                sheet = portalB;
            }
        }
        else {
            if (playerWeapon.shoot_bullets) {
                sheet = normalSheet;
            }
            else {
                sheet = missileSheet;
            }
        }
    }

    /// <summary>
    /// Passing resetTimer false keeps stateTime running, so a walk cycle keeps its phase when
    /// switching between Walking and WalkingShoot.
    /// </summary>
    public void ChangeState(PlayerState newState, bool resetTimer = true, float resetValue = 0) {
        state = newState;
        if (resetTimer) {
            stateTime = resetValue;
        }
        if (activeRoutine != null) {
            StopCoroutine(activeRoutine);
        }
    }

    private void StandingState() {
        lookingUp = Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W);

        // The switch depends on horizontal velocity, not on input. Any sideways movement,
        // knockback included, starts walking.
        if (rigid.linearVelocityX != 0) {
            ChangeState(PlayerState.Walking);
            // Running the new handler now draws its sprite this frame instead of one frame of the
            // standing pose.
            WalkingState();
        }
        else {
            spriteRenderer.sprite = lookingUp ? sheet.standingUpward : sheet.standingForward;
        }
    }

    private void WalkingState() {
        lookingUp = Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W);
        
        if (rigid.linearVelocityX == 0) {
            ChangeState(PlayerState.Standing);
            StandingState();
            return;
        }

        if (lookingUp) {
            // For the first 0.025 s the standing pose shows. After that the frame index advances
            // every 0.05 s. At stateTime 0.12 the index is (int)2.4 % 3 = 2; at 0.16 it is 3 % 3 =
            // 0.
            if (stateTime < 0.025f) {
                spriteRenderer.sprite = sheet.standingUpward;
            }
            else {
                spriteRenderer.sprite = walkingUpwardSprites[(int)(stateTime * 20) % walkingUpwardSprites.Length];
            }
        }
        else {
            if (stateTime < 0.025f) {
                spriteRenderer.sprite = sheet.standingForward;
            }
            else {
                spriteRenderer.sprite = walkingSprites[(int)(stateTime * 20) % walkingSprites.Length];
            }
        }
    }

    private void WalkingShootState() {
        lookingUp = Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W);
        
        if (rigid.linearVelocityX == 0) {
            ChangeState(PlayerState.Standing);
            StandingState();
            return;
        }
        // Reverts 0.3 s after the last shot, keeping stateTime so the walk cycle carries on
        // without a jump in phase.
        if (Time.time - shootTime > 0.3f) {
            ChangeState(PlayerState.Walking, false);
            WalkingState();
            return;
        }
        

        if (lookingUp) {
            if (stateTime < 0.025f) {
                spriteRenderer.sprite = sheet.standingUpward;
            }
            else {
                spriteRenderer.sprite = walkingUpwardSprites[(int)(stateTime * 20) % walkingUpwardSprites.Length];
            }
        }
        else {
            if (stateTime < 0.025f) {
                spriteRenderer.sprite = sheet.standingForward;
            }
            else {
                // Uses the Forward frames while not looking up, unlike Walking's plain cycle.
                spriteRenderer.sprite = walkingForwardSprites[(int)(stateTime * 20) % walkingForwardSprites.Length];
            }
        }
    }

    private void JumpingState() {
        
        // Holding up moves to JumpingUpward. That state has no transition of its own, so it stays
        // until the land event.
        lookingUp = false;
        if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)) {
            ChangeState(PlayerState.JumpingUpward, false);
            JumpingUpwardState();
        }

        else if (stateTime > 0.05f) {
            spriteRenderer.sprite = sheet.jumpingNone;
        }
        else if (stateTime > 0.025f) {
            spriteRenderer.sprite = sheet.jumpBeginNone;
        }
        
    }

    private void JumpingForwardState() {
        
        lookingUp = false;
        if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)) {
            lookingUp = true;
            ChangeState(PlayerState.JumpingUpward, false);
            JumpingUpwardState();
        }

        else if (stateTime > 0.05f) {
            spriteRenderer.sprite = sheet.jumpingForward;
        }
        else if (stateTime > 0.025f) {
            spriteRenderer.sprite = sheet.jumpBeginForward;
        }
        
    }

    private void JumpingUpwardState() {
        
        lookingUp = true;

        if (stateTime > 0.05f) {
            spriteRenderer.sprite = sheet.jumpingUpward;
        }
        else if (stateTime > 0.025f) {
            spriteRenderer.sprite = sheet.jumpBeginUpward;
        }
        
    }

    private void SpinJumpingState() {
        // Holding any horizontal key rules out looking up during a spin.
        bool facingForward = Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D);
        // Once falling, looking up persists only if the player was already looking up. Otherwise
        // cancelFalling forces it off for the frame.
        bool lookingUpJump = rigid.linearVelocityY < 0 && lookingUp;
        bool cancelFalling = rigid.linearVelocityY < 0 && !lookingUp;
        lookingUp = (lookingUpJump || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)) && !facingForward && !cancelFalling;

        // Rising or at the apex re-arms the spin. While falling, the spin turns off once the
        // player looks up, and stays off.
        if (rigid.linearVelocityY >= 0) {
            spinning = true;
        }
        else {
            spinning = spinning && !lookingUp;
        }
        
        // True when falling after the spin was dropped and the player is no longer looking up,
        // i.e. having looked up and then released.
        bool spinCancel = (rigid.linearVelocityY < 0 && !spinning && !lookingUp);

        // The && binds first, so either condition alone switches to Falling. For example, after a
        // jump from y = 2, falling below y = 3 switches.
        if (transform.position.y < jumpStartHeight+1 && rigid.linearVelocityY < 0 || spinCancel) {
            ChangeState(PlayerState.Falling, false);
            FallingState();
        }
        else if (lookingUp) {
            spriteRenderer.sprite = sheet.jumpingUpward;
        }
        else {
            // Spin frames are indexed by Time.time, advancing every 0.05 s. The plain pose shows
            // for the first 0.13 s and within 0.1 s of a shot.
            if (stateTime > 0.13f && (Time.time - shootTime) > 0.1f) {
                spriteRenderer.sprite = sheet.spinSprites[(int)(Time.time * 20) % sheet.spinSprites.Length];
            }
            else {
                spriteRenderer.sprite = sheet.jumpingNone;
            }
        }
    }

    private void FallingState() {
        lookingUp = false;

        // For the first 0.05 s the previous sprite is kept.
        if (stateTime > 0.05f) {
            spriteRenderer.sprite = sheet.jumpingNone;
        }
    }

    /// <summary>
    /// Every airborne state returns to Standing. Standing then moves to Walking in its own handler
    /// if there is horizontal velocity.
    /// </summary>
    private void PlayerLandChange() {
        if (state == PlayerState.Jumping)
            ChangeState(PlayerState.Standing);
        if (state == PlayerState.JumpingForward)
            ChangeState(PlayerState.Standing);
        if (state == PlayerState.JumpingUpward)
            ChangeState(PlayerState.Standing);
        if (state == PlayerState.SpinJumping)
            ChangeState(PlayerState.Standing);
        if (state == PlayerState.Falling)
            ChangeState(PlayerState.Standing);
    }

    private void PlayerJumpChange() {
        // The height is recorded for every jump event, whatever the state. A jump from rest is
        // plain; jumps from either walking state spin.
        jumpStartHeight = transform.position.y;
        if (state == PlayerState.Standing)
            ChangeState(PlayerState.Jumping);
        if (state == PlayerState.Walking) {
            ChangeState(PlayerState.SpinJumping);
            lookingUp = false;
        }
        if (state == PlayerState.WalkingShoot)
            ChangeState(PlayerState.SpinJumping);
    }

    /// <summary>
    /// Shooting mid-jump switches to the forward pose without resetting the timer, so the
    /// jumping-pose timing carries over.
    /// </summary>
    private void PlayerShootChange() {
        shootTime = Time.time;
        if (state == PlayerState.Walking)
            ChangeState(PlayerState.WalkingShoot, false);
        if (state == PlayerState.Jumping)
            ChangeState(PlayerState.JumpingForward, false);
    }

    /// <summary>
    /// Leaving the ground without jumping only matters from the grounded states. Airborne states
    /// ignore it.
    /// </summary>
    private void PlayerFallChange() {
        if (state == PlayerState.Standing)
            ChangeState(PlayerState.Falling);
        if (state == PlayerState.Walking)
            ChangeState(PlayerState.Falling);
        if (state == PlayerState.WalkingShoot)
            ChangeState(PlayerState.Falling);
    }




    public bool IsLookingUp() {
        return lookingUp;
    }

    public bool IsLookingDown() {
        // Reads the keys directly each call rather than a stored flag.
        return Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S);
    }

    public bool IsFacingRight() {
        return facingRight;
    }

    /// <summary>
    /// Falling counts as jumping. PlayerJump's ground check and PlayerRun's knockback both rely on
    /// this.
    /// </summary>
    public bool IsJumping() {
        return state == PlayerState.Jumping || 
        state == PlayerState.JumpingUpward || 
        state == PlayerState.JumpingForward || 
        state == PlayerState.SpinJumping || 
        state == PlayerState.Falling;
    }

    public bool IsMoving() {
        return moving;
    }
}
