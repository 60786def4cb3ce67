/*
 * Per-room camera data: size, music, and a rectangle from cameraMin to cameraMax that the view
 * must stay inside. GetBoundPosition clamps a point so that a view of the given orthographic size
 * fits within that rectangle.
 */
using UnityEngine;

public class RoomData : MonoBehaviour
{
    public GameObject room;
    public float cameraSize = 7.5f;
    public AudioClip music;
    public Transform cameraMin;
    public Transform cameraMax;
    public Transform spawnPosition;

    public void BoundMainCamera()
    {
        // Moves the main camera into the room for this room's size; the camera's size itself is
        // left unchanged.
        Camera.main.transform.position = GetBoundPosition(cameraSize);
    }

    public Vector3 GetBoundPosition(float size = 7.5f)
    {
        Transform cameraPos = Camera.main.transform;
        float width = size * Camera.main.aspect;
        // The half-width is size times aspect; size 7.5 at 16:9 gives 13.33, so x stays 13.33
        // inside each edge.
        float x = Mathf.Clamp(cameraPos.position.x, cameraMin.position.x + width, cameraMax.position.x - width);
        float y = Mathf.Clamp(cameraPos.position.y, cameraMin.position.y + size, cameraMax.position.y - size);
        return new Vector3(x, y, cameraPos.position.z);
    }

    public Vector3 GetBoundPosition(Vector3 pos, float size = 7.5f)
    {
        float width = size * Camera.main.aspect;
        // The same clamp applied to a given point, keeping its z; Door uses it for targets away
        // from the camera.
        float x = Mathf.Clamp(pos.x, cameraMin.position.x + width, cameraMax.position.x - width);
        float y = Mathf.Clamp(pos.y, cameraMin.position.y + size, cameraMax.position.y - size);
        return new Vector3(x, y, pos.z);
    }
}
