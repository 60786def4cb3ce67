/*
 * Moves an object along Wall and Door surfaces, turning at both inner and outer corners. Each
 * frame Update steps along local right (reversed when clockwise), then tries a floor turn, and
 * only if that fails a wall turn. Each turn snaps to the half-unit grid and rotates 90 degrees
 * about local forward.
 */
using UnityEngine;

public class Crawl : MonoBehaviour
{
    [SerializeField]
    private float crawlSpeed;

    [SerializeField]
    private bool clockwise = true;

    /// <summary>
    /// Set once the leading floor ray loses ground. The turn then waits until the trailing ray also
    /// loses it, so the body has passed the edge before it rotates.
    /// </summary>
    private bool floorTurnReady;

    void Update()
    {
        Vector3 crawlDirection = transform.right;

        if (clockwise)
        {
            crawlDirection *= -1;
        }

        // Keeps a single step below the 0.4999 wall-ray length. For example, a speed of 3 at 0.1 s
        // gives 0.3, which is clamped to 0.24.
        float trueSpeed = Mathf.Min(0.24f, crawlSpeed * Time.deltaTime);

        transform.position += crawlDirection * trueSpeed;

        LayerMask mask = LayerMask.GetMask("Wall", "Door");

        if (!TryFloorTurn(crawlDirection, mask))
        {
            TryWallTurn(crawlDirection, mask);
        }
    }

    private bool TryWallTurn(Vector3 crawlDirection, LayerMask mask)
    {
        Vector2 origin = transform.position;
        Vector2 dir = crawlDirection;
        float raylength = 0.4999f;

        if (Physics2D.Raycast(origin, dir, raylength, mask))
        {
            SnapToGrid();
            floorTurnReady = false;

            transform.Rotate(transform.forward, clockwise ? -90 : 90);

            return true;
        }

        return false;
    }

    private bool TryFloorTurn(Vector3 crawlDirection, LayerMask mask)
    {
        Vector2 floorOrigin1 = transform.position + crawlDirection * 0.5f;
        Vector2 floorOrigin2 = transform.position - crawlDirection * 0.5f;

        Vector2 floorDirection1 = -transform.up;
        Vector2 floorDirection2 = -transform.up;

        float floorRaylength1 = 0.6f;
        float floorRaylength2 = 0.6f;

        RaycastHit2D floorRay1 = Physics2D.Raycast(floorOrigin1, floorDirection1, floorRaylength1, mask);
        RaycastHit2D floorRay2 = Physics2D.Raycast(floorOrigin2, floorDirection2, floorRaylength2, mask);

        if (!floorRay1)
        {
            floorTurnReady = true;
        }

        if (!floorRay2 && floorTurnReady)
        {
            SnapToGrid();
            floorTurnReady = false;

            transform.Rotate(transform.forward, clockwise? 90 : -90);

            return true;
        }

        return false;
    }

    private void SnapToGrid()
    {
        // Rounds each axis to the nearest 0.5 (for example, x 1.3 doubles to 2.6, rounds to 3, and
        // halves to 1.5) and forces z to 0.
        transform.position = new Vector3(
            Mathf.Round(transform.position.x * 2) / 2,
            Mathf.Round(transform.position.y * 2) / 2,
            0
        );
    }
}
