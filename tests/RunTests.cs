using UnityEngine;
using Xunit;

public class RunTests : Play
{
    [Fact]
    public void RunsRightThenLeft()
    {
        Start();
        Frames(30, KeyCode.RightArrow);
        float right = player.transform.position.x;
        Assert.True(right > 3, $"walked right to {right}");
        Frames(60, KeyCode.LeftArrow);
        Assert.True(player.transform.position.x < right - 2);
    }
}
