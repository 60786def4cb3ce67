/*
 * Builds small enemy scenes on top of the level and checks each enemy's movement through
 * positions, velocities and sprite scale, frame by frame through Play. Tracked adds every instance
 * of a prefab to a static list when it wakes. A test clears that list after its setup and counts
 * what is spawned later, and Alive leaves out instances that were destroyed. Mover makes a
 * kinematic 1×1 trigger for enemies that move themselves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.KeyCode;

/// <summary>
/// Counts the copies of a prefab that are alive.
/// </summary>
public class Tracked : MonoBehaviour
{
    /// <summary>
    /// Entries are never removed, so destroyed instances stay in the list until a test calls Clear.
    /// </summary>
    public static List<Tracked> all = new List<Tracked>();

    void Awake() => all.Add(this);

    /// <summary>
    /// A destroyed Unity object converts to false, so this keeps only the live ones.
    /// </summary>
    public static List<Tracked> Alive => all.Where(t => t).ToList();
}

public class EnemyTests : Play
{
    static GameObject Mover(string name, float x, float y, string tag = "Untagged")
    {
        // With the default tag, Box places the trigger on the Default layer rather than Wall.
        GameObject mover = Box(name, x, y, 1, 1, tag, true);
        mover.AddComponent<Rigidbody2D>().isKinematic = true;
        return mover;
    }

    [Fact]
    public void ACrawlerGoesAllAroundABlock()
    {
        GameObject crawler = null;
        Start(() =>
        {
            // A 3×3 block centred at (10, 6) spans x 8.5–11.5 and y 4.5–7.5, and the crawler
            // starts above its top face.
            Box("Block", 10, 6, 3, 3);
            crawler = Level.Child("Crawler", null, new Vector3(10, 8));
            crawler.AddComponent<Crawl>().Set("crawlSpeed", 3f);
        });
        float left = 10, right = 10, bottom = 8;
        bool back = false;
        for (int i = 0; i < 420; i++)
        {
            Frames(1);
            Vector3 p = crawler.transform.position;
            // A centre within 1.9 of the block's centre on both axes counts as having entered the
            // block.
            Assert.False(Mathf.Abs(p.x - 10) < 1.9f && Mathf.Abs(p.y - 6) < 1.9f, $"inside the block at {p}");
            (left, right, bottom) = (Mathf.Min(left, p.x), Mathf.Max(right, p.x), Mathf.Min(bottom, p.y));
            // back turns true once the crawler, having reached the right side, is again at top
            // height.
            back |= right > 11.9f && p.y > 7.9f;
        }
        // Lower than 8.1 on the left, higher than 11.9 on the right and below 4.1 on the bottom
        // means it passed every face within 420 frames (7 s).
        Assert.True(left < 8.1f && right > 11.9f && bottom < 4.1f && back, $"{left} {right} {bottom}");
    }

    [Fact]
    public void AFlyerTurnsAtWalls()
    {
        GameObject flyer = null;
        Start(() =>
        {
            // The wall's left face is at x 7.5, and the flyer starts left of it at x 4.
            Box("Wall", 8, 8, 1, 3);
            flyer = Mover("Flyer", 4, 8);
            flyer.AddComponent<Fly>().Set("move_speed", 0.1f);
        });
        int turns = 0;
        for (int i = 0; i < 200; i++)
        {
            float scale = flyer.transform.localScale.x;
            Frames(1);
            // A turn shows up as a change in the sign or size of localScale.x between two frames.
            turns += scale != flyer.transform.localScale.x ? 1 : 0;
            Assert.InRange(flyer.transform.position.x, 0.5f, 7.5f);
        }
        Assert.True(turns >= 3, $"{turns} turns");
    }

    [Fact]
    public void AReoDivesToThePlayerRisesToTheCeilingPausesAndDivesAgain()
    {
        GameObject reo = null;
        Start(() =>
        {
            reo = Level.Child("Reo", null, new Vector3(18, 4));
            reo.AddComponent<Rigidbody2D>().isKinematic = true;
            reo.AddComponent<ReoDive>().Set("vert_speed", 6f).Set("horiz_speed", 3f);
        });
        // The player is placed left of and below the Reo, which starts at (18, 4).
        player.transform.position = new Vector3(14, 1.5f);
        Rigidbody2D body = reo.GetComponent<Rigidbody2D>();
        Frames(30);
        Assert.True(body.linearVelocity.x < 0);
        Until(() => reo.transform.position.x < 14, 120);
        Assert.InRange(reo.transform.position.y, 1, 1.5f);
        Frames(2);
        Assert.True(body.linearVelocity.y > 0);
        Until(() => Vector2.Dot(body.linearVelocity, body.linearVelocity) == 0, 180);
        // It rises until it stops near y 13.6.
        Assert.InRange(reo.transform.position.y, 13.4f, 13.8f);
        Frames(50);
        Assert.Equal(Vector2.zero, body.linearVelocity);
        // It stays still for more than 50 frames and is diving again by 65 (about 0.83–1.08 s).
        // Since it passed the player, the new dive heads right.
        Frames(15);
        Assert.True(body.linearVelocity.x > 0 && body.linearVelocity.y < 0);
    }

    [Fact]
    public void ASkreeDivesWhenThePlayerIsBelowThenBurstsIntoFourShots()
    {
        GameObject skree = null;
        Start(() =>
        {
            GameObject shot = Engine.Prefab("Skree Shot");
            shot.AddComponent<Rigidbody2D>().isKinematic = true;
            shot.AddComponent<Tracked>();
            skree = Mover("Skree", 7, 5);
            skree.AddComponent<SpriteRenderer>();
            SpriteFlip flip = skree.AddComponent<SpriteFlip>().Set("sprites", new[] { new Sprite("a"), new Sprite("b") });
            flip.flipDelay = 0.2f;
            // Two sprites flip every 0.2 s, and the Skree removes itself 0.5 s (30 frames) after
            // landing.
            skree.AddComponent<SkreeDive>().Set("shotPrefab", shot).Set("spriteFlip", flip).Set("explodeDelay", 0.5f);
        });
        Rigidbody2D body = skree.GetComponent<Rigidbody2D>();
        Frames(10);
        Assert.Equal(Vector2.zero, body.linearVelocity);
        Until(() => Vector2.Dot(body.linearVelocity, body.linearVelocity) > 0, 120, RightArrow);
        Assert.Equal(-4, body.linearVelocity.y);
        // Diving shortens the sprite flip from 0.2 s to 0.05 s.
        Assert.Equal(0.05f, skree.GetComponent<SpriteFlip>().flipDelay);
        Until(() => Vector2.Dot(body.linearVelocity, body.linearVelocity) == 0, 120);
        Assert.Equal(1, skree.transform.position.y, 0);
        // Clearing the list here leaves only the shots from the burst in it.
        Tracked.all.Clear();
        Until(() => !skree, 40);
        // The four shots have speed 16 at 0°, 70°, 110° and 180°: c ≈ 5.47 and s ≈ 15.04. They are
        // compared in the order they were spawned.
        float c = 16 * System.MathF.Cos(70 * System.MathF.PI / 180), s = 16 * System.MathF.Sin(70 * System.MathF.PI / 180);
        Vector2[] expected = { new Vector2(16, 0), new Vector2(c, s), new Vector2(-c, s), new Vector2(-16, 0) };
        Assert.Equal(4, Tracked.all.Count);
        for (int i = 0; i < 4; i++)
        {
            Near(expected[i], Tracked.all[i].GetComponent<Rigidbody2D>().linearVelocity);
        }
    }

    [Fact]
    public void AZebRisesFromItsSpawnerChargesThePlayerAndOnlyOneLivesAtATime()
    {
        Start(() =>
        {
            GameObject zeb = Engine.Prefab("Zeb");
            zeb.tag = "Enemy";
            Level.Collide(zeb, new Vector2(1, 1), true);
            zeb.AddComponent<Tracked>();
            Damage(zeb, 1);
            zeb.AddComponent<ZebTarget>().Set("startDelay", 0.2f).Set("riseSpeed", 4f).Set("chargeSpeed", 3f)
                .Set("slowDistance", 0.5f).Set("slowTime", 0.3f);
            GameObject pipe = Box("Pipe", 14, 1, 1, 1);
            // The spawn point sits at (14, 0), under the pipe.
            pipe.AddComponent<ZebSpawner>().Set("spawnPoint", Level.Child("Spawn Point", pipe.transform, new Vector3(14, 0)).transform)
                .Set("zebPrefab", zeb).Set("spawnRange", 6f);
        });
        Tracked.all.Clear();
        Frames(30);
        // With the player standing still for 30 frames, no Zeb appears.
        Assert.Empty(Tracked.all);
        Until(() => Tracked.all.Count == 1, 120, RightArrow);
        Transform zeb = Tracked.all[0].transform;
        Frames(40);
        Assert.InRange(zeb.position.y, 1, 1.7f);
        float x = zeb.position.x;
        Frames(20);
        // Having risen, the Zeb charges left toward the player, and the spawner keeps only one
        // alive.
        Assert.True(zeb.position.x < x - 0.5f && Tracked.Alive.Count == 1);
        Until(() => zeb.position.x - At.x < 2.5f, 120);
        FaceRightAndShoot();
        Until(() => !zeb, 60);
        Frames(2);
        // After the Zeb dies, either the spawner has made a new one or the kill left a drop.
        Assert.True(Tracked.Alive.Count == 1 || GameObject.Find("Drop(Clone)"));
    }

    /// <summary>
    /// A single frame holding right and X faces right and fires, and the empty frame after it
    /// releases the keys.
    /// </summary>
    void FaceRightAndShoot()
    {
        Frames(1, RightArrow, X);
        Frames(1);
    }
}
