/*
 * Plays the level's first door as each door type and checks, from the player's side, when it opens
 * and shuts. Every test calls StartWith first, which sets the type inside the scene's build step
 * and then keeps one door segment to watch. WalkToTheDoor then runs the player right until it
 * stops against the shut door near x 26. The tests read an inactive segment as an open door.
 */
using System;
using UnityEngine;
using Xunit;
using static UnityEngine.KeyCode;

public class DoorTests : Play
{
    Door door;
    GameObject segment;

    /// <summary>
    /// The level with room1's door of that type; segment is one of its three.
    /// </summary>
    void StartWith(string type, Action add = null)
    {
        Start(() =>
        {
            // This runs inside the build callback that Start passes to the scene, so the type is
            // set before the scene wakes.
            door = GameObject.Find("Door").GetComponent<Door>().Set("doorType", type);
            add?.Invoke();
        });
        // The lookup runs after Start returns, so the scene already exists; it takes the first
        // segment found.
        segment = door.GetComponentInChildren<PassUpTriggerEnterToDoor>().gameObject;
    }

    void WalkToTheDoor()
    {
        Until(() => At.x > 25.9f, 400, RightArrow);
        // The extra half second lets the player settle against the door before anything fires.
        Frames(30);
    }

    [Fact]
    public void ABulletDoorOpensForItsDelay()
    {
        StartWith("Bullet");
        WalkToTheDoor();
        Frames(1, X);
        Frames(5);
        Assert.False(segment.activeSelf);
        // After 5 + 165 = 170 frames (about 2.83 s) the door is still open, and by 190 frames
        // (about 3.17 s) it has shut. The delay ends between those two times.
        Frames(165);
        Assert.False(segment.activeSelf);
        Frames(20);
        Assert.True(segment.activeSelf);
        Assert.Equal(26, At.x, 2);
    }

    [Fact]
    public void WalkingThroughMovesThePlayerAndTheCameraIntoRoom2AndSwitchesTheMusic()
    {
        StartWith("Bullet");
        CamFollowPlayer follow = Camera.main.GetComponent<CamFollowPlayer>();
        AudioSource music = follow.GetComponent<AudioSource>();
        WalkToTheDoor();
        Frames(1, X);
        // The camera script clears activeRoom during the room change, and holding right walks the
        // player into the doorway.
        Until(() => follow.activeRoom == null, 60, RightArrow);
        Assert.False(Get<PlayerRun>().enabled);
        Until(() => follow.activeRoom != null, 200);
        Assert.Equal("Room2", follow.activeRoom.name);
        Assert.Null(GameObject.Find("Room1"));
        Assert.InRange(At.x, 30.4f, 31);
        Assert.True(Get<PlayerRun>().enabled && follow.followPlayer);
        Assert.Equal("Room2 music", music.clip.name);
        Assert.True(music.isPlaying);
        Frames(1);
        // The view's half-width is 4 × 16/9 ≈ 7.11, so a camera at 27.5 + 7.11 ≈ 34.61 puts the
        // view's left edge at x 27.5.
        Near(new Vector3(27.5f + 4 * 16 / 9f, 3.5f, -10), follow.transform.position);
        Assert.Equal(4, Camera.main.orthographicSize, 3);
    }

    [Fact]
    public void AMissileDoorOpensAfterFiveMissilesAndStaysOpen()
    {
        StartWith("Missile");
        Get<PlayerInventory>().hasMissiles = true;
        // One frame of V arms missiles; without it, X fires the ordinary shot.
        Frames(1, V);
        WalkToTheDoor();
        for (int i = 0; i < 4; i++)
        {
            Frames(1, X);
            Frames(5);
        }
        Assert.True(segment.activeSelf);
        Frames(1, X);
        Frames(5);
        Assert.False(segment.activeSelf);
        // Five shots open it and the count reaches 0, so those five were all the missiles the
        // player had.
        Assert.Equal(0, Get<PlayerInventory>().num_missiles);
        // 300 frames is 5 s, longer than the bullet door stays open.
        Frames(300);
        Assert.False(segment.activeSelf);
    }

    [Fact]
    public void AButtonDoorIsOpenWhileItsButtonIsPressed()
    {
        StartWith("Button", () => Button(10, door.gameObject.AddComponent<GetPower>()));
        Until(() => !segment.activeSelf, 200, RightArrow);
        // The door is open by the time the player reaches about x 9, before the button at x 10.
        Assert.Equal(9, At.x, 0);
        Until(() => segment.activeSelf, 100, RightArrow);
        Assert.True(At.x > 10.5f);
    }
}
