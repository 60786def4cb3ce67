/*
 * Plays the clip once at the main camera's position when the object starts.
 */
using UnityEngine;

public class AudioOnStart : MonoBehaviour
{
    public AudioClip clip;

    void Start()
    {
        AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position);
    }
}
