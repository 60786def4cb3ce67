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

    protected T Get<T>() => player.GetComponentInChildren<T>();

    public void Dispose()
    {
        Assert.Empty(Engine.errors);
    }
}
