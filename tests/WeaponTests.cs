/*
 * Drives the player through simulated frames and held keys, then checks the shots, portals,
 * pickups and enemy hits that result by finding spawned clones by name and reading their velocity,
 * position and component state. Each test builds its scene through Start, optionally adding
 * objects in its callback. PlacePortals is a shared setup: it places both portals and checks them,
 * and returns the overlay renderer so the two portal tests can go on from that state. Weapon looks
 * up PlayerWeapon on each use, so every read sees the current component.
 */
using UnityEngine;
using Xunit;
using static UnityEngine.KeyCode;

public class WeaponTests : Play
{
    PlayerWeapon Weapon => Get<PlayerWeapon>();

    /// <summary>
    /// Finds the first active object named after the shot plus "(Clone)", the name Unity gives
    /// instantiated copies. If no copy exists, GetComponent is called on null and throws, so
    /// callers read it in the same frame the shot is fired.
    /// </summary>
    static Vector2 Velocity(string shot) => GameObject.Find(shot + "(Clone)").GetComponent<Rigidbody2D>().linearVelocity;

    /// <summary>
    /// Holds LeftArrow for three frames, then waits 30 frames with no keys, so the next shot goes
    /// left, as the -15 velocity checks confirm.
    /// </summary>
    void FaceLeft()
    {
        Frames(3, LeftArrow);
        Frames(30);
    }

    [Fact]
    public void AShotFliesTheWayThePlayerFacesOrUpAndAWalkingShotChangesThePose()
    {
        Start();
        Frames(1, X);
        Assert.Equal(new Vector2(15, 0), Velocity("Beam"));
        // The beam appears more than half a unit in front of the player, not at the player's
        // position.
        Assert.True(GameObject.Find("Beam(Clone)").transform.position.x > At.x + 0.5f);
        Frames(20);
        // The old beam must be gone before the next shot, or Find and Velocity could return it
        // instead of the new one.
        Assert.Null(GameObject.Find("Beam(Clone)"));
        FaceLeft();
        Frames(1, X);
        Assert.Equal(new Vector2(-15, 0), Velocity("Beam"));
        Assert.True(GameObject.Find("Beam(Clone)").transform.position.x < At.x - 0.5f);
        Frames(20);
        // Up is held for two frames first, so the aim is already up on the frame X is pressed.
        Frames(2, UpArrow);
        Frames(1, UpArrow, X);
        Assert.Equal(new Vector2(0, 15), Velocity("Beam"));
        Frames(20);
        // Ten frames of RightArrow put the player in Walking, and firing in that state switches
        // the pose to WalkingShoot.
        Frames(10, RightArrow);
        Assert.Equal(PlayerDirection.PlayerState.Walking, Get<PlayerDirection>().state);
        Frames(1, RightArrow, X);
        Assert.Equal(PlayerDirection.PlayerState.WalkingShoot, Get<PlayerDirection>().state);
    }

    [Fact]
    public void OneMissileFliesAtATimeEachCostsOneAndNoneGoesAtZero()
    {
        Start();
        PlayerInventory inventory = Get<PlayerInventory>();
        // Without missiles, V leaves the weapon on bullets.
        Frames(1, V);
        Assert.True(Weapon.shoot_bullets);
        inventory.hasMissiles = true;
        // An empty frame separates the inventory change from the V press that switches to
        // missiles.
        Frames(1);
        Frames(1, V);
        Assert.False(Weapon.shoot_bullets);
        Frames(60, RightArrow);
        FaceLeft();
        Frames(1, X);
        // The counter is padded to three digits, so four missiles show as "004".
        Assert.Equal("004", inventory.missiletxt.text);
        Frames(3);
        // A second X while the first missile still flies fires nothing, so the count stays at 4.
        Frames(1, X);
        Assert.Equal(4, inventory.num_missiles);
        Until(() => GameObject.Find("Explosion(Clone)"), 60);
        Assert.Null(GameObject.Find("Missile(Clone)"));
        // With no missile in flight, X fires again and the text drops to "003".
        Frames(1, X);
        Assert.Equal("003", inventory.missiletxt.text);
        Until(() => !GameObject.Find("Missile(Clone)"), 60);
        // At zero, X spawns no missile and the count does not go below 0.
        inventory.num_missiles = 0;
        Frames(1, X);
        Assert.Null(GameObject.Find("Missile(Clone)"));
        Assert.Equal(0, inventory.num_missiles);
    }

