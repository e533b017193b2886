/*
 * Runs rule checks as Host command scripts: each test builds a game with Game or Match, sends pad
 * presses, axes and waits, then checks the show output, fighters' health bars or scene objects.
 */
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The rules and branches that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void CountdownWaitsForEveryJoinedPlayer()
    {
        // Pad 0 confirms after one join, so the banner must stay hidden while it is the only ready
        // pad.
        Host host = Game("0 A 1\nwait 0.1\njoin\nwait 0.1\n0 A 1\nwait 0.5");
        Assert.DoesNotContain("CountdownBanner", host.Run("show"));
        // Two more pads join but only pad 1 confirms, so pad 2 still holds the countdown back.
        host.Run("join\njoin\nwait 0.1\n1 A 1\nwait 0.5");
        Assert.DoesNotContain("CountdownBanner", host.Run("show"));
        host.Run("2 A 1\nwait 0.1");
        Assert.Contains("CountdownBanner", host.Run("show"));
    }

    [Fact]
    public void HalfPressedButtonsDoNothing()
    {
        Host host = Game("0 A 0.5\n0 X 0.5\nwait 0.1");
        Assert.Contains("Buttons", host.Run("show"));
        Assert.DoesNotContain("Credits", host.Run("show"));

        Match(0, 1).Run("0 Jump 0.5\n0 LightAttack 0.5\nwait 0.3");
        // A half-pressed Jump leaves the fighter at y -3, to two decimals.
        Assert.Equal(-3, Fighter(0).transform.position.y, 2);
        Assert.Empty(All<Projectile>());
    }

    [Fact]
    public void FireAuraPopsOnReleaseAndHurtsOnlyEnemiesItTouches()
    {
        Host host = Match(0, 1);
        AbilityController fire = Fighter(0).GetComponentInChildren<AbilityController>();
        host.Run("0 HeavyAttack 1\nwait 0.3\n0 HeavyAttack 0\nwait 0.1");
        Assert.Empty(Named("FireAura"));
        Assert.Equal("FirePop", fire.audio.clip.name);

        // Pad 1 walks left, stops, and then pad 0 holds the aura for 0.8 seconds, leaving pad 1 at
        // one third health.
        host.Run("1 Move -1 0\nwait 0.5\n1 Move 0 0\nwait 0.3\n0 HeavyAttack 1\nwait 0.8");
        Assert.Equal(1f / 3, Fighter(1).healthBar.fillAmount, 3);
        Assert.Equal(1, Fighter(0).healthBar.fillAmount);
        Assert.Empty(Named("FireAura"));
    }

    [Fact]
    public void ShotsThatMeetDestroyEachOther()
    {
        Host host = Match(0, 1);
        // Both pads fire at each other for 0.2 seconds, so no shot reaches a fighter.
        host.Run("0 Aim 1 0\n1 Aim -1 0\n0 LightAttack 1\n1 LightAttack 1\nwait 0.2\n0 LightAttack 0\n1 LightAttack 0\nwait 0.5");
        Assert.Empty(All<Projectile>());
        Assert.Equal(1, Fighter(0).healthBar.fillAmount);
        Assert.Equal(1, Fighter(1).healthBar.fillAmount);
    }

    [Fact]
    public void UnknownCommandsAreReported()
    {
        Host host = Game("");
        Assert.Equal("unknown command: dance\n", host.Run("dance"));
        // Move with one axis value is rejected, so argument counts are checked as well as command
        // names.
        Assert.Equal("unknown command: 0 Move 1\n", host.Run("0 Move 1"));
    }
}
