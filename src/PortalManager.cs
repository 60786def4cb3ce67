/*
 * Holds the two portals as a scene singleton and turns portal-bullet hits into portal placement.
 * It also moves the player or a cube from one portal to the other. The static active flags are
 * shared with PortalCollisions, and teleporting happens only once both are set. The player and
 * cubes each have their own cooldown timestamp, so a cube teleport does not block the player. On
 * exit, the object's speed into the source portal becomes its speed out along the exit portal's up
 * direction.
 */
using UnityEngine;

public class PortalManager : MonoBehaviour
{
    public static PortalManager Instance;
    public PortalCollisions portal1;
    public PortalCollisions portal2;
    public float teleportCooldown = 0.3f;
    public float minPortalVel = 4f;
    public float portalAccel = 1f;
    public GameObject Player;
    private PlayerRun playerRun;
    [HideInInspector]
    public float lastTeleport;
    [HideInInspector]
    public float lastCubeTeleport;
    public static bool OPortalActive;
    public static bool BPortalActive;
    /// <summary>
    /// The flags are cleared here, so loading the scene again starts with no active portals.
    /// </summary>
    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else {
            // Removes only this component, not its GameObject.
            Destroy(this);
        }
        playerRun = Player.GetComponent<PlayerRun>();
        OPortalActive = false;
        BPortalActive = false;
    }
    public void PortalBulletHit(PortalBullet bullet) {
        Vector2 normal = bullet.GetComponent<Rigidbody2D>().linearVelocity;
        // Makes the portal's up vector point against the bullet's travel, which is out of the
        // wall. For example, a bullet moving right at (1,0) gives up = (-1,0).
        Quaternion rotation = Quaternion.LookRotation(Vector3.forward, -normal);
        if (PortalCollisions.IsValidPlacement(bullet.transform.position, rotation)){
            if (bullet.portalNum == 1) {
                OPortalActive = true;
                portal1.changePos(bullet.transform.position, rotation);
                // Re-applies the other portal where it already is, so its wall tiles are marked
                // once both flags are true.
                portal2.changePos(portal2.transform.position, portal2.transform.rotation);
            }
            else {
                BPortalActive = true;
                portal2.changePos(bullet.transform.position, rotation);
                portal1.changePos(portal1.transform.position, portal1.transform.rotation);
            }
        }
    }
    public void PortalHit(PortalCollisions portal) {
        if (!OPortalActive || !BPortalActive) {
            return;
        }
        // With lastTeleport 5.0 and a cooldown of 0.3, contacts are ignored until Time.time
        // reaches 5.3.
        if (lastTeleport + teleportCooldown > Time.time) {
            return;
        }
        lastTeleport = Time.time;
        if (portal == portal1) {
            TeleportObject(portal, portal2, Player, minPortalVel, portalAccel);
        }
        else {
            TeleportObject(portal, portal1, Player, minPortalVel, portalAccel);
        }
    }

    public void PortalHit(PortalCollisions portal, GameObject cube) {
        if (!OPortalActive || !BPortalActive) {
            return;
        }
        if (lastCubeTeleport + teleportCooldown > Time.time) {
            return;
        }
        lastCubeTeleport = Time.time;
        if (portal == portal1) {
            // Cubes get a minimum exit speed of 4 and no added acceleration.
            TeleportObject(portal, portal2, cube, 4f);
        }
        else {
            TeleportObject(portal, portal1, cube, 4f);
        }
    }

    private void TeleportObject(PortalCollisions sourcePortal, PortalCollisions endPortal, GameObject movedObject, float minVel = 4f, float accel = 0f) {
        if (endPortal.transform.up.y != 0f) {
            // Puts the object half a unit out from the exit portal's centre, along the exit
            // portal's up direction.
            movedObject.transform.position = endPortal.transform.position + 0.50f * endPortal.transform.up;
        }
        else {
            movedObject.transform.position = endPortal.transform.position + 0.50f * endPortal.transform.up;
        }

        Rigidbody2D rigidbody = movedObject.GetComponent<Rigidbody2D>();
        // Works out the speed heading into the source portal, adds accel, and raises it to at
        // least minVel. For example, falling at (0,-6) into a floor portal with up (0,1) and accel
        // 1 gives 7. If the exit's up is (1,0), the object leaves at 7 to the right.
        float inSpeed = Vector2.Dot(rigidbody.linearVelocity, -sourcePortal.transform.up) + accel;
        inSpeed = Mathf.Max(inSpeed, minVel);
        // The sideways part of the velocity is carried across, measured against the source
        // portal's right and applied along the exit portal's right.
        float outSpeed = Vector2.Dot(rigidbody.linearVelocity, -sourcePortal.transform.right);
        Vector2 newVelocity = endPortal.transform.up * inSpeed + endPortal.transform.right * outSpeed;
        rigidbody.linearVelocity = newVelocity;
        // Only a sideways-facing exit sets the player's knockback flag and a time 0.2 seconds
        // ahead.
        if (movedObject == Player && endPortal.transform.up.x != 0f) {
            playerRun.knockback = true;
            playerRun.knockbackTime = Time.time + 0.2f;
        }
    }
}
