/*
 * A door between two rooms, made of a three-block barrier and a trigger. Bullets open the barrier
 * for a short time, five missile hits open it for good, and a button door stays open while its
 * GetPower is powered. Start finds the blocks by raycast and caches the player's components in
 * static fields that every door shares. When the player touches the trigger, RoomTransfer takes
 * away control, walks the player into the doorway and pans the camera from room1 to room2. It then
 * hands the camera to room2 and deactivates room1, while the static inTransfer flag blocks a
 * second transfer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Door : MonoBehaviour
{
    /// <summary>
    /// Chooses what opens the barrier: bullet hits, missile hits, or the power state of a GetPower
    /// on this object.
    /// </summary>
    private enum DoorType { Bullet, Missile, Button };

    /// <summary>
    /// The door on the other side of the same doorway; bullet and missile openings are applied to
    /// it as well.
    /// </summary>
    [SerializeField]
    private Door pair;
    [Space(10f)]
    [SerializeField]
    private DoorType doorType;
    [Space(10f)]
    [SerializeField]
    private RoomData room1;
    [SerializeField]
    private RoomData room2;
    [Space(10f)]
    [SerializeField]
    private float openDelay;
    [SerializeField]
    private float zoomTime = 0.3f;
    [SerializeField]
    private float playerMoveTime;
    [SerializeField]
    private float transferTime;
    /// <summary>
    /// When true, the blocks are sought to the left of the trigger and the transfer walks the
    /// player to the right; when false, the reverse.
    /// </summary>
    [SerializeField]
    private bool isRight;
    private bool isDoorActive = true;
    private GameObject doorTop;
    private GameObject doorMiddle;
    private GameObject doorBottom;
    private GetPower power;
    private bool lastPower;
    /// <summary>
    /// Missile hits counted while the barrier is shut; the fifth opens it.
    /// </summary>
    private int missileCount;

    /// <summary>
    /// Static, so only one transfer can run at a time across all doors.
    /// </summary>
    private static bool inTransfer;
    private static Transform player;
    /// <summary>
    /// Set by the first door to reach Start, which caches the player components below for every
    /// door.
    /// </summary>
    public static bool assignedPlayer;
    private static PlayerDirection playerDirection;
    private static PlayerRun playerRun;
    private static PlayerStates playerStates;
    private static PlayerJump playerJump;
    private static PlayerWeapon playerWeapon;

    private void Awake()
    {
        // Parented under room1's room object, so deactivating that room also deactivates this
        // door.
        transform.parent = room1.room.transform;
    }

    private void Start()
    {
        // Three rays of length one from the trigger, one unit above, level and one unit below, on
        // the Door layer; each is expected to hit one block of the barrier.
        Vector2 dir = isRight ? Vector2.left : Vector2.right;
        Vector2 pos = transform.position;
        LayerMask doorMask = LayerMask.GetMask("Door");
        doorTop = Physics2D.Raycast(pos + Vector2.up, dir, 1f, doorMask).transform.gameObject;
        doorMiddle = Physics2D.Raycast(pos, dir, 1f, doorMask).transform.gameObject;
        doorBottom = Physics2D.Raycast(pos - Vector2.up, dir, 1f, doorMask).transform.gameObject;
        doorTop.SetActive(isDoorActive);
        doorMiddle.SetActive(isDoorActive);
        doorBottom.SetActive(isDoorActive);

        // Reparented so the blocks move with the door and go inactive along with room1.
        doorTop.transform.parent = transform;
        doorMiddle.transform.parent = transform;
        doorBottom.transform.parent = transform;

        // Do only once
        if (!assignedPlayer)
        {
            // The player comes from the camera's CamFollowPlayer; jump and weapon live on child
            // objects.
            player = Camera.main.GetComponent<CamFollowPlayer>().player;
            playerDirection = player.GetComponent<PlayerDirection>();
            playerRun = player.GetComponent<PlayerRun>();
            playerStates = player.GetComponent<PlayerStates>();
            playerJump = player.GetComponentInChildren<PlayerJump>();
            playerWeapon = player.GetComponentInChildren<PlayerWeapon>();
            assignedPlayer = true;
        }

        // Only button doors read GetPower; lastPower seeds the change test in Update.
        if(doorType == DoorType.Button)
        {
            power = GetComponent<GetPower>();
            lastPower = power.powered;
        }
    }
    private void Update()
    {
        if (doorType == DoorType.Button)
        {
            // Acts only on a change: powered opens the barrier, unpowered shuts it.
            if(lastPower != power.powered)
            {
                lastPower = power.powered;
                SetDoorActive(!lastPower);
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Bullet") || other.CompareTag("PortalBullet"))
        {
            if (doorType == DoorType.Bullet && isDoorActive)
            {
                // Run on DoorManager rather than this door, because a coroutine stops when its
                // object is deactivated, and this door goes inactive with room1.
                DoorManager.Instance.StartCoroutine(DoorOpen());
                if (pair)
                {
                    DoorManager.Instance.StartCoroutine(pair.DoorOpen());
                }
            }
        }

        if (other.CompareTag("Missile") && doorType == DoorType.Missile && isDoorActive)
        {
            // Hits count only while the barrier is shut; the fifth opens this door and its pair,
            // which then stay open.
            missileCount++;
            if(missileCount >= 5)
            {
                SetDoorActive(false);
                if (pair)
                {
                    pair.SetDoorActive(false);
                }
            }
        }

        // Every door's trigger starts a transfer, whatever its type, unless a transfer is already
        // running.
        if (other.CompareTag("Player") && !inTransfer)
        {
            StartCoroutine(RoomTransfer());
        }
    }

    public void SetDoorActive(bool active)
    {
        isDoorActive = active;
        // The blocks are found in Start, so an earlier call only records the flag, and Start
        // applies it when it sets them active.
        if (doorTop && doorMiddle && doorBottom)
        {
            doorTop.SetActive(active);
            doorMiddle.SetActive(active);
            doorBottom.SetActive(active);
        }
    }

    private void SetPlayerActive(bool active)
    {
        playerDirection.enabled = active;
        playerRun.enabled = active;
        playerStates.enabled = active;
        playerJump.enabled = active;
        playerWeapon.enabled = active;
    }
    public IEnumerator DoorOpen()
    {
        // While open, isDoorActive is false, so further bullets do not restart the timer.
        SetDoorActive(false);
        yield return new WaitForSeconds(openDelay);
        SetDoorActive(true);
    }
    private IEnumerator RoomTransfer()
    {
        // Set first, so no other door can start a transfer while this one runs.
        inTransfer = true;
        // Room2 is switched on first so it is drawn during the pan.
        room2.room.SetActive(true);
        PortalManager.OPortalActive = false;
        PortalManager.BPortalActive = false;

        CamFollowPlayer camFollow = Camera.main.gameObject.GetComponent<CamFollowPlayer>();
        // Following is turned off so that only this coroutine moves the camera until the handoff
        // at the end.
        camFollow.activeRoom = null;
        camFollow.followPlayer = false;

        Transform player = camFollow.player;

        Vector3 dir = isRight ? Vector3.right : Vector3.left;

        Vector3 playerPos1 = player.position;
        // The player walks to half a unit past the door, then to two and a half units past it,
        // keeping its height; with isRight and a door at x 10, that is x 10.5, then 12.5.
        Vector3 playerPos2 = transform.position + 0.5f * dir;
        Vector3 playerPos3 = transform.position + 2.5f * dir;
        playerPos2.y = playerPos1.y;
        playerPos3.y = playerPos1.y;

        SetPlayerActive(false);

        float time = 0f;

        // Lerp clamps t to one, so on the last frame, when time passes playerMoveTime, the player
        // lands exactly on playerPos2.
        while (time < playerMoveTime)
        {
            time += Time.deltaTime;
            float t = time / playerMoveTime;
            Vector3 playerPos = Vector3.Lerp(playerPos1, playerPos2, t);
            player.position = playerPos;
            yield return null;
        }

        Vector3 camStartPos = Camera.main.transform.position;
        // Camera targets for size 7.5, clamped into each room's bounds around a point one unit
        // below the door, so the pan runs from inside room1 to inside room2.
        Vector3 doorEnterPos = room1.GetBoundPosition(transform.position - Vector3.up, 7.5f);
        doorEnterPos.z = Camera.main.transform.position.z;
        Vector3 doorExitpos = room2.GetBoundPosition(transform.position - Vector3.up, 7.5f);
        doorExitpos.z = Camera.main.transform.position.z;

        time = 0f;

        // First zoom: from room1's size to the fixed 7.5, while the camera moves to room1's
        // door-side target.
        float startSize = room1.cameraSize;
        float endSize = 7.5f;

        while (time < zoomTime)
        {
            time += Time.deltaTime;
            float t = time / zoomTime;
            float cameraSize = Mathf.Lerp(startSize, endSize, t);
            Vector3 camPos = Vector3.Lerp(camStartPos, doorEnterPos, t);
            Camera.main.orthographicSize = cameraSize;
            Camera.main.transform.position = camPos;
            yield return null;
        }

        time = 0f;

        // The camera pans across while the player is pinned to playerPos2 every frame.
        while (time < transferTime)
        {
            time += Time.deltaTime;
            float t = time / transferTime;
            Vector3 camPos = Vector3.Lerp(doorEnterPos, doorExitpos, t);
            Camera.main.transform.position = camPos;
            player.position = playerPos2;
            yield return null;
        }

        time = 0f;

        startSize = 7.5f;
        endSize = room2.cameraSize;
        // After the pan the camera sits at doorExitpos, so this clamps that point into room2 at
        // room2's own size.
        Vector3 camEndPos = room2.GetBoundPosition(endSize);

        while (time < zoomTime)
        {
            time += Time.deltaTime;
            float t = time / zoomTime;
            float cameraSize = Mathf.Lerp(startSize, endSize, t);
            Vector3 camPos = Vector3.Lerp(doorExitpos, camEndPos, t);
            Camera.main.orthographicSize = cameraSize;
            Camera.main.transform.position = camPos;
            yield return null;
        }

        time = 0f;

        while (time < playerMoveTime)
        {
            time += Time.deltaTime;
            float t = time / playerMoveTime;
            Vector3 playerPos = Vector3.Lerp(playerPos2, playerPos3, t);
            player.position = playerPos;
            yield return null;
        }

        // Control returns only after the player has walked on to playerPos3.
        SetPlayerActive(true);

        camFollow.activeRoom = room2;
        camFollow.followPlayer = true;
        inTransfer = false;
        // Room1 is deactivated last, which also hides this door and its blocks, since they sit
        // under room1.
        room1.room.SetActive(false);

        AudioSource camAudio = Camera.main.GetComponent<AudioSource>();
        // The music restarts only when room2's clip differs, so rooms that share a track play on
        // without a break.
        if(camAudio.clip != room2.music)
        {
            camAudio.clip = room2.music;
            camAudio.Play();
        }
    }
}