    /// <summary>
    /// Orange on the left wall, after a shot at a block too small for a portal; blue under a low
    /// ceiling, above the player. The overlay shows once the gun is found, in the gun's colour.
    /// </summary>
    SpriteRenderer PlacePortals()
    {
        SpriteRenderer overlay = null;
        Start(() =>
        {
            Box("Small Block", 5, 2);
            Box("Low Ceiling", 3, 6, 6);
            overlay = new GameObject("Overlay").AddComponent<SpriteRenderer>();
            overlay.gameObject.AddComponent<PortalOverlayLogic>().Set("overlays", new[] { new Sprite("orange overlay"), new Sprite("blue overlay") });
        });
        // The overlay stays hidden until hasPortal is set.
        Assert.False(overlay.enabled);
        Get<PlayerInventory>().hasPortal = true;
        PortalManager manager = PortalManager.Instance;
        // This first shot hits Small Block, so no orange portal opens.
        Frames(1, X);
        Frames(20);
        Assert.False(PortalManager.OPortalActive);
        // With the block gone, the next left shot reaches the left wall.
        Object.Destroy(GameObject.Find("Small Block"));
        FaceLeft();
        Frames(1, X);
        Frames(10);
        Assert.True(PortalManager.OPortalActive);
        // The portal sits on the wall with its up vector pointing right, facing into the room.
        Near(new Vector3(0.5f, 1.5f), manager.portal1.transform.position);
        Near(Vector3.right, manager.portal1.transform.up);
        Assert.StartsWith("orange", Get<SpriteRenderer>().sprite.name);
        Assert.True(overlay.enabled);
        Assert.Equal("orange overlay", overlay.sprite.name);
        // V switches the gun to blue, and the gun sprite and overlay both follow.
        Frames(1, V);
        Frames(1);
        Assert.False(Weapon.IsOrangePortalActive());
        Assert.StartsWith("blue", Get<SpriteRenderer>().sprite.name);
        Assert.Equal("blue overlay", overlay.sprite.name);
        Frames(2, UpArrow);
        Frames(1, UpArrow, X);
        Frames(20);
        Assert.True(PortalManager.BPortalActive);
        // The blue portal opens on Low Ceiling, facing down toward the player.
        Near(new Vector3(1.5f, 5.5f), manager.portal2.transform.position);
        Near(Vector3.down, manager.portal2.transform.up);
        return overlay;
    }

    [Fact]
    public void ThePortalGunPlacesThePortalOfItsColourOnlyOnAValidWall()
    {
        SpriteRenderer overlay = PlacePortals();
        // In the morph ball the gun's standing body is off; the overlay still finds it.
        Get<PlayerInventory>().hasMorphBall = true;
        Frames(1, DownArrow);
        Frames(10);
        Assert.False(player.GetComponent<PlayerStates>().standing.activeSelf);
        Assert.Equal("blue overlay", overlay.sprite.name);
    }

    [Fact]
    public void ThePlayerAndACubeComeOutOfTheOtherPortalWithTheExitSpeed()
    {
        PlacePortals();
        PortalManager manager = PortalManager.Instance;
        // Walking left into the orange portal sets lastTeleport.
        Until(() => manager.lastTeleport > 0, 60, LeftArrow);
        Assert.Equal(1.5f, At.x, 3);
        // The player comes out of the blue portal at x 1.5, below it and moving down at 4 or more,
        // the direction that portal faces.
        Assert.True(At.y < 5.5f && Get<Rigidbody2D>().linearVelocity.y <= -4, $"at {At}");
        Frames(60);
        // The player moves far to the right before the cube is dropped under the blue portal.
        Until(() => At.x > 8, 200, RightArrow);
        GameObject cube = Box("Cube", 1.5f, 3, 1, 1, "Cube");
        // Launched up at 8 into the blue portal, the cube leaves the orange one near x 1, moving
        // right.
        cube.AddComponent<Rigidbody2D>().linearVelocity = new Vector2(0, 8);
        Until(() => manager.lastCubeTeleport > 0, 60);
        Assert.Equal(1, cube.transform.position.x, 1);
        Assert.True(cube.GetComponent<Rigidbody2D>().linearVelocity.x >= 4);
    }

