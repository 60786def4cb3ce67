using UnityEngine;
using UnityEngine.Events;

public enum PortalPistolMode
{
    Orange,
    Blue,
}

/// <summary>
/// The gun on the player's standing body: shoots beams, missiles or, with the portal gun, portal
/// bullets, and switches between them.
/// </summary>
public class PlayerWeapon : MonoBehaviour
{
    public static UnityEvent playerShoot = new UnityEvent();

    /// <summary>
    /// True fires beam shots, false missiles.
    /// </summary>
    public bool shoot_bullets = true;
    public PortalPistolMode portalMode = PortalPistolMode.Orange;

    [SerializeField]
    private Transform spawnPoint;
    [SerializeField]
    private GameObject beamPrefab;
    [SerializeField]
    private GameObject missilePrefab;
    [SerializeField]
    private GameObject portalBulletPrefab;
    [Space(10f)]
    [SerializeField]
    private float shotSpeed = 15f;
    /// <summary>
    /// Seconds a beam shot flies before it fades, without and with the long beam.
    /// </summary>
    [SerializeField]
    private float shortRange = 0.15f;
    [SerializeField]
    private float longRange = 0.5f;

    private PlayerDirection playerDirection;
    private PlayerInventory playerInventory;
    private bool missileLive;

    private void Awake()
    {
        playerDirection = GetComponentInParent<PlayerDirection>();
        playerInventory = GetComponentInParent<PlayerInventory>();
        // Kept while disabled, so a missile that lands during a room transfer still frees the next.
        DestroyOnTriggerEnter.live_missile.AddListener(FreeMissile);
    }

    private void OnDestroy()
    {
        DestroyOnTriggerEnter.live_missile.RemoveListener(FreeMissile);
    }

    private void Update()
    {
        // The switch key picks the portal colour once the portal gun is found, else beam or
        // missiles.
        if (Input.GetKeyDown(KeyCode.V))
        {
            if (playerInventory.hasPortal)
            {
                portalMode = IsOrangePortalActive() ? PortalPistolMode.Blue : PortalPistolMode.Orange;
            }
            else if (playerInventory.HasMissiles())
            {
                shoot_bullets = !shoot_bullets;
            }
        }

        // X and Comma shoot, beside Z and Period that jump.
        if (Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.Comma))
        {
            Shoot();
        }
    }

    private void Shoot()
    {
        if (playerInventory.hasPortal)
        {
            // The portal gun fires only portal bullets, 1 for orange and 2 for blue.
            Fire(portalBulletPrefab).GetComponent<PortalBullet>().portalNum = IsOrangePortalActive() ? 1 : 2;
        }
        else if (shoot_bullets)
        {
            Fire(beamPrefab).GetComponent<DestroyOnTime>().destroyTime = playerInventory.HasLongBeam() ? longRange : shortRange;
        }
        else if (!missileLive && playerInventory.num_missiles > 0)
        {
            // One missile flies at a time; live_missile frees the next when it hits or leaves the
            // camera.
            missileLive = true;
            playerInventory.num_missiles--;
            playerInventory.UpdateMissileText();
            Fire(missilePrefab);
        }
        else
        {
            return;
        }
        playerShoot.Invoke();
    }

    private GameObject Fire(GameObject prefab)
    {
        Vector2 direction = playerDirection.IsLookingUp() ? Vector2.up
            : playerDirection.IsFacingRight() ? Vector2.right : Vector2.left;
        GameObject shot = Instantiate(prefab, spawnPoint.position, Quaternion.identity);
        shot.GetComponent<Rigidbody2D>().linearVelocity = direction * shotSpeed;
        return shot;
    }

    private void FreeMissile()
    {
        missileLive = false;
    }

    public bool IsOrangePortalActive()
    {
        return portalMode == PortalPistolMode.Orange;
    }
}
