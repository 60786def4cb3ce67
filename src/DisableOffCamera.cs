/*
 * Switches the listed scripts and the sprite renderer off while the object is outside a square of
 * disableDistance around the main camera, and back on when it returns. Update compares the cached
 * state with the distance test and calls SetActive only when the two differ, so the components are
 * not set every frame.
 */
using UnityEngine;

public class DisableOffCamera : MonoBehaviour
{
    [SerializeField]
    private float disableDistance = 8f;
    [SerializeField]
    private MonoBehaviour[] disableScripts;
    [SerializeField]
    private SpriteRenderer spriteRenderer;

    private bool isActive = true;

    private void Update()
    {
        if(isActive != CheckActive())
        {
            isActive = !isActive;
            SetActive(isActive);
        }
    }

    private bool CheckActive()
    {
        Transform cam = Camera.main.transform;
        Transform obj = transform;

        float dX = Mathf.Abs(cam.position.x - obj.position.x);
        float dY = Mathf.Abs(cam.position.y - obj.position.y);

        // Strict less-than: at exactly disableDistance on either axis the object counts as
        // off-camera.
        return dX < disableDistance && dY < disableDistance;
    }

    private void SetActive(bool active)
    {
        foreach (MonoBehaviour script in disableScripts)
        {
            script.enabled = active;
        }
        if(spriteRenderer != null)
        {
            spriteRenderer.enabled = active;
        }
    }
}
