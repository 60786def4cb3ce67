using System;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's level, with what it adds, on the stand-in's frame loop.
/// </summary>
public abstract class Play : IDisposable
{
    protected GameObject player;

    /// <summary>
    /// Builds the level and what the test adds, as one scene, and wakes it.
    /// </summary>
    protected void Start(Action add = null)
    {
        Engine.Reset();
        // Statics outlive a scene, as in the engine; a new player needs a new lookup.
        Door.assignedPlayer = false;
        GodMode.god_mode = false;
        Engine.AddScene(Level.Scene, () =>
        {
            Level.Build();
            add?.Invoke();
        });
        Engine.Load(Level.Scene);
        player = GameObject.Find("Player");
        Frames(1);
    }

    /// <summary>
    /// Holds the keys for that many frames of 1/60 s.
    /// </summary>
    protected void Frames(int frames, params KeyCode[] keys)
    {
        Engine.Hold(keys);
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(1 / 60f);
        }
    }

    /// <summary>
    /// Holds the keys until done holds, at most max frames.
    /// </summary>
    protected void Until(Func<bool> done, int max, params KeyCode[] keys)
    {
        Engine.Hold(keys);
        for (int i = 0; i < max && !done(); i++)
        {
            Engine.Step(1 / 60f);
        }
        Assert.True(done(), "did not happen in time");
    }

    protected T Get<T>() => player.GetComponentInChildren<T>();

    protected static float Length(Vector3 v) => MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);

    protected static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Length(expected - actual) < 0.01f, $"expected {expected}, got {actual}");

    protected Vector3 At => player.transform.position;

    /// <summary>
    /// A button on the floor at x that powers the sources through SendPower.
    /// </summary>
    protected static GameObject Button(float x, params GetPower[] sources)
    {
        GameObject button = Box("Button", x, 0.75f, 1, 0.5f, "Untagged", true);
        button.AddComponent<SpriteRenderer>();
        button.AddComponent<Button>().Set("offSprite", new Sprite("off")).Set("onSprite", new Sprite("on"));
        button.AddComponent<SendPower>().Set("sources", sources);
        return button;
    }

    /// <summary>
    /// Damage on an enemy, with plain explosion and drop prefabs and no scripts to pause.
    /// </summary>
    protected static EnemyTakeDamage Damage(GameObject enemy, int health) =>
        enemy.AddComponent<EnemyTakeDamage>().Set("health", health).Set("explosionPrefab", Engine.Prefab("Boom"))
            .Set("healthPickupPrefab", Engine.Prefab("Drop")).Set("missilePickupPrefab", Engine.Prefab("Drop"))
            .Set("spriteRenderer", enemy.AddComponent<SpriteRenderer>()).Set("pauseScripts", new MonoBehaviour[0]);

    protected static GameObject Box(string name, float x, float y, float width = 1, float height = 1, string tag = "Wall", bool trigger = false) =>
        Level.Box(name, null, new Vector3(x, y), new Vector2(width, height), tag, tag == "Wall" ? "Wall" : "Default", trigger);

    public void Dispose()
    {
        Assert.Empty(Engine.errors);
    }
}
