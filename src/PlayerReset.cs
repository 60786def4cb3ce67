/*
 * On a level reset, moves the player to the active room's spawn point, clears the looking-up and
 * moving flags, sets the state to Falling, and releases any held cube. No snapshot is taken,
 * because the target position comes from the RoomData passed with the event.
 */
using UnityEngine;

public class PlayerResetInfo : ResetInfo
{
    
}

public class PlayerReset : MonoBehaviour, IReset<PlayerResetInfo>
{
    public PlayerResetInfo info { get; set; } = new PlayerResetInfo();

    void OnEnable()
    {
        AddResetListener();
    }

    void OnDisable()
    {
        RemoveResetListener();
    }

    void Start()
    {
        AssignResetInfo();
    }

    public void AddResetListener()
    {
        LevelReset.resetLevel.AddListener(ApplyResetInfo);
    }

    public void RemoveResetListener()
    {
        LevelReset.resetLevel.RemoveListener(ApplyResetInfo);
    }

    public void AssignResetInfo()
    {
        
    }

    public void ApplyResetInfo(RoomData data)
    {
        transform.position = data.spawnPosition.position;

        PlayerDirection direction = GetComponent<PlayerDirection>();

        direction.lookingUp = false;
        direction.moving = false;

        direction.state = PlayerDirection.PlayerState.Falling;

        GrabCube grab = GetComponent<GrabCube>();

        // The released cube becomes nearCube again and gets its colliders back. Unlike the drop in
        // GrabCube, it keeps its held position and its heldSize scale.
        grab.nearCube = grab.heldCube;

        if (grab.heldCube)
        {
            Collider2D[] colliders = grab.heldCube.GetComponents<Collider2D>();

            foreach (var collider in colliders)
            {
                collider.enabled = true;
            }
        }

        grab.heldCube = null;
        grab.hasHeldCube = false;
    }
}