    [Fact]
    public void AShotOrbShowsTheLongBeamWhichLengthensTheBeam()
    {
        GameObject orb = null;
        Start(() =>
        {
            GameObject beam = Engine.Prefab("Long Beam");
            beam.tag = "LongBeam";
            Level.Collide(beam, new Vector2(1, 1), true);
            orb = Box("Orb", 4, 1.8f, 1, 1, "Untagged", true);
            orb.AddComponent<SpriteRenderer>();
            // The orb gets a 1 second delay and spawns the tagged Long Beam prefab.
            orb.AddComponent<LongBeamOrb>().Set("delay", 1f).Set("beamCollectiblePrefab", beam);
        });
        Frames(1, X);
        Frames(5);
        // One hit hides the orb and turns off its collider, and a Long Beam copy appears.
        Assert.False(orb.GetComponent<SpriteRenderer>().enabled || orb.GetComponent<Collider2D>().enabled);
        Assert.True(GameObject.Find("Long Beam(Clone)"));
        Until(() => Get<PlayerInventory>().HasLongBeam(), 60, RightArrow);
        // After the wait the collectible is gone and the orb is visible and solid again.
        Frames(200);
        Assert.Null(GameObject.Find("Long Beam(Clone)"));
        Assert.True(orb.GetComponent<SpriteRenderer>().enabled && orb.GetComponent<Collider2D>().enabled);
        FaceLeft();
        Frames(1, X);
        Frames(1);
        // With the long beam, a new beam's lifetime is 0.5.
        Assert.Equal(0.5f, GameObject.Find("Beam(Clone)").GetComponent<DestroyOnTime>().destroyTime);
    }

    [Fact]
    public void ABeamCosts1AMissile10ThenTheKillExplodesAndMayDrop()
    {
        GameObject enemy = null;
        Start(() =>
        {
            GameObject boom = Engine.Prefab("Boom");
            boom.AddComponent<SpriteRenderer>();
            boom.AddComponent<EnemyPop>().Set("smallDelay", 0.1f).Set("blankDelay", 0.05f).Set("largeDelay", 0.1f);
            enemy = Box("Enemy", 4.5f, 1.8f, 1, 1, "Enemy", true);
            Fly fly = enemy.AddComponent<Fly>().Set("move_speed", 0f);
            // The enemy gets 12 health, swaps to the "hurt" sprite while damaged, and pauses its
            // Fly script for the damage delay.
            Damage(enemy, 12).Set("explosionPrefab", boom).Set("damageDelay", 0.3f).Set("damageSprite", new Sprite("hurt"))
                .Set("pauseScripts", new MonoBehaviour[] { fly });
        });
        EnemyTakeDamage damage = enemy.GetComponent<EnemyTakeDamage>();
        int kills = 0;
        GameObject drop = null;
        // Records each kill and the object it dropped, which may be null.
        damage.enemyKilled.AddListener(d => { kills++; drop = d; });
        Frames(1, X);
        Frames(5);
        Assert.Equal("hurt", enemy.GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(enemy.GetComponent<Fly>().enabled);
        Frames(1, X);
        Frames(20);
        Assert.True(enemy.GetComponent<Fly>().enabled);
        // After the damage delay, Fly runs again and the sprite returns to none.
        Assert.Null(enemy.GetComponent<SpriteRenderer>().sprite);
        Get<PlayerInventory>().hasMissiles = true;
        Frames(1, V);
        Frames(1, X);
        Frames(25);
        Frames(1, V);
        // Two beams and a missile have not killed it yet; the next beam does.
        Assert.Equal(0, kills);
        Frames(1, X);
        Frames(5);
        Assert.Equal(1, kills);
        Assert.False(enemy);
        Assert.True(GameObject.Find("Boom(Clone)"));
        // A kill either drops nothing or drops a clone whose name ends in "Drop".
        Assert.True(drop == null || drop.name.EndsWith("Drop(Clone)"));
        Frames(20);
        Assert.Null(GameObject.Find("Boom(Clone)"));
    }

    [Fact]
    public void TwoHitsInOneFrameKillOnlyOnce()
    {
        EnemyTakeDamage damage = null;
        Start(() => damage = Damage(Box("Enemy", 8, 1.8f, 1, 1, "Enemy", true), 1));
        int kills = 0;
        damage.enemyKilled.AddListener(d => kills++);
        for (int i = 0; i < 2; i++)
        {
            // Two kinematic bullets overlap the 1 health enemy in the same frames.
            Box("Shot", 8, 1.8f, 0.25f, 0.25f, "Bullet", true).AddComponent<Rigidbody2D>().isKinematic = true;
        }
        Frames(2);
        // Both hits land, but enemyKilled fires once.
        Assert.Equal(1, kills);
    }
}
