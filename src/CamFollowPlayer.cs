using UnityEngine;

/// <summary>
/// The main camera's script: keeps the player at the centre of the view, inside the active room.
/// </summary>
public class CamFollowPlayer : MonoBehaviour
{
    public Transform player;

    /// <summary>
    /// Null while Door moves the camera from one room to the next.
    /// </summary>
    public RoomData activeRoom;

    public bool followPlayer = true;

    void Update()
    {
        if (followPlayer && activeRoom != null)
        {
            // The camera keeps its own z, so the player stays in front of it.
            transform.position = new Vector3(player.position.x, player.position.y, transform.position.z);
            activeRoom.BoundMainCamera();
        }
    }
}
