/*
 * Keeps one instance that shakes its own transform for a given time when Shake is called from
 * anywhere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenShakeEffect : MonoBehaviour
{
    public static ScreenShakeEffect instance;
    void Start()
    {
        if (instance != null && instance != this) { 
            Destroy(this);
            return;
        }
        instance = this;
    }
    public static void Shake(float duration, float radius) {
        instance.StartCoroutine(instance.ShakeEffect(duration, radius));    
    }
    /// <summary>
    /// On each frame the local position jumps to a random point, radius away from the origin, on
    /// all three axes. It ends at the local origin, whatever it was before.
    /// </summary>
    public IEnumerator ShakeEffect(float duration, float radius) {
        for (var t = 0f; t < duration; t += Time.deltaTime)
        {
            transform.localPosition = Random.onUnitSphere * radius;
            yield return null;
        }
        transform.localPosition = Vector3.zero;
    } 
}
