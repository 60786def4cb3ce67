/*
 * Destroys the bullet on any trigger contact, and first reports it to the portal manager when the
 * thing hit is tagged Wall.
 */
using UnityEngine;

public class PortalBullet : MonoBehaviour
{
    public int portalNum = 1; // 1 for first, 2 for second
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Wall")) {
            PortalManager.Instance.PortalBulletHit(this);
        }
        Destroy(gameObject);
    }
}
