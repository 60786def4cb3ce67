/*
 * An enemy that hangs still until the player is within diveRange horizontally. It then dives down
 * and toward the player. On hitting a Wall-tagged trigger, it waits explodeDelay seconds, removes
 * itself and fires four shots. The diving and hasDove flags go idle, then diving, then done, so it
 * dives only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkreeDive : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances: the first to start finds the object named Player, and later ones
    /// reuse it.
    /// </summary>
    static private GameObject player;

    [SerializeField]
    float diveRange = 2.0f;

    [SerializeField]
    float diveSpeed = 4.0f;

    [SerializeField]
    float sideSpeed = 1.5f;

    [SerializeField]
    private bool diving;

    [SerializeField]
    private bool hasDove;

    [Space(10)]

    [SerializeField]
    float explodeDelay = 2.0f;

    [SerializeField]
    float shotAngle = 70.0f;

    [SerializeField]
    float shotSpeed = 16.0f;

    [SerializeField]
    float diveSpriteDelay = 0.05f;

    [SerializeField]
    GameObject shotPrefab;

    [Space(10)]

    [SerializeField]
    SpriteFlip spriteFlip;

    Rigidbody2D rigid;

    void Start()
    {
        if (player == null)
        {
            player = GameObject.Find("Player");
        }

        rigid = GetComponent<Rigidbody2D>();
    }

    private void OnDisable()
    {
        rigid.linearVelocity = Vector3.zero;
    }

    void Update()
    {
        float xDist = player.transform.position.x - transform.position.x;

        if (Mathf.Abs(xDist) < diveRange && !hasDove)
        {
            diving = true;

            spriteFlip.flipDelay = diveSpriteDelay;
        }

        if (diving)
        {
            // Sign gives ±1, so sideways speed is always sideSpeed whatever the distance. At an
            // xDist of exactly 0, Mathf.Sign returns 1.
            float xDirection = Mathf.Sign(xDist) * sideSpeed;

            Vector2 moveDirection = new Vector2(xDirection, -diveSpeed);

            rigid.linearVelocity = moveDirection;
        }
        else
        {
            rigid.linearVelocity = Vector2.zero;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Wall") && diving)
        {
            diving = false;
            hasDove = true;

            StartCoroutine(ExplodeRoutine());
        }
    }

    IEnumerator ExplodeRoutine()
    {
        yield return new WaitForSeconds(explodeDelay);

        // Destruction happens at the end of the frame, so transform.position can still be read for
        // the shots below.
        Destroy(gameObject);

        // Rotating right by shotAngle gives the up-right direction (about (0.34, 0.94) for 70
        // degrees). It is mirrored in x for up-left, giving shots to the right, up-right, up-left
        // and left.
        Vector2 upRight = Quaternion.AngleAxis(shotAngle, Vector3.forward) * Vector3.right;
        Vector2 upLeft = new Vector2(-upRight.x, upRight.y);

        GameObject shot1 = Instantiate(shotPrefab, transform.position, Quaternion.identity);
        shot1.GetComponent<Rigidbody2D>().linearVelocity = Vector2.right * shotSpeed;

        GameObject shot2 = Instantiate(shotPrefab, transform.position, Quaternion.identity);
        shot2.GetComponent<Rigidbody2D>().linearVelocity = upRight * shotSpeed;

        GameObject shot3 = Instantiate(shotPrefab, transform.position, Quaternion.identity);
        shot3.GetComponent<Rigidbody2D>().linearVelocity = upLeft * shotSpeed;

        GameObject shot4 = Instantiate(shotPrefab, transform.position, Quaternion.identity);
        shot4.GetComponent<Rigidbody2D>().linearVelocity = Vector2.left * shotSpeed;
    }
}
