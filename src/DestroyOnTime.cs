/*
 * Destroys its object destroyTime seconds after Start, first silencing any AudioOnDestroy so the
 * timed removal plays no sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyOnTime : MonoBehaviour
{
    public float destroyTime;
    
    void Start()
    {
        StartCoroutine(DestroyRoutine());   
    }

    IEnumerator DestroyRoutine()
    {
        yield return new WaitForSeconds(destroyTime);
        AudioOnDestroy audio = GetComponent<AudioOnDestroy>();
        if(audio != null)
        {
            // Cleared before Destroy because AudioOnDestroy checks this flag in its OnDestroy.
            audio.playClip = false;
        }
        Destroy(gameObject);
    }
}
