/*
 * Drives a spawned enemy through three phases in one coroutine. After startDelay it rises until it
 * is within slowDistance below the player, then eases its rise to zero over slowTime, then charges
 * sideways forever.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZebTarget : MonoBehaviour
{
    [SerializeField]
    float startDelay;

    [SerializeField]
    float riseSpeed;

    [SerializeField]
    float chargeSpeed;

    [SerializeField]
    float slowDistance;

    [SerializeField]
    float slowTime;

    Transform player;

    void Start()
    {
        player = Camera.main.GetComponent<CamFollowPlayer>().player;

        StartCoroutine(ZebRoutine());
    }

    IEnumerator ZebRoutine()
    {
        yield return new WaitForSeconds(startDelay);

        while (transform.position.y + slowDistance < player.position.y)
        {
            transform.position += riseSpeed * Time.deltaTime * Vector3.up;
            yield return null;
        }

        float deccelTime = Time.time;

        while (Time.time < deccelTime + slowTime)
        {
            // t falls linearly from 1 to 0. For example, with a slowTime of 0.5 and 0.25 s
            // elapsed, t is 0.5 and the enemy rises at half riseSpeed.
            float t = 1 - (Time.time - deccelTime) / slowTime;

            float effectiveRiseSpeed = riseSpeed * t;

            transform.position += effectiveRiseSpeed * Time.deltaTime * Vector3.up;
            yield return null;
        }

        while (true)
        {
            // With a scale of 1 the enemy moves along -right, toward a player on the left. A scale
            // of -1 reverses the direction.
            transform.position -= transform.right * chargeSpeed * Time.deltaTime * transform.localScale.x;
            yield return null;
        }
    }
}
