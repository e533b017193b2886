/*
 * Each test drives the game through Host.Run scripts with one command per line: a gamepad number,
 * an input name and its values, or wait with a number of seconds, which pass in fixed 0.02 s
 * steps. Game is used to start from the menu, and Match where a fight with given characters is
 * needed. Results are read from host.scene, from objects found by name or type, and from the text
 * that show returns. Asserts with a third number compare after rounding to that many decimals.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// One test a job of the game, through the start's scene and its typed commands.
/// </summary>
public class GameTests
{
    [Fact]
    public void MenuOpensCreditsAndSelectionAndQuits()
    {
        Host host = Game("0 X 1\nwait 0.1");
        string shown = host.Run("show");
        // The pair in parentheses has the format of the stub's Vector3.ToString, which prints x
        // and y only.
        Assert.Contains("Credits (0, 0) [text \"Credits\"]", shown);
        Assert.DoesNotContain("Buttons", shown);

        host.Run("0 B 1\nwait 0.1\n0 A 1\nwait 0.1");
        shown = host.Run("show");
        Assert.Contains("CharacterSelection", shown);
        Assert.Contains("Arena", shown);
        Assert.DoesNotContain("Buttons", shown);
        Assert.False(Application.quitRequested);

        // B pressed at the main menu quits, which the stub records in Application.quitRequested.
        Game("0 B 1");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void GamepadsJoinIntoTeamsUpToFour()
    {
        Host host = Game("0 A 1\nwait 0.1\njoin\njoin\nwait 0.1");
        MainMenu menu = host.scene.menu;
        CharacterChoice choice = menu.scene.GetComponent<CharacterChoice>();
        // After two joins the first two player slots are shown and the third is not, and the first
        // two players are on different teams.
        Assert.True(menu.player1.activeSelf && menu.player2.activeSelf && !menu.player3.activeSelf);
        Assert.False(menu.player1Disconnected.activeSelf || menu.player2Disconnected.activeSelf);
        Assert.Equal(choice.team1Color, menu.player1Frame.color);
        Assert.Equal(choice.team1Color, Fighter(0).healthBar.color);
        Assert.Equal(choice.team2Color, menu.player2Banner.color);
        Assert.Equal(2, Fighter(1).team);

        // A third player regroups the teams: the second fighter moves to team 1 and the third
        // frame takes team 2's colour.
        host.Run("join\nwait 0.1");
        Assert.Equal(1, Fighter(1).team);
        Assert.Equal(choice.team1Color, menu.player2Frame.color);
        Assert.Equal(choice.team2Color, menu.player3Frame.color);

        // Two more joins would make five players, yet the count stops at four.
        host.Run("join\njoin\nwait 0.1");
        Assert.Equal(4, host.scene.joining.playerCount);
        Assert.True(menu.player4.activeSelf);
    }

    [Fact]
    public void SelectStepsThroughCharactersUntilReady()
    {
        // Select -1 from the first character wraps to the last one, index 3 of characterList,
        // which is Wind.
        Host host = Game("0 A 1\nwait 0.1\njoin\nwait 0.1\n0 Select -1");
        MainMenu menu = host.scene.menu;
        Assert.Equal("Wind", menu.player1Image.sprite.name);
        Assert.Equal(menu.characterList[3].backgroundColor, menu.player1Background.color);

        // From index 3, two steps of 1 wrap to 0 and then reach 1, which is Water; the 0.5 tilt
        // then leaves the choice where it is.
        host.Run("0 Select 1\n0 Select 1\n0 Select 0.5");
        Assert.Equal("Water", menu.player1Image.sprite.name);

        // A readies the player, after which Select is ignored, so the choice stays at index 1.
        host.Run("0 A 1\n0 Select 1");
        Assert.True(menu.IsReadyP1 && menu.readyBannerP1.activeSelf);
        Assert.Equal("Water", menu.player1Image.sprite.name);
        Assert.Equal(1, menu.characters[0]);

        // B un-readies the player, and Select works again: index 1 steps to 2, which is Earth.
        host.Run("0 B 1\n0 Select 1");
        Assert.False(menu.IsReadyP1 || menu.readyBannerP1.activeSelf);
        Assert.Equal("Earth", menu.player1Image.sprite.name);
    }

    [Fact]
    public void CountdownStartsTheMatchWhenAllAreReady()
    {
        Host host = Game("0 A 1\nwait 0.1\njoin\njoin\nwait 0.1\n0 Select 1\n0 A 1\n1 A 1\nwait 1.1");
        Assert.Contains("Countdown (0, 0) [text \"4\"]", host.Run("show"));

        // One player's B cancels the countdown and removes its banner; readying again restarts the
        // count at 4.
        host.Run("1 B 1\nwait 0.1");
        Assert.DoesNotContain("CountdownBanner", host.Run("show"));
        host.Run("1 A 1\nwait 1.1");
        Assert.Contains("Countdown (0, 0) [text \"4\"]", host.Run("show"));

        host.Run("wait 4");
        Assert.Contains("Loading", host.Run("show"));
        host.Run("0 A 1\nwait 1");
        HealthController first = Fighter(0), second = Fighter(1);
        Assert.True(first.GetComponentInChildren<WaterAbilityController>() && second.GetComponentInChildren<WaterAbilityController>());
        Assert.Equal(-6, first.transform.position.x, 2);
        Assert.Equal(-3, first.transform.position.y, 2);
        Assert.Equal(-2, second.transform.position.x, 2);
        Assert.Equal(new[] { first.gameObject }, Score.Instance.team1);
        Assert.Equal(new[] { second.gameObject }, Score.Instance.team2);
        Assert.False(first.GetComponent<MovementController>().BlockInputs);
        Assert.False(host.scene.menu.gameObject.activeSelf);
    }

    [Fact]
    public void FightersRunJumpAndFace()
    {
        Host host = Match(0, 1);
        MovementController fighter = Fighter(0).GetComponent<MovementController>();
        Transform body = fighter.transform;
        host.Run("0 Move 1 0\nwait 0.5");
        Assert.True(body.position.x > -4.5f);
        Assert.Equal(true, fighter.anim.parameters["isMoving"]);
        // The animator's x scale gives the facing: 1 for right, -1 for left.
        Assert.Equal(1, fighter.anim.transform.localScale.x);
        host.Run("0 Move -1 0\nwait 0.3");
        Assert.Equal(-1, fighter.anim.transform.localScale.x);
        // Move is still held left here, so facing right again shows that the aim decides the
        // facing over the movement.
        host.Run("0 Aim 1 0\nwait 0.1");
        Assert.Equal(1, fighter.anim.transform.localScale.x);

        host.Run("0 Move 0 0\n0 Aim 0 0\n0 Jump 1\nwait 0.3");
        float high = body.position.y;
        Assert.True(high > -1.5f);
        // Releasing and pressing jump again in mid-air does not lift the fighter, so it ends up
        // below the sampled height.
        host.Run("0 Jump 0\nwait 0.1\n0 Jump 1\nwait 0.1");
        Assert.True(body.position.y < high);
        host.Run("0 Jump 0\nwait 1");
        Assert.Equal(-3, body.position.y, 2);

        float peak = -3;
        // A 0.06 s tap, sampled over 30 frames of 0.02 s, must peak between -2.5 and -1.5, lower
        // than the held jump, which is above -1.5 at 0.3 s.
        host.Run("0 Jump 1\nwait 0.06\n0 Jump 0");
        for (int frame = 0; frame < 30; frame++)
        {
            host.Run("wait 0.02");
            peak = System.Math.Max(peak, body.position.y);
        }
        Assert.InRange(peak, -2.5f, -1.5f);
    }

    [Fact]
    public void LightAttackShootsAlongTheAimWithACooldown()
    {
        Host host = Match(0, 1);
        AbilityController fire = Fighter(0).GetComponentInChildren<AbilityController>();
        host.Run("0 Aim 1 1\n0 LightAttack 1\nwait 0.12");
        Vector3 velocity = Assert.Single(All<Projectile>()).GetComponent<Rigidbody>().velocity;
        // Aim (1, 1) at speed 16 gives 16 / √2 ≈ 11.31 on each axis.
        Assert.Equal(11.31f, velocity.x, 2);
        Assert.Equal(11.31f, velocity.y, 2);
        Assert.True(fire.audio.isPlaying);
        Assert.Equal("FireShot", fire.audio.clip.name);
        // With the button still held, no second shot leaves within 0.2 s more.
        host.Run("wait 0.2");
        Assert.Single(All<Projectile>());

        host.Run("0 LightAttack 0\nwait 1.5\n0 Aim -0.4 0.3\n0 LightAttack 1\nwait 0.12");
        // Aim (-0.4, 0.3) has length 0.5, and an x of -16 means the shot flies straight left at
        // full speed rather than along 16 × (-0.8, 0.6) = (-12.8, 9.6).
        Assert.Equal(-16, Assert.Single(All<Projectile>()).GetComponent<Rigidbody>().velocity.x, 2);
    }

    [Fact]
    public void FireAuraGrowsWhileHeldAndPops()
    {
        Host host = Match(0, 1);
        AbilityController fire = Fighter(0).GetComponentInChildren<AbilityController>();
        host.Run("0 HeavyAttack 1\nwait 0.5");
        // After 0.5 s of holding, the aura's scale is 0.5; by 1.1 s it has popped, and the
        // ability's clip has switched to FirePop.
        Assert.Equal(0.5f, Assert.Single(Named("FireAura")).transform.localScale.x, 2);
        host.Run("wait 0.6");
        Assert.Empty(Named("FireAura"));
        Assert.Equal("FirePop", fire.audio.clip.name);
    }

    [Theory]
    [InlineData(1, "WaterBarrier")]
    [InlineData(2, "EarthBarrier")]
    public void BarrierRisesOnceTheChargeIsFull(int character, string barrier)
    {
        Host host = Match(character, 0);
        Image charge = Fighter(0).GetComponentsInChildren<Image>().Single(i => i.gameObject.name == "Charge");
        host.Run("0 HeavyAttack 1\nwait 0.3");
        // A fill of 0.6 after 0.3 s means 2 per second, so the bar is full at 0.5 s; the barrier
        // is looked for at 0.9 s, after that point.
        Assert.Equal(0.6f, charge.fillAmount, 2);
        Assert.Empty(Named(barrier));
        host.Run("wait 0.6");
        Assert.Single(Named(barrier));
        host.Run("0 HeavyAttack 0\nwait 0.1");
        Assert.Equal(0, charge.fillAmount);
    }

    [Fact]
    public void WindGustMakesTheFighterFly()
    {
        Host host = Match(3, 0);
        MovementController fighter = Fighter(0).GetComponent<MovementController>();
        host.Run("0 HeavyAttack 1\nwait 0.6");
        Assert.True(fighter.flying);
        Assert.True(Assert.Single(Named("WindGust")).GetComponent<AudioSource>().isPlaying);
        Rigidbody body = fighter.target.GetComponent<Rigidbody>();
        bool right = false, up = false;
        // Over 40 frames of 0.02 s, the velocity must turn positive on x and on y at some point
        // while the fighter flies.
        for (int frame = 0; frame < 40; frame++)
        {
            host.Run("wait 0.02");
            right |= body.velocity.x > 0;
            up |= body.velocity.y > 0;
        }
        Assert.True(right && up);
        // While flying, moving up lifts the fighter above y -1, and the light attack fires
        // nothing.
        host.Run("0 Move 0 1\n0 LightAttack 1\nwait 0.5");
        Assert.True(fighter.transform.position.y > -1);
        Assert.Empty(All<Projectile>());
        host.Run("0 LightAttack 0\nwait 1.5");
        Assert.False(fighter.flying);
    }

    [Fact]
    public void ShotsHurtEnemiesPassAlliesBounceAndExpire()
    {
        Host host = Match(0, 1, 2, 3);
        host.Run("0 Aim -1 1\n0 LightAttack 1\n1 Aim 0 1\n1 LightAttack 1\n3 Aim -1 0\n3 LightAttack 1\nwait 0.3\n0 LightAttack 0\n1 LightAttack 0\n3 LightAttack 0\nwait 0.4");
        Projectile bounced = All<Projectile>().Single(p => p.type == AbilityBehaviour.Type.Fire);
        Assert.True(bounced.GetComponent<Rigidbody>().velocity.x > 0 && bounced.GetComponent<Rigidbody>().velocity.y > 0);
        Assert.Equal(1, Fighter(2).healthBar.fillAmount);
        // Fighter 2 is untouched, while fighter 1 keeps 2/3 of its health, so one third is gone.
        Assert.Equal(2f / 3, Fighter(1).healthBar.fillAmount, 3);
        host.Run("wait 0.8");
        Assert.Empty(All<Projectile>());
    }

    [Fact]
    public void KnockoutGivesTheOtherTeamOnePoint()
    {
        Host host = Match(0, 1, 2);
        Score score = Score.Instance;
        HealthController target = Fighter(1);
        SpriteRenderer sprite = target.GetComponentInChildren<SpriteRenderer>();
        // Gamepad 2 shoots left at fighter 1, whose sprite is tinted while hit and turns white
        // again 0.2 s later.
        host.Run("2 Aim -1 0\n2 LightAttack 1\nwait 0.3");
        Assert.NotEqual(Color.white, sprite.color);
        host.Run("wait 0.2");
        Assert.Equal(Color.white, sprite.color);

        // After 1.3 s of fire in all, fighter 1 is knocked out: the dead parameter is set, inputs
        // are blocked and the sprite is hidden.
        host.Run("wait 0.8");
        Assert.Equal(true, target.GetComponent<MovementController>().anim.parameters["dead"]);
        Assert.True(target.GetComponent<MovementController>().BlockInputs);
        Assert.False(sprite.enabled);
        host.Run("wait 0.6\n2 LightAttack 0");
        Assert.Single(Named("Skull"));
        host.Run("wait 1");
        Assert.False(target.gameObject.activeSelf);
        // With three players fighter 1 is on team 1, as GamepadsJoinIntoTeamsUpToFour shows, so
        // team 2 gets the point.
        Assert.Equal(1, score.team2Score);
        Assert.Equal(0, score.team1Score);
        Assert.True(score.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(2, -1, 2, "Earth", "Fire")]
    [InlineData(1, 1, 1, "Fire", "Earth")]
    public void VictoryShowsTheWinnersAndBQuits(int pad, int aim, int winner, string victor, string loser)
    {
        Host host = Match(0, 1, 2, 3);
        MainMenu menu = host.scene.menu;
        CharacterChoice choice = menu.scene.GetComponent<CharacterChoice>();
        GameObject[] fighters = Enumerable.Range(0, 4).Select(i => Fighter(i).gameObject).ToArray();
        // One shooter firing for 6 s is enough for its team to win; the cases have gamepad 2
        // firing left for team 2 and gamepad 1 firing right for team 1.
        host.Run($"{pad} Aim {aim} 0\n{pad} LightAttack 1\nwait 6");
        Assert.True(menu.gameObject.activeSelf && menu.sharedInputManager.activeSelf);
        Assert.Equal(winner == 1 ? choice.team1Color : choice.team2Color, Named("WinnersBackground")[0].GetComponent<Image>().color);
        Assert.Equal(victor, Named("Victor1Portrait")[0].GetComponent<Image>().sprite.name);
        Assert.Equal(loser, Named("Loser1Portrait")[0].GetComponent<Image>().sprite.name);
        Assert.Single(Named("Victor2Portrait"));
        // Passing true includes inactive children, so no fighter may keep an ability controller
        // even on a hidden object.
        Assert.All(fighters, f => Assert.Null(f.GetComponentInChildren<AbilityController>(true)));

        host.Run("0 B 1");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void MusicStartsAfterTheDelayAndTheLeadFadesInForTheMatch()
    {
        Game("wait 0.4");
        AudioSource[] sources = Named("Music")[0].GetComponentsInChildren<AudioSource>(true);
        AudioSource lead = sources.Single(s => s.gameObject.name == "Lead");
        Assert.DoesNotContain(sources, s => s.isPlaying);
        // Nothing plays at 0.4 s and everything plays at 0.6 s, so the delay lies between the two;
        // the lead starts at volume 0.
        Game("wait 0.6");
        sources = Named("Music")[0].GetComponentsInChildren<AudioSource>(true);
        Assert.All(sources, s => Assert.True(s.isPlaying));
        Assert.Equal(0, sources.Single(s => s.gameObject.name == "Lead").volume);

        Match(0, 1);
        lead = Named("Lead")[0].GetComponent<AudioSource>();
        // Precision 1 accepts any volume that rounds to 1.0, so the fade-in need not be exactly
        // finished.
        Assert.Equal(1, lead.volume, 1);
    }
}
