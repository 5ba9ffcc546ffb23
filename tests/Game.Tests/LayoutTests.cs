/*
 * Checks two kinds of scene helper in a built test world. One is the camera component that swaps
 * each napkin's side offsets and scale to match the screen shape. The other is the pair of
 * particle helpers: one stops a looped effect after a set time, and one holds emission off for one
 * frame. Each test builds its objects inside Host.Build, then drives the world with a screen size,
 * frames or run time before asserting. AspectReposition sets the static Aspect, and the tests read
 * it back.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The napkins laid out for the screen's shape.
/// </summary>
public class LayoutTests : GameTest
{
    CameraAspectBehaviour layout;

    /// <summary>
    /// Puts the napkin 20 units out on its own side at depth 1 with offsets (7, 70), which no
    /// camera table holds, so finding a table value proves the offsets were replaced.
    /// </summary>
    GR_Alignment Napkin(string name, GR_Alignment.hAlignment side)
    {
        GR_Alignment napkin = null;
        Host.Build(() =>
        {
            napkin = new GameObject(name).AddComponent<GR_Alignment>();
            napkin.horizontal = side;
            napkin.Offsets = new Vector2(7, 70);
            napkin.transform.position = new Vector3(side == GR_Alignment.hAlignment.left ? -20 : 20, 0, 1);
        });
        return napkin;
    }

    void BuildCamera()
    {
        Host.Build(() =>
        {
            // The wide test takes the camera's half-height from the second argument and derives
            // the half-width as 5 × width / height.
            layout = Make.MainCamera(-20, 5).gameObject.AddComponent<CameraAspectBehaviour>();
            // Each table gives the right side an odd x and the left side an even x, with y ten
            // times x. The theory can then name a whole pair by one number, and a swapped side
            // would show.
            layout.rightOffsets16t9 = new Vector2(1, 10);
            layout.leftOffsets16t9 = new Vector2(2, 20);
            layout.rightOffsets4t3 = new Vector2(3, 30);
            layout.leftOffsets4t3 = new Vector2(4, 40);
            layout.rightOffsets16t10 = new Vector2(5, 50);
            layout.leftOffsets16t10 = new Vector2(6, 60);
        });
    }

    [Fact]
    public void WideScreenGivesTheNapkinsTheir16To9Offsets()
    {
        BuildCamera();
        var left = Napkin("Left", GR_Alignment.hAlignment.left);
        var right = Napkin("Right", GR_Alignment.hAlignment.right);
        layout.AddNapkin(left, false);
        layout.AddNapkin(right, true);
        Host.SetScreen(1920, 1080);

        layout.AspectReposition();

        Assert.Equal(Aspects.wide, CameraAspectBehaviour.Aspect);
        Assert.Equal(new Vector2(2, 20), left.Offsets);
        Assert.Equal(new Vector2(1, 10), right.Offsets);
        // For 1920×1080 this is 5 × 16/9 ≈ 8.89, so the left napkin should sit at x ≈ 2 − 8.89 =
        // −6.89 and the right one at ≈ 7.89, both keeping z = 1.
        float halfWidth = 5f * 1920 / 1080;
        Assert.True(new Vector3(2 - halfWidth, 20, 1) == left.GetAlignedPosition(), left.GetAlignedPosition().ToString());
        Assert.True(new Vector3(halfWidth - 1, 10, 1) == right.GetAlignedPosition(), right.GetAlignedPosition().ToString());
    }

    /// <summary>
    /// The rows mark the ratio bands: 1.78 is wide, and 1024×768 is iPad with a 0.9 scale. 1.6 and
    /// 1.7 both count as 16:10, while 1.8 falls to other with zero offsets.
    /// </summary>
    [Theory]
    [InlineData(1920, 1080, Aspects.wide, 1f, 2f, 1f)]
    [InlineData(1024, 768, Aspects.iPad, 3f, 4f, 0.9f)]
    [InlineData(1280, 800, Aspects.t1610, 5f, 6f, 1f)]
    [InlineData(1700, 1000, Aspects.t1610, 5f, 6f, 1f)]
    [InlineData(1800, 1000, Aspects.other, 0f, 0f, 1f)]
    public void ScreenShapePicksTheOffsetsForEveryNapkinAlike(int width, int height, Aspects aspect, float rightX, float leftX, float scale)
    {
        BuildCamera();
        var left = Napkin("Left", GR_Alignment.hAlignment.left);
        var right = Napkin("Right", GR_Alignment.hAlignment.right);
        var lateLeft = Napkin("LateLeft", GR_Alignment.hAlignment.left);
        var lateRight = Napkin("LateRight", GR_Alignment.hAlignment.right);
        layout.AddNapkin(left, false);
        layout.AddNapkin(right, true);
        Host.SetScreen(width, height);

        layout.AspectReposition();
        Assert.Equal(aspect, CameraAspectBehaviour.Aspect);
        // Aspect is static, so it is set to a value no row expects. The next assertion shows that
        // the single repositions work the aspect out again.
        CameraAspectBehaviour.Aspect = (Aspects)(-1);
        layout.AspectRepositionOne(lateLeft, false);
        layout.AspectRepositionOne(lateRight, true);

        Assert.Equal(aspect, CameraAspectBehaviour.Aspect);
        Assert.Equal(new Vector2(leftX, 10 * leftX), left.Offsets);
        Assert.Equal(new Vector2(rightX, 10 * rightX), right.Offsets);
        Assert.Equal(scale, right.transform.localScale.x);
        Assert.Equal(left.Offsets, lateLeft.Offsets);
        Assert.Equal(right.Offsets, lateRight.Offsets);
        Assert.Equal(right.transform.localScale.x, lateRight.transform.localScale.x);
        Assert.Equal(left.transform.localScale.x, lateLeft.transform.localScale.x);
    }
}

/// <summary>
/// The particle effect helpers: the looped effect's stop timer and the emission restart.
/// </summary>
public class EffectTests : GameTest
{
    /// <summary>
    /// Returns a playing particle system together with the movement component on the same object,
    /// with the auto-stop helper given the duration.
    /// </summary>
    static (ParticleSystem, CFX_Demo_Translate) LoopedEffect(float duration)
    {
        ParticleSystem system = null;
        CFX_Demo_Translate translate = null;
        Host.Build(() =>
        {
            var go = new GameObject("Effect");
            system = go.AddComponent<ParticleSystem>();
            translate = go.AddComponent<CFX_Demo_Translate>();
            go.AddComponent<CFX_AutoStopLoopedEffect>().effectDuration = duration;
        });
        system.Play();
        return (system, translate);
    }

    [Fact]
    public void LoopedEffectStopsAfterItsDurationWithItsMovement()
    {
        var (system, translate) = LoopedEffect(1f);

        // With a one-second duration, 0.9 s is inside it and the total of 1.1 s is past it, so the
        // stop must fall between the two checks.
        Host.Run(0.9f);
        Assert.True(system.isPlaying);
        Assert.True(translate.enabled);

        Host.Run(0.2f);
        Assert.False(system.isPlaying);
        Assert.False(translate.enabled);
    }

    [Fact]
    public void LoopedEffectWithZeroDurationNeverStops()
    {
        // A zero duration turns the stop off: after three seconds the system and the movement
        // still run.
        var (system, translate) = LoopedEffect(0f);

        Host.Run(3f);

        Assert.True(system.isPlaying);
        Assert.True(translate.enabled);
    }

    [Fact]
    public void ThreadFixTurnsEmissionOffUntilTheNextFrameChildrenIncluded()
    {
        ParticleSystem parent = null, child = null;
        Host.Build(() =>
        {
            var go = new GameObject("Effect");
            parent = go.AddComponent<ParticleSystem>();
            child = Make.Obj("Sparks", go.transform).Add<ParticleSystem>();
            go.AddComponent<CFX_ShurikenThreadFix>();
        });

        // Right after the build, before any frame, emission is off on the parent and on the child
        // system created under it.
        Assert.False(parent.enableEmission);
        Assert.False(child.enableEmission);

        Host.Frame();

        Assert.True(parent.enableEmission && parent.isPlaying);
        Assert.True(child.enableEmission && child.isPlaying);
    }
}
