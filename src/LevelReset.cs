/*
 * When touched by the player or a cube, fires the shared resetLevel event with the camera's active
 * room, which every listening reset component then handles.
 */
using UnityEngine;
using UnityEngine.Events;

public class LevelReset : MonoBehaviour
{
    public static UnityEvent<RoomData> resetLevel = new UnityEvent<RoomData>();

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") || other.CompareTag("Cube"))
        {
            RoomData data = Camera.main.GetComponent<CamFollowPlayer>().activeRoom;

            resetLevel.Invoke(data);
        }
    }
}
