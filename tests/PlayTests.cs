/*
 * Plays the arena fight after the menu and checks movement, orb pickups, boss hits, deaths,
 * achievements, the tutorial and the background. Checks rely mostly on printed lines and the save
 * file. TakeOrbs and DashThroughBoss place objects directly instead of steering by input. Health
 * reads the boss's non-public health field by reflection through Play.Field. BossAway lifts the
 * boss clear when a test only measures the player's own motion.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>Takes every orb in the arena, as a test's shortcut: each is brought to the player.</summary>
	public static void TakeOrbs()
	{
		// Each orb gets a frame of its own on the player, so pickups happen one at a time.
		foreach (var orb in Object.FindObjectsOfType<Orb_ColorChanger>())
		{
			orb.transform.position = Play.At("Player");
			Engine.Frame();
		}
	}

	/// <summary>Puts the player beside the boss's hit area, on its left, and dashes right through it.</summary>
	public static void DashThroughBoss(Play play)
	{
		var boss = Play.At("Boss");
		// Placed 25 units left at the boss's height, the player starts outside the hit area, and
		// the right dash carries it through.
		Play.Put("Player", boss.x - 25, boss.y);
		play.Press("d");
		// The extra frame lets the dash move the player and register contacts before a test
		// checks.
		Engine.Frame();
	}

	/// <summary>
	/// A fresh boss reads 30 here, as NoHitWithoutAFullSet shows.
	/// </summary>
	public static int Health() => Play.Field<int>(Play.Get<Boss>("Boss"), "health");

	[Fact]
	public void JumpDiveAndDashMoveThePlayer()
	{
		var play = new Play().Scene1().StartGame().BossAway();
		var body = Play.Get<Rigidbody2D>("Player");
		play.Press("DashDown");
		// DashDown on the ground plays no Dash sound.
		Assert.Equal(0, play.Count("sound: Dash"));
		play.Press("Jump").Seconds(0.1f);
		Assert.True(Play.At("Player").y > 15);
		play.Press("DashDown");
		// In the air, DashDown sets vertical velocity to exactly -200. One second later the player
		// is back at ground height 9.5.
		Assert.Equal(-200, body.velocity.y);
		play.Seconds(1);
		Assert.Equal(9.5f, Play.At("Player").y, 1);

		Play.Put("Player", 0, 9.5f);
		play.Press("a").Seconds(0.5f);
		var left = Play.At("Player").x;
		Assert.True(left < -40);
		play.Press("d").Seconds(0.5f);
		Assert.True(Play.At("Player").x > left + 40);
		// Three Dash sounds: the air down-dash plus the left and right dashes.
		Assert.Equal(3, play.Count("sound: Dash"));

		// No more than maxJumpCount jumps before landing.
		play.Seconds(1);
		for (int i = 0; i < 8; i++) play.Press("Jump").Seconds(0.2f);
		// One Jump sound came earlier. Of the eight presses, six sound and the last two are
		// refused before landing.
		Assert.Equal(1 + 6, play.Count("sound: Jump"));
	}

	[Fact]
	public void TheStickDashesOnceUntilItIsLetGo()
	{
		var play = new Play().Scene1().StartGame().BossAway();
		// A half tilt does not dash. A full tilt dashes once even while held.
		Input.SetAxis("Joystick", 0.5f);
		play.Seconds(0.3f);
		Assert.Equal(0, play.Count("sound: Dash"));
		Input.SetAxis("Joystick", 1);
		play.Seconds(0.3f);
		Assert.Equal(1, play.Count("sound: Dash"));
		// The stick must return to 0 before the opposite full tilt dashes again.
		Input.SetAxis("Joystick", 0);
		play.Seconds(0.1f);
		Input.SetAxis("Joystick", -1);
		play.Seconds(0.1f);
		Assert.Equal(2, play.Count("sound: Dash"));
	}

	[Fact]
	public void APS4PadUsesItsOwnButtons()
	{
		// With no pad named, the Xbox buttons jump and the PS4 ones do not. After Wireless
		// Controller is reported and 1.1 seconds pass, the mapping flips.
		var play = new Play().Scene1().StartGame().BossAway().Press("PS4Jump");
		Assert.Equal(0, play.Count("sound: Jump"));
		play.Press("XboxJump");
		Assert.Equal(1, play.Count("sound: Jump"));

		Input.SetJoysticks(new[] { "Wireless Controller" });
		play.Seconds(1.1f).Press("XboxJump");
		Assert.Equal(1, play.Count("sound: Jump"));
		play.Press("PS4Jump");
		Assert.Equal(2, play.Count("sound: Jump"));
	}

	[Fact]
	public void Player2MovesOnTheArrowKeys()
	{
		// UpArrow jumps Player2 alone, while Player stays at ground height 9.5.
		var play = new Play().Scene1().StartGame().BossAway().Press("UpArrow").Seconds(0.1f);
		Assert.True(Play.At("Player2").y > 15);
		Assert.Equal(9.5f, Play.At("Player").y, 1);
		play.Seconds(1).Press("RightArrow").Seconds(0.3f);
		Assert.True(Play.At("Player2").x > 100);
	}

	[Fact]
	public void ThePlayerFacesTheBossAndTheCameraFollows()
	{
		var play = new Play().Scene1().StartGame();
		Assert.Equal(1, Play.Object("Player").transform.localScale.x);
		Play.Put("Player", 100, 9.5f);
		play.Seconds(2);
		Assert.Equal(-1, Play.Object("Player").transform.localScale.x);
		// The camera's x tracks 0.3 times the midpoint of the boss and 1.5 times the player,
		// within 5 units. Example: boss at x=0 and player at 100 give (0+150)/2*0.3 = 22.5.
		var middle = (Play.At("Boss") + Play.At("Player") * 1.5f) / 2 * 0.3f;
		Assert.InRange(Play.At("Main Camera").x, middle.x - 5, middle.x + 5);
	}

	[Fact]
	public void OrbsAreTakenUpToAFullSet()
	{
		var play = new Play().Scene1().StartGame();
		TakeOrbs();
		Assert.Equal(3, play.Count("sound: Orb"));
		Assert.Equal(3, play.Count("spawned: Orb_Burst(Clone)"));
		Assert.True(play.Says("shown: Orb_Sprite_2"));
		Assert.True(play.Says("shown: Shine"));
		Assert.Empty(Object.FindObjectsOfType<Orb_ColorChanger>());

		// Orbs spawned again while the set is full stay in the arena: taking them adds no Orb
		// sound and all three remain.
		Play.Get<Orb_Spawner>("Orb_Spawner").SpawnOrbs();
		Engine.Frame();
		TakeOrbs();
		Assert.Equal(3, play.Count("sound: Orb"));
		Assert.Equal(3, Object.FindObjectsOfType<Orb_ColorChanger>().Length);
	}

	[Fact]
	public void DashingThroughTheBossWithAFullSetHitsIt()
	{
		var play = new Play().Scene1().StartGame();
		TakeOrbs();
		var boss = Play.At("Boss").x;
		DashThroughBoss(play);
		// A full-set dash takes health from 30 to 29. It spends the set, since Shine is hidden. It
		// sets background phase 1 and spawns three new orbs, six in all. It drops the player
		// sprite's alpha to 0 as the blinks begin.
		Assert.Equal(29, Health());
		Assert.True(play.Says("spawned: Slash(Clone)"));
		Assert.True(play.Says("hidden: Shine"));
		Assert.True(Play.At("Player").x > boss);
		Assert.Equal(1, Dynamic_Background.phase);
		Assert.Equal(6, play.Count("spawned: Orb(Clone)"));
		Assert.Equal(0, Play.Get<SpriteRenderer>("Player_Sprite").color.a);
	}

	[Fact]
	public void NoHitWithoutAFullSet()
	{
		var play = new Play().Scene1().StartGame();
		DashThroughBoss(play);
		// Without the full set, the same dash leaves health at 30 and spawns no slash.
		Assert.Equal(30, Health());
		Assert.False(play.Says("Slash"));
	}

	[Fact]
	public void AHitGivesImmunityForTheBlinks()
	{
		var play = new Play().Scene1().StartGame();
		TakeOrbs();
		DashThroughBoss(play);
		// Just after a hit, the spot at 196 does not kill. About 1.2 seconds later the alpha is
		// back to 1 and the same spot kills.
		Play.Put("Player", 196, 9.5f);
		play.Seconds(0.1f);
		Play.Put("Player", 100, 9.5f);
		play.Seconds(0.1f);
		Assert.False(play.Says("sound: Death"));
		play.Seconds(1);
		Assert.Equal(1, Play.Get<SpriteRenderer>("Player_Sprite").color.a);
		Play.Put("Player", 196, 9.5f);
		play.Seconds(0.1f);
		Assert.True(play.Says("sound: Death"));
	}

	[Fact]
	public void AnEdgeKillsAndTheSceneReloads()
	{
		var play = new Play().Scene1().StartGame();
		// A player at y -147 dies within two frames. Deaths 1 and Attacks Survived 0 are saved at
		// once, before the reload.
		Play.Put("Player", 0, -147);
		play.Frames(2);
		Assert.True(play.Says("sound: Death"));
		Assert.True(play.Says("spawned: Death_Effect(Clone)"));
		Assert.Contains("int\tDeaths\t1", play.Prefs());
		Assert.Contains("int\tAttacks Survived\t0", play.Prefs());
		play.Seconds(0.5f);
		Assert.True(Play.Get<AudioSource>("Music_Box").volume < 1);
		play.Until("scene loaded: Scene1");
		Assert.True(play.Says("shown: Death_Text"));
		// Two Fade_Out animations: one from the title press into Scene1 and one for the death.
		Assert.Equal(2, play.Count("animation: Fade Fade_Out"));
	}

	[Fact]
	public void TheBossSolidBodyKills()
	{
		var play = new Play().Scene1().StartGame();
		var boss = Play.At("Boss");
		// Standing inside the boss's body kills without any dash.
		Play.Put("Player", boss.x, boss.y);
		play.Frames(2);
		Assert.True(play.Says("sound: Death"));
	}

	[Fact]
	public void AchievementsForDeathsOrbsAndDamage()
	{
		// The counters are seeded so that one death, three orbs and one hit carry them to the
		// values that set achievements 9, 7 and 6. Wraith Damage goes from 9 to 10.
		var play = new Play().Scene1("Deaths=9", "Orbs Collected=24", "Wraith Damage=9").StartGame();
		TakeOrbs();
		DashThroughBoss(play);
		// The wait lets the hit's immunity pass, so the move to 196 then kills.
		play.Seconds(1.2f);
		Play.Put("Player", 196, 9.5f);
		play.Until("shown: Death_Text");
		var prefs = play.Prefs();
		Assert.Contains("int\tAchievement 9\t1", prefs);
		Assert.Contains("int\tAchievement 7\t1", prefs);
		Assert.Contains("int\tAchievement 6\t1", prefs);
		Assert.Contains("int\tWraith Damage\t10", prefs);
		Assert.True(play.Says("shown: Note_Unlocked"));
	}

	[Fact]
	public void TheTutorialPlaysToItsEndAndIsSaved()
	{
		var play = new Play().Run(Play.Script("tutorial.txt"));
		Assert.True(play.Says("text: Tutorial_Text \"Dash Left 3 Times\""));
		Assert.True(play.Says("text: Tutorial_Text \"You Can Now Face The WRAITH\""));
		// A death on the way respawns the player with the progress kept.
		Assert.True(play.When("hidden: Player") < play.When("shown: Player"));
		Assert.Equal(3, play.Count("spawned: Orb(Clone)"));
		Assert.True(play.Says("saved: Tutorial = 1"));
		// Scene1 is loaded twice over the scripted run, and Tutorial=1 ends up in the save file.
		Assert.Equal(2, play.Count("scene loaded: Scene1"));
		Assert.Contains("int\tTutorial\t1", play.Prefs());
	}

	[Theory]
	[InlineData("", "Button_16")]
	[InlineData("Xbox Controller", "Button_2")]
	[InlineData("Wireless_Controller", "Button_4")]
	public void TutorialPromptsShowTheConnectedPadsButtons(string pad, string jumpButton)
	{
		// The tutorial script is cut before its first line timed 12.8 and ended at 12.7, so the
		// button prompt is read while shown. The joysticks line names the pad at time 0.
		var script = string.Join("\n", Play.Script("tutorial.txt").Split('\n').TakeWhile(l => !l.StartsWith("12.8")));
		new Play().Run($"0 joysticks {pad}\n{script}\n12.7 end");
		Assert.Equal(jumpButton, Play.Get<UnityEngine.UI.Image>("Button_Icon").sprite.name);
	}

	[Fact]
	public void TheBackgroundFollowsTheCameraAndEasesToThePhaseColour()
	{
		var play = new Play().Scene1().StartGame();
		TakeOrbs();
		DashThroughBoss(play);
		play.Seconds(2);
		var colours = Play.Get<Dynamic_Background>("Dynamic_Background").validColor;
		var layer = Play.Get<SpriteRenderer>("Background_0");
		// Two seconds after the phase 1 hit, Background_0's blue is within 0.01 of validColor[1],
		// and every orb has that colour too.
		Assert.True(Mathf.Abs(layer.color.b - colours[1].b) < 0.01f);
		Assert.InRange(Play.At("Background_4").x, Play.At("Main Camera").x - 2, Play.At("Main Camera").x + 2);
		Assert.All(Object.FindObjectsOfType<Orb_ColorChanger>(), o => Assert.Equal(colours[1], o.renderer.color));

		// The far layer lags further behind a moving camera than the near one.
		play.Until("scene loaded: Scene1").Frames(1).StartGame();
		Play.Put("Player", -150, 9.5f);
		play.Seconds(0.5f);
		var camera = Play.At("Main Camera").x;
		Assert.True(Mathf.Abs(Play.At("Background_0").x - camera) > Mathf.Abs(Play.At("Background_4").x - camera) + 5);
	}
}
