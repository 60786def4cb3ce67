// The engine's part for the start and the tests: one small level built in code out of the game's
// own scripts, joined as a scene would join them. Sprites and clips are blank placeholders.
using System.Reflection;
using TMPro;
using UnityEngine;

public static class Level
{
    public const string Scene = "Level";

    /// <summary>
    /// Two rooms joined by a pair of bullet doors, the player, the camera and the managers that
    /// the scripts look up. Boxes are one unit a cell, centred on whole numbers; the floor's top is
    /// at 0.5. Rooms are wide enough for the 7.5 view that Door zooms to.
    /// </summary>
    public static void Build()
    {
        // Spawn points are a little in the air: PlayerReset leaves the player falling there.
        RoomData room1 = Room("Room1", -0.5f, 27.5f, new Vector2(2, 2.5f));
        RoomData room2 = Room("Room2", 27.5f, 55.5f, new Vector2(30.5f, 2.5f));
        Box("Wall", room1.transform, new Vector2(0, 8), new Vector2(1, 15));
        Box("Wall", room2.transform, new Vector2(55, 8), new Vector2(1, 15));
        Door door1 = Doorway(room1, room2, 28, true), door2 = Doorway(room2, room1, 28, false);
        door1.Set("pair", door2);
        door2.Set("pair", door1);
        room2.room.SetActive(false);

        GameObject player = Player(new Vector3(2, 1.5f));

        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(2, 1.5f, -10);
        camera.AddComponent<Camera>().orthographicSize = room1.cameraSize;
        AudioSource music = camera.AddComponent<AudioSource>();
        music.clip = room1.music;
        music.Play();
        CamFollowPlayer follow = camera.AddComponent<CamFollowPlayer>();
        follow.player = player.transform;
        follow.activeRoom = room1;

        GameObject portals = new GameObject("Portal Manager");
        PortalManager manager = portals.AddComponent<PortalManager>();
        manager.Player = player;
        manager.portal1 = Portal("Orange Portal");
        manager.portal2 = Portal("Blue Portal");
        portals.AddComponent<PortalReset>();
        new GameObject("Door Manager").AddComponent<DoorManager>();
    }

    /// <summary>
    /// The player's root, its standing body with the jump and the gun, and its morph-ball body.
    /// </summary>
    static GameObject Player(Vector3 position)
    {
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = position;
        player.AddComponent<Rigidbody2D>().gravityScale = 4;

        GameObject standing = Box("Standing", player.transform, position, new Vector2(1, 2), "Player", "Default");
        SpriteRenderer sprite = standing.AddComponent<SpriteRenderer>();
        standing.AddComponent<PlayerJump>().jumpSource = standing.AddComponent<AudioSource>();
        GameObject beam = Shot("Beam", "Bullet");
        beam.AddComponent<DestroyOnTime>();
        beam.AddComponent<DestroyOnTriggerEnter>();
        GameObject missile = Shot("Missile", "Missile");
        missile.AddComponent<DestroyOnTriggerEnter>().Set("explosionPrefab", Explosion());
        missile.AddComponent<DestroyOffCamera>();
        GameObject portalBullet = Shot("Portal Bullet", "PortalBullet");
        portalBullet.AddComponent<PortalBullet>();
        portalBullet.AddComponent<DestroyOffCamera>();
        standing.AddComponent<PlayerWeapon>()
            .Set("spawnPoint", Child("Shot Spawn", standing.transform, position + new Vector3(0.8f, 0.3f)).transform)
            .Set("beamPrefab", beam).Set("missilePrefab", missile).Set("portalBulletPrefab", portalBullet);

        GameObject morphed = Box("Morphed", player.transform, position + Vector3.down * 0.5f, new Vector2(1, 1), "Player", "Default");
        morphed.AddComponent<SpriteRenderer>();
        morphed.SetActive(false);

        PlayerDirection direction = player.AddComponent<PlayerDirection>();
        direction.spriteRenderer = sprite;
        direction.normalSheet = Sheet("normal");
        direction.missileSheet = Sheet("missile");
        direction.godSheet = Sheet("god");
        direction.portalO = Sheet("orange");
        direction.portalB = Sheet("blue");
        player.AddComponent<PlayerRun>();
        PlayerStates states = player.AddComponent<PlayerStates>();
        states.standing = standing;
        states.morphed = morphed;
        states.transformClip = new AudioClip("transform", 0.3f);
        PlayerInventory inventory = player.AddComponent<PlayerInventory>();
        inventory.missiletxt = Text("Missile Text");
        inventory.missiletxt.gameObject.SetActive(false);
        inventory.itemjingle = new AudioClip("item jingle", 2);
        PlayerHealth health = player.AddComponent<PlayerHealth>();
        health.health_txt = Text("Health Text");
        health.sprite_renderer = sprite;
        health.knockback_force = 10;
        health.hurtClip = new AudioClip("hurt", 0.3f);
        health.dead_jingle = new AudioClip("dead jingle", 3);
        player.AddComponent<GrabCube>().Set("cubePos", Child("Cube Position", player.transform, position + Vector3.up * 1.6f));
        player.AddComponent<PlayerReset>();
        player.AddComponent<MorphBallSpin>().morphed = morphed;
        return player;
    }

