/*
 * Builds small scenes in Start callbacks to test level mechanics. These include buttons feeding
 * wires and batteries, carrying cubes, level resets, culling objects off camera, one-shot sounds,
 * the scene switch, a sliding UI panel, screen shake and a 3D helper ball. Results are read back
 * through component state, positions and sprite names. Sprites and AddBattery name each charge
 * sprite by its index, so a test can read the battery's level from the sprite it shows.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;
using static UnityEngine.KeyCode;

public class WorldTests : Play
{
    /// <summary>
    /// Returns sprites named "charge 0" up to "charge count-1". A count of 0 gives an empty array.
    /// </summary>
    static Sprite[] Sprites(int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite("charge " + i);
        }
        return sprites;
    }

    static Battery AddBattery(float charge)
    {
        GameObject battery = new GameObject("Battery");
        battery.AddComponent<SpriteRenderer>();
        // The battery has three charge sprites, a charge rate of 2 and a decay rate of 1. The
        // charge is set after the Set calls, so the caller chooses the starting level.
        Battery power = battery.AddComponent<Battery>().Set("chargeSprites", Sprites(3)).Set("chargeRate", 2f).Set("decayRate", 1f);
        power.charge = charge;
        return power;
    }

    [Fact]
    public void APlayerOnAButtonPowersWhatItFeedsWhileABatteryChargesAndDrains()
    {
        Wire wire = null;
        Battery battery = null;
        GameObject button = null;
        Start(() =>
        {
            GameObject line = new GameObject("Wire");
            line.AddComponent<SpriteRenderer>();
            wire = line.AddComponent<Wire>().Set("offSprite", new Sprite("off")).Set("onSprite", new Sprite("on"));
            battery = AddBattery(0);
            button = Button(5, wire, battery);
        });
        // Walking right onto the button at x 5 powers the wire, and the wire and button both
        // switch to "on".
        Until(() => wire.powered, 120, RightArrow);
        Assert.Equal("on", wire.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("on", button.GetComponent<SpriteRenderer>().sprite.name);
        Frames(60);
        // After 60 more frames on the button, the charge is about 2 and the battery shows its last
        // sprite, "charge 2".
        Assert.Equal(2, battery.charge, 1);
        Assert.True(battery.powered);
        Assert.Equal("charge 2", battery.GetComponent<SpriteRenderer>().sprite.name);
        // Stepping off turns the wire off at once, while the battery keeps its charge and drains.
        Until(() => !wire.powered, 60, RightArrow);
        Assert.Equal("off", wire.GetComponent<SpriteRenderer>().sprite.name);
        Frames(70);
        // After 70 frames of draining the battery shows "charge 1". After 90 more it shows "charge
        // 0" and is no longer powered.
        Assert.Equal("charge 1", battery.GetComponent<SpriteRenderer>().sprite.name);
        Frames(90);
        Assert.False(battery.powered);
        Assert.Equal("charge 0", battery.GetComponent<SpriteRenderer>().sprite.name);
    }

    /// <summary>
    /// A cube on the floor at x, with the grab trigger on a child, where GrabCube looks for it.
    /// </summary>
    static GameObject Cube(float x)
    {
        GameObject cube = Box("Cube", x, 1, 1, 1, "Cube");
        // The 1.6 square grip trigger is wider than the cube, so the player counts as near before
        // touching the cube's body.
        Level.Box("Grip", cube.transform, cube.transform.position, new Vector2(1.6f, 1.6f), "Cube", "Default", true);
        return cube;
    }

    [Fact]
    public void CPicksUpANearCubeCarriesItAndDropsItWhereItPressesAButton()
    {
        GameObject cube = null, button = null;
        Start(() =>
        {
            cube = Cube(5);
            cube.AddComponent<Rigidbody2D>();
            button = Button(9);
        });
        GrabCube grab = player.GetComponent<GrabCube>();
        // nearCube is set once the player walks right into the grip.
        Until(() => grab.nearCube == cube, 60, RightArrow);
        Frames(20);
        Frames(1, C);
        Assert.True(grab.HasCube());
        // While held, the cube's collider is off and it shrinks to 0.45 scale.
        Assert.False(cube.GetComponent<Collider2D>().enabled);
        Assert.Equal(0.45f, cube.transform.localScale.x);
        Until(() => At.x > 9, 120, RightArrow);
        Frames(20);
        // The held cube rides 1.6 above the player.
        Near(At + Vector3.up * 1.6f, cube.transform.position);
        float drop = At.x;
        // Beside another cube, C still drops the held one.
        Cube(drop + 1.2f);
        Frames(1);
        Frames(1, C);
        // Dropping restores the collider and full scale.
        Assert.False(grab.HasCube());
        Assert.True(cube.GetComponent<Collider2D>().enabled);
        Assert.Equal(1, cube.transform.localScale.x);
        Until(() => At.x < 7, 120, LeftArrow);
        Frames(60);
        // After falling, the cube rests at the drop x on the floor, where it presses the button at
        // x 9.
        Near(new Vector3(drop, 1), cube.transform.position);
        Assert.True(button.GetComponent<Button>().powered);
    }

    [Fact]
    public void TouchingALevelResetPutsThePlayerCubeBatteryAndPortalsBackAndDestroysTheMarked()
    {
        GameObject cube = null, marked = null;
        Battery battery = null;
        Start(() =>
        {
            // A trigger at x 12 acts as the level reset.
            Box("Level Reset", 12, 1.5f, 1, 2, "Untagged", true).AddComponent<LevelReset>();
            cube = Box("Cube", 20, 1, 1, 1, "Cube");
            cube.AddComponent<Rigidbody2D>();
            cube.AddComponent<RigidBodyReset>();
            battery = AddBattery(2);
            battery.gameObject.AddComponent<BatteryReset>();
            marked = new GameObject("Marked");
            marked.AddComponent<DestroyReset>();
        });
        // Moving the cube and marking both portals active gives the reset state to undo.
        cube.transform.position = new Vector3(23, 5);
        PortalManager.OPortalActive = PortalManager.BPortalActive = true;
        Until(() => At.x > 8, 200, RightArrow);
        // Still holding right, the player is soon left of x 3, so the reset moved them back.
        Until(() => At.x < 3, 60, RightArrow);
        Assert.Equal(PlayerDirection.PlayerState.Falling, Get<PlayerDirection>().state);
        // The player reappears at height 2.5 and falls.
        Assert.Equal(2.5f, At.y, 2);
        Near(new Vector3(20, 1), cube.transform.position);
        // The battery keeps its charge of 2 through the reset.
        Assert.Equal(2, battery.charge, 1);
        Assert.False(PortalManager.OPortalActive || PortalManager.BPortalActive);
        // Both portals are marked inactive, and the orange one is moved to (0.5, 0.5).
        Near(new Vector3(0.5f, 0.5f), PortalManager.Instance.portal1.transform.position);
        Frames(30);
        // The marked object is destroyed, and the player has landed.
        Assert.False(marked);
        Assert.Equal(PlayerDirection.PlayerState.Standing, Get<PlayerDirection>().state);
    }

    [Fact]
    public void ObjectsFarFromTheCameraAreDestroyedOrDisabledUntilItComesNear()
    {
        GameObject missile = null, flyer = null;
        int freed = 0;
        UnityAction count = () => freed++;
        // The listener is added before Start and removed after it, so only the missile created
        // here is counted, and the static event holds no handler from this test afterwards.
        DestroyOnTriggerEnter.live_missile.AddListener(count);
        Start(() =>
        {
            missile = Level.Child("Missile", null, new Vector3(16, 2));
            missile.tag = "Missile";
            missile.AddComponent<DestroyOffCamera>();
            flyer = Level.Child("Flyer", null, new Vector3(16, 5));
            Fly fly = flyer.AddComponent<Fly>().Set("move_speed", 0f);
            flyer.AddComponent<DisableOffCamera>().Set("disableScripts", new MonoBehaviour[] { fly })
                .Set("spriteRenderer", flyer.AddComponent<SpriteRenderer>());
        });
        DestroyOnTriggerEnter.live_missile.RemoveListener(count);
        Assert.False(missile);
        // The missile is created at x 16, out of the camera's view, and is destroyed, firing
        // live_missile once.
        Assert.Equal(1, freed);
        Assert.False(flyer.GetComponent<Fly>().enabled || flyer.GetComponent<SpriteRenderer>().enabled);
        // The flyer's script and sprite stay off until the camera passes x 8 as the player walks
        // right.
        Until(() => flyer.GetComponent<Fly>().enabled, 120, RightArrow);
        Assert.True(flyer.GetComponent<SpriteRenderer>().enabled);
        Assert.True(Camera.main.transform.position.x > 8);
    }

    [Fact]
    public void SoundsPlayOnStartAndOnImpactButNotOnExpiry()
    {
        GameObject expiring = null, shot = null;
        Start(() =>
        {
            new GameObject("Start Sound").AddComponent<AudioOnStart>().clip = new AudioClip("start", 0.1f);
            expiring = new GameObject("Expiring");
            expiring.AddComponent<DestroyOnTime>().destroyTime = 0.1f;
            expiring.AddComponent<AudioOnDestroy>().clip = new AudioClip("boom", 0.5f);
            shot = Box("Shot", 5, 2, 0.25f, 0.25f, "Bullet", true);
            shot.AddComponent<Rigidbody2D>().isKinematic = true;
            shot.AddComponent<DestroyOnTriggerEnter>();
            shot.AddComponent<AudioOnDestroy>().clip = new AudioClip("boom", 0.5f);
        });
        // AudioOnStart plays through a temporary "One shot audio" object.
        Assert.Equal("start", GameObject.Find("One shot audio").GetComponent<AudioSource>().clip.name);
        Frames(12);
        // The expiring object is destroyed by its timer, and no new one-shot sound appears; the
        // 0.1 second start sound is already gone.
        Assert.False(expiring);
        Assert.Null(GameObject.Find("One shot audio"));
        // Moving left, the shot hits a trigger and is destroyed, and that plays "boom".
        shot.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(-10, 0);
        Until(() => !shot, 60);
        Assert.Equal("boom", GameObject.Find("One shot audio").GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void Key4SwitchesToThePortalScene()
    {
        Start(() => new GameObject("Switch").AddComponent<SwitchToPortal>());
        // Registers a "Portal" scene built by Level.Build for the switch to load.
        Engine.AddScene("Portal", Level.Build);
        GameObject first = player;
        Frames(1, Alpha4);
        Assert.Equal("Portal", SceneManager.GetActiveScene().name);
        // The old player is destroyed, Door.assignedPlayer is cleared, and the Switch object does
        // not carry over.
        Assert.False(first);
        Assert.False(Door.assignedPlayer);
        Assert.Null(GameObject.Find("Switch"));
    }

    [Fact]
    public void SpaceSlidesTheUIPanelOutAndBack()
    {
        RectTransform panel = null;
        Start(() =>
        {
            GameObject ui = new GameObject("Panel");
            panel = ui.AddComponent<RectTransform>();
            ui.AddComponent<LerpToDesiredUIPosition>();
        });
        Frames(1, Space);
        // The first frame moves the panel -27.2, a tenth of the way to -272 (0 + (-272 - 0) ×
        // 0.1).
        Assert.Equal(-27.2f, panel.anchoredPosition.x, 3);
        Frames(60);
        Assert.Equal(-272, panel.anchoredPosition.x, 0);
        Frames(1, Space);
        Frames(60);
        // A second Space brings it back to 0.
        Assert.Equal(0, panel.anchoredPosition.x, 0);
    }

    [Fact]
    public void AShakeOffsetsTheObjectByItsRadiusThenPutsItBack()
    {
        Transform shaker = null;
        Start(() => shaker = Level.Child("Shaker", Camera.main.transform, Camera.main.transform.position).AddComponent<ScreenShakeEffect>().transform);
        // Starts a shake with arguments 0.2 and 0.5; 0.5 is the offset length checked below.
        ScreenShakeEffect.Shake(0.2f, 0.5f);
        Frames(5);
        Assert.Equal(0.5f, Length(shaker.localPosition), 3);
        Frames(10);
        // Ten frames later the shaker is back at its local origin.
        Assert.Equal(0, Length(shaker.localPosition));
    }

    [Fact]
    public void TheHelperSets60FramesAndTheBallAcceleratesAndReportsCollisions()
    {
        GameObject ball = null, wall = null;
        Start(() =>
        {
            new GameObject("Helper").AddComponent<EECS494Helper>();
            ball = new GameObject("Ball");
            // The ball and wall are placed at y 30 and use 3D physics.
            ball.transform.position = new Vector3(0, 30, 0);
            ball.AddComponent<Rigidbody>().linearVelocity = new Vector3(0, 0, 1);
            ball.AddComponent<BoxCollider>();
            ball.AddComponent<EECS494FunBallController>().acceleration = 10;
            wall = new GameObject("Wall 3D");
            wall.transform.position = new Vector3(3, 30, 0);
            wall.AddComponent<BoxCollider>();
        });
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
        GameObject hit = null;
        // collision_callbacks receives each collision, and the first one records what the ball
        // hit.
        ball.GetComponent<EECS494FunBallController>().collision_callbacks.Add(c => hit = c.gameObject);
        Until(() => hit, 120, RightArrow);
        Assert.Same(wall, hit);
        // Holding RightArrow speeds the ball past 5 on x before it reaches the wall at x 3. Its z
        // stays 0 despite the starting z velocity of 1.
        Assert.True(ball.GetComponent<Rigidbody>().linearVelocity.x > 5);
        Assert.Equal(0, ball.transform.position.z);
    }
}
