/*
 * Checks that a UI rotator set to 90 degrees a second has turned its rect about 45 degrees after
 * half a virtual second.
 */
using UnityEngine;
using Xunit;

[Collection("game")]
public class EngineTests
{
    [Fact]
    public void RotateOverTimeUITurnsItsRectBySpeedPerSecond()
    {
        Game.Start();
        var rotator = new GameObject("Rotator").AddComponent<RotateOverTimeUI>();
        rotator.speed = 90f;
        Host.Wait(0.5f);
        Assert.InRange(rotator.rect.localEulerAngles.z, 43f, 47f);
        Object.Destroy(rotator.gameObject);
    }
}