    /// <summary>
    /// A door at x on the edge of a room, its three segments and the wall above them one cell
    /// further in, where Door.Start looks for them.
    /// </summary>
    static Door Doorway(RoomData from, RoomData to, float x, bool isRight)
    {
        float inside = isRight ? x - 1 : x + 1;
        for (int y = 1; y <= 3; y++)
        {
            Box("Door Segment", from.transform, new Vector2(inside, y), new Vector2(1, 1), "Door", "Door").AddComponent<PassUpTriggerEnterToDoor>();
        }
        Box("Wall", from.transform, new Vector2(inside, 9.5f), new Vector2(1, 12));
        return Box("Door", from.transform, new Vector2(x, 2), new Vector2(1, 3), "Untagged", "Default", true).AddComponent<Door>()
            .Set("room1", from).Set("room2", to).Set("isRight", isRight)
            .Set("openDelay", 3f).Set("playerMoveTime", 0.25f).Set("transferTime", 0.5f);
    }

    static RoomData Room(string name, float left, float right, Vector2 spawn)
    {
        GameObject room = new GameObject(name);
        RoomData data = room.AddComponent<RoomData>();
        data.room = room;
        data.cameraSize = 4;
        data.music = new AudioClip(name + " music", 60);
        data.cameraMin = Child("Camera Min", room.transform, new Vector2(left, -0.5f)).transform;
        data.cameraMax = Child("Camera Max", room.transform, new Vector2(right, 15.5f)).transform;
        data.spawnPosition = Child("Spawn", room.transform, spawn).transform;
        // A miss upward reads as distance 0 to ReoDive, so every room has a ceiling.
        Box("Floor", room.transform, new Vector2((left + right) / 2, 0), new Vector2(right - left, 1));
        Box("Ceiling", room.transform, new Vector2((left + right) / 2, 15), new Vector2(right - left, 1));
        return data;
    }

    static PortalCollisions Portal(string name)
    {
        // Out of the level until a portal bullet places it; its trigger lies on the surface's open
        // side.
        GameObject portal = new GameObject(name);
        portal.transform.position = new Vector3(0, -50);
        Collide(portal, new Vector2(2, 0.5f), true).offset = new Vector2(0, 0.25f);
        return portal.AddComponent<PortalCollisions>();
    }

    static GameObject Shot(string name, string tag)
    {
        GameObject shot = Engine.Prefab(name);
        shot.tag = tag;
        Collide(shot, new Vector2(0.25f, 0.25f), true);
        shot.AddComponent<Rigidbody2D>().isKinematic = true;
        shot.AddComponent<SpriteRenderer>();
        return shot;
    }

    static GameObject Explosion()
    {
        GameObject explosion = Engine.Prefab("Explosion");
        explosion.AddComponent<SpriteRenderer>();
        explosion.AddComponent<EnemyPop>().Set("smallDelay", 0.1f).Set("blankDelay", 0.05f).Set("largeDelay", 0.1f);
        return explosion;
    }

    /// <summary>
    /// A sheet whose every sprite is a blank placeholder named after its pose.
    /// </summary>
    static PlayerSpriteSheet Sheet(string name)
    {
        PlayerSpriteSheet sheet = ScriptableObject.CreateInstance<PlayerSpriteSheet>();
        foreach (FieldInfo field in typeof(PlayerSpriteSheet).GetFields())
        {
            field.SetValue(sheet, field.FieldType == typeof(Sprite) ? new Sprite($"{name} {field.Name}")
                : new[] { new Sprite($"{name} spin 0"), new Sprite($"{name} spin 1") });
        }
        return sheet;
    }

    static TextMeshProUGUI Text(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();

    public static GameObject Child(string name, Transform parent, Vector3 position)
    {
        GameObject child = new GameObject(name);
        if (parent)
        {
            child.transform.parent = parent;
        }
        child.transform.position = position;
        return child;
    }

    public static BoxCollider2D Collide(GameObject target, Vector2 size, bool trigger = false)
    {
        BoxCollider2D collider = target.AddComponent<BoxCollider2D>();
        collider.size = size;
        collider.isTrigger = trigger;
        return collider;
    }

    /// <summary>
    /// A box on its layer, by default a solid wall: walls are tagged Wall and on the Wall layer.
    /// </summary>
    public static GameObject Box(string name, Transform parent, Vector3 position, Vector2 size,
        string tag = "Wall", string layer = "Wall", bool trigger = false)
    {
        GameObject box = Child(name, parent, position);
        box.tag = tag;
        box.layer = LayerMask.NameToLayer(layer);
        Collide(box, size, trigger);
        return box;
    }
}
