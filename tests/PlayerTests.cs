/*
 * Checks the player's own movement and states: running, lava, jumping, falling, poses, the morph
 * ball and the camera that follows. Each test wakes the plain level through Start, holds keys
 * frame by frame, and then reads the player's components through Get and its position through At.
 * States are compared with PlayerState values imported statically.
 */
using UnityEngine;
using Xunit;
using static PlayerDirection.PlayerState;
using static UnityEngine.KeyCode;

public class PlayerTests : Play
{
    PlayerDirection Direction => Get<PlayerDirection>();

    [Fact]
    public void RunsBothWays()
    {
        Start();
        Frames(30, RightArrow);
        // Half a second of running reaches a speed of 5.
        Assert.Equal(5, Get<Rigidbody2D>().linearVelocity.x, 3);
        float right = At.x;
        Frames(60, LeftArrow);
        Assert.True(At.x < right - 3);
    }

    [Fact]
    public void LavaSlowsTheRunAndDrainsAPointASecondUntilLeft()
    {
        // The lava is 6 wide and centred at x 12, so it spans x 9–15.
        Start(() => Box("Lava", 12, 1.5f, 6, 2, "Untagged", true).AddComponent<LavaLogic>());
        PlayerHealth health = Get<PlayerHealth>();
        Until(() => health.health < 30, 120, RightArrow);
        Frames(30, RightArrow);
        // In the lava the run speed drops from 5 to 2.
        Assert.Equal(2, Get<Rigidbody2D>().linearVelocity.x, 3);
        Frames(100, RightArrow);
        // The first point goes on entry, and two more go over the next 130 frames (about 2.2 s).
        Assert.Equal(27, health.health);
        Until(() => At.x > 16, 200, RightArrow);
        Frames(90, RightArrow);
        Assert.Equal(5, Get<Rigidbody2D>().linearVelocity.x, 3);
        // Out of the lava the speed is back to 5, and only one more point was lost before leaving.
        Assert.Equal(26, health.health);
    }

    [Fact]
    public void AHeldJumpRisesHigherThanATappedOne()
    {
        Start();
        Frames(10);
        // Peak holds Z for the first held frames of a 90-frame jump and returns the highest y
        // reached.
        float Peak(int held)
        {
            float top = 0;
            for (int i = 0; i < 90; i++)
            {
                Frames(1, i < held ? new[] { Z } : new KeyCode[0]);
                top = Mathf.Max(top, At.y);
            }
            return top;
        }
        float tapped = Peak(1), high = Peak(60);
        // The ground height is 1.5, so a tap must rise above 2.5, and a held jump must go at least
        // 0.4 higher than the tap.
        Assert.True(tapped > 2.5f && high > tapped + 0.4f, $"tapped {tapped}, held {high}");
        // After 90 frames the player has landed again.
        Assert.True(Get<PlayerJump>().grounded);
    }

    [Fact]
    public void LeavingTheGroundFallsAndTouchingItLands()
    {
        Start();
        Frames(10);
        // Moving the player 3 units up leaves it in the air without a jump.
        player.transform.position += Vector3.up * 3;
        Frames(1);
        Assert.Equal(Falling, Direction.state);
        Assert.False(Get<PlayerJump>().grounded);
        Frames(60);
        Assert.Equal(Standing, Direction.state);
        // It lands back at the ground height of 1.5.
        Assert.Equal(1.5f, At.y, 2);
    }

    [Fact]
    public void PosesFollowTheMovesAndTheSheet()
    {
        Start();
        Frames(5);
        Assert.Equal(Standing, Direction.state);
        Assert.Equal("normal standingForward", Get<SpriteRenderer>().sprite.name);
        Frames(10, RightArrow);
        Assert.Equal(Walking, Direction.state);
        // Jumping while walking gives a spin jump.
        Frames(1, RightArrow, Z);
        Assert.Equal(SpinJumping, Direction.state);
        // W looks up in a spin jump as UpArrow does, and D cancels it as RightArrow does.
        Frames(2, W);
        Assert.True(Direction.IsLookingUp());
        Frames(2, UpArrow, D);
        Assert.False(Direction.IsLookingUp());
        // A second of no keys lets the spin jump land.
        Frames(60);
        Assert.Equal(Standing, Direction.state);
        Frames(2, UpArrow);
        Assert.True(Direction.IsLookingUp());
        Assert.Equal("normal standingUpward", Get<SpriteRenderer>().sprite.name);
        Get<PlayerInventory>().hasMissiles = true;
        Frames(1, V);
        Frames(1);
        // The missile pose appears one frame after V.
        Assert.Equal("missile standingForward", Get<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void TheMorphBallNeedsItsItemAndRoomOverheadToStandUp()
    {
        // The ceiling spans x 7–13 and y 1.5–2.5, low enough that only the ball fits under it.
        Start(() => Box("Low Ceiling", 10, 2, 6));
        PlayerStates states = player.GetComponent<PlayerStates>();
        Frames(1, DownArrow);
        Frames(1);
        // Without hasMorphBall, DownArrow leaves the player standing.
        Assert.True(states.standing.activeSelf);
        player.GetComponent<PlayerInventory>().hasMorphBall = true;
        Frames(1, DownArrow);
        Assert.False(states.standing.activeSelf);
        Assert.True(states.morphed.activeSelf);
        Until(() => At.x > 10, 200, RightArrow);
        // The ball turns while it rolls.
        Assert.NotEqual(0, states.morphed.transform.rotation.z);
        Frames(1, UpArrow);
        // Under the ceiling, UpArrow cannot stand the player up.
        Assert.True(states.morphed.activeSelf);
        Until(() => At.x > 14.5f, 200, RightArrow);
        Frames(1, UpArrow);
        // At x 14.5 the player has passed the ceiling's end at 13, so standing works.
        Assert.True(states.standing.activeSelf);
        Assert.False(states.morphed.activeSelf);
    }

    [Fact]
    public void TheCameraFollowsThePlayerAndStopsAtTheRoomsEdge()
    {
        Start();
        Transform camera = Camera.main.transform;
        Frames(120, RightArrow);
        // After 2 s of running, the camera's x matches the player's, and its y stays at 3.5.
        Assert.Equal(At.x, camera.position.x, 3);
        Assert.Equal(3.5f, camera.position.y, 3);
        Frames(240, RightArrow);
        Assert.Equal(26, At.x, 1);
        // The view's half-width is 4 × 16/9 ≈ 7.11, so the camera stops at 27.5 − 7.11 ≈ 20.39,
        // keeping the room's edge at x 27.5 in view while the player stands at 26.
        Assert.Equal(27.5f - 4 * 16 / 9f, camera.position.x, 3);
        Assert.Equal(-10, camera.position.z);
    }
}
