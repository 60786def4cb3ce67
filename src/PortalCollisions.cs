/*
 * Places a one-unit-wide portal on the tile grid, checks that a spot is valid for one, and passes
 * player or cube contact to the portal manager. The manager calls IsValidPlacement first and then
 * changePos on both portals. This is because changePos only marks the two wall tiles behind a
 * portal as PortalTile once both portals are active. Each call first resets the tiles it marked
 * before back to Wall, so only the tiles behind the current position stay marked.
 */
using TMPro;
using UnityEngine;

public class PortalCollisions : MonoBehaviour
{
    private Collider2D tile1;
    private Collider2D tile2;
    void Start()
    {
        changePos(transform.position, transform.rotation);
    }
    /// <summary>
    /// Any position works, since it is snapped to a tile centre before use. The rotation's up
    /// vector is taken as the direction pointing out of the wall.
    /// </summary>
    public void changePos(Vector3 position, Quaternion rotation) {
        if (tile1 != null) {
            tile1.gameObject.layer = LayerMask.NameToLayer("Wall");
        }
        if (tile2 != null) {
            tile2.gameObject.layer = LayerMask.NameToLayer("Wall");
        }
        position = RoundPosition(position);
        transform.position = position;
        transform.rotation = rotation;
        if (PortalManager.OPortalActive && PortalManager.BPortalActive) {
            // Both rays start half a unit to either side of the centre and a quarter unit out,
            // then travel 0.5 units inward. Each ray can reach only the tile directly behind its
            // half of the portal.
            Vector2 tilePosition = transform.position + (transform.right * 0.5f) + (transform.up * 0.25f);
            Vector2 tile2Position = transform.position + (transform.right * -0.5f) + (transform.up * 0.25f);
            Vector2 rayDirection = -transform.up;
            int layermask = LayerMask.GetMask("Wall", "PortalTile");
            tile1 = Physics2D.Raycast(tilePosition, rayDirection, 0.5f, layermask).collider;
            tile2 = Physics2D.Raycast(tile2Position, rayDirection, 0.5f, layermask).collider;
            if (tile1 != null) {
                tile1.gameObject.layer = LayerMask.NameToLayer("PortalTile");
            }
            if (tile2 != null) {
                tile2.gameObject.layer = LayerMask.NameToLayer("PortalTile");
            }
        }

    }
    /// <summary>
    /// A spot is valid only if both ends of the portal are free 0.1 units in front and both are
    /// backed by a Wall, PortalTile or PortalPlacement collider 0.25 units behind.
    /// </summary>
    public static bool IsValidPlacement(Vector3 position, Quaternion rotation) {
        position = RoundPosition(position);
        Vector3 up = rotation * Vector3.up;
        Vector3 right = rotation * Vector3.right;
        int layermask = LayerMask.GetMask("Wall", "PortalTile", "PortalPlacement");
        Collider2D inFront1 = Physics2D.OverlapPoint(position + 0.5f * right + 0.10f * up, layermask);
        Collider2D inFront2 = Physics2D.OverlapPoint(position - 0.5f * right + 0.10f * up, layermask);
        Collider2D behind1 = Physics2D.OverlapPoint(position + 0.5f * right - 0.25f * up, layermask);
        Collider2D behind2 = Physics2D.OverlapPoint(position - 0.5f * right - 0.25f * up, layermask);
        return inFront1 == null && inFront2 == null && behind2 != null && behind1 != null;
    }
    private static Vector3 RoundPosition(Vector3 position) {
        // Snaps x and y to the nearest half-unit tile centre and leaves z unchanged. For example,
        // 2.3 gives Round(1.8) + 0.5 = 2.5, 2.9 gives Round(2.4) + 0.5 = 2.5, and 3.1 gives
        // Round(2.6) + 0.5 = 3.5.
        return new(Mathf.Round(position.x - 0.5f) + 0.5f, Mathf.Round(position.y - 0.5f) + 0.5f, position.z);
    }
    /// <summary>
    /// Runs on every physics step while something overlaps the portal. The manager's cooldown is
    /// what stops a repeat teleport.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision) {
        if (collision.tag == "Player") {
            PortalManager.Instance.PortalHit(this);
        }
        if (collision.tag == "Cube") {
            PortalManager.Instance.PortalHit(this, collision.gameObject);
        }
    }
}
