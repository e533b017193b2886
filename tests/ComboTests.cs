/*
 * Each test calls Combo once for each shot type against one heavy ability and checks what the shot
 * became, finding objects by name or by projectile type. Combo holds gamepad 0's heavy ability,
 * has gamepad 1 fire one shot leftward into it, then steps 0.02 s at a time until no projectile of
 * the shot's type is left. The Single checks after each call need the scene to hold only that
 * call's objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using Type = AbilityBehaviour.Type;

/// <summary>
/// An ally's shot into a heavy ability of another element, the twelve pairs grouped by the heavy ability.
/// </summary>
public class ComboTests
{
    // Gamepad 0 holds its heavy ability; its ally on gamepad 1 then shoots into it from the right,
    // and the game runs until the shot has done its combo.
    private static Host Combo(int heavy, int shot, float charge)
    {
        Host host = Match(heavy, shot, 0);
        host.Run($"0 HeavyAttack 1\nwait {charge}\n1 Aim -1 0\n1 LightAttack 1\nwait 0.12\n1 LightAttack 0");
        // Ends once the shot is gone or no longer has its own type, as with the Type.None
        // projectile checked in ShotsIntoAWaterBarrier.
        while (All<Projectile>().Any(p => p.type == (Type)shot))
        {
            host.Run("wait 0.02");
        }
        return host;
    }

    [Fact]
    public void ShotsIntoAFireAura()
    {
        Combo(0, 1, 0.3f);
        // -16 is the speed of a plain leftward shot, as in
        // LightAttackShootsAlongTheAimWithACooldown.
        Assert.Equal(-16, Assert.Single(Named("SteamBubble")).GetComponent<Rigidbody>().velocity.x, 2);
        Assert.Empty(All<Projectile>());

        Combo(0, 3, 0.3f);
        Assert.Equal(8, Assert.Single(Named("Tornado")).GetComponent<Rigidbody>().velocity.magnitude, 2);

        Combo(0, 2, 0.3f).Run("wait 0.2");
        Assert.Empty(Named("FireAura"));
    }

    [Fact]
    public void ShotsIntoAWaterBarrier()
    {
        // 0.55 s is just past a full charge, which BarrierRisesOnceTheChargeIsFull puts at 0.5 s.
        Host host = Combo(1, 0, 0.55f);
        Assert.Equal(-7, Assert.Single(Named("GeyserWave")).transform.position.x, 2);
        host.Run("wait 0.5");
        // Rounding to whole units allows some drift: there are three waves, one unit apart, each
        // further left.
        Assert.Equal(new[] { -7f, -8f, -9f }, Named("GeyserWave").Select(w => (float)System.Math.Round(w.transform.position.x)));

        Combo(1, 2, 0.55f);
        Projectile bigger = Assert.Single(All<Projectile>());
        Assert.Equal(2, bigger.transform.localScale.x);
        Assert.Equal(Type.None, bigger.type);

        Combo(1, 3, 0.55f);
        // -32 is twice the plain shot's -16.
        Assert.Equal(-32, Assert.Single(All<Projectile>()).GetComponent<Rigidbody>().velocity.x, 2);
    }

    [Fact]
    public void ShotsIntoAnEarthBarrier()
    {
        Combo(2, 0, 0.55f);
        Assert.Equal(3, All<Projectile>().Count(p => p.type == Type.Earth));
        Assert.DoesNotContain(All<Projectile>(), p => p.type == Type.Fire);

        Combo(2, 1, 0.55f);
        GameObject barrier = Assert.Single(Named("EarthBarrier"));
        Assert.Equal(2, barrier.transform.localScale.x);
        Assert.Equal(5, barrier.GetComponent<DestroyAfter>().duration);

        Combo(2, 3, 0.55f);
        Assert.Equal(-7, Assert.Single(Named("EarthBarrier")).transform.position.x, 2);
    }

    [Fact]
    public void ShotsIntoAWindGust()
    {
        Combo(3, 0, 0.55f);
        GameObject gust = Assert.Single(Named("WindGust"));
        Assert.Same(gust.transform, Assert.Single(Named("FireTornado")).transform.parent);
        Assert.Equal("FireTornado", gust.GetComponent<AudioSource>().clip.name);
        Assert.True(gust.GetComponent<AudioSource>().isPlaying);

        Combo(3, 1, 0.55f);
        Assert.Same(Fighter(0).GetComponentInChildren<AbilityController>().transform, Assert.Single(Named("Beam")).transform.parent);

        Combo(3, 2, 0.55f);
        Assert.Equal(3, All<Projectile>().Count(p => p.type == Type.Wind));
    }
}
