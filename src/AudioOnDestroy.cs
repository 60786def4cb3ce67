using UnityEngine;

public class AudioOnDestroy : MonoBehaviour
{
    /// <summary>
    /// DestroyOnTime clears this so expiring objects stay silent.
    /// </summary>
    [HideInInspector]
    public bool playClip = true;
    public AudioClip clip;

    private void OnDestroy()
    {
        // Not while the scene unloads: the camera may be gone, and the sound would outlive it.
        if (playClip && gameObject.scene.isLoaded)
        {
            // PlayClipAtPoint makes its own temporary source, so the clip outlives this object.
            AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position);
        }
    }
}
