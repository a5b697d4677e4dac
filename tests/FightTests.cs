/*
 * Plays whole boss fights through the test driver and checks phases, victory, saved prefs, the
 * True Wraith and Endless modes, and the attack timer. Park clears projectiles and puts the player
 * in a top corner, and Wait runs frames while parking before each one so new hazards never reach
 * the player. Hit waits until orbs are out and a form's hit area is on, then takes the orbs and
 * dashes through the boss with PlayTests helpers, so each call costs the boss health; Win repeats
 * it until health reaches 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests
{
	/// <summary>Keeps the player out of the fight's way in a top corner, with the boss's hazards cleared away.</summary>
	static void Park()
	{
		foreach (var hazard in GameObject.FindGameObjectsWithTag("Projectile")) Object.Destroy(hazard);
		Play.Put("Player", 180, 130);
	}

	static void Wait(float seconds)
	{
		// Counts by the engine clock, not frames: Wait(1) starting at clock 5 runs frames until
		// the clock reaches 6.
		for (var end = Engine.clock + seconds; Engine.clock < end;)
		{
			Park();
			Engine.Frame();
		}
	}

	/// <summary>The boss can be hit: a form's hit area is on and orbs are out.</summary>
	static bool Ready() =>
		Object.FindObjectsOfType<Orb_ColorChanger>().Any() &&
		new[] { "Wraith", "Slug", "Queen" }.Any(f => Play.Object(f).activeInHierarchy && Play.Get<BoxCollider2D>(f).enabled);

	/// <summary>Waits until the boss can be hit, takes the orbs and dashes through it, then waits out the immunity.</summary>
	public static void Hit(Play play)
	{
		// Gives up after 30 seconds of engine time with a message, rather than looping forever.
		for (var end = Engine.clock + 30; !Ready(); Engine.Frame())
		{
			Assert.True(Engine.clock < end, "the boss never became hittable");
			Park();
		}
		PlayTests.TakeOrbs();
		PlayTests.DashThroughBoss(play);
		Wait(1);
	}

	static Boss Boss => Play.Get<Boss>("Boss");
	static int Health() => PlayTests.Health();

	static Play Win(string mode, params string[] saved)
	{
		var play = new Play().Scene1(saved).StartGame(mode);
		while (Health() > 0) Hit(play);
		return play;
	}

	[Fact]
	public void TheFightGoesThroughThreePhasesToTheWin()
	{
		var play = new Play().Scene1().StartGame();
		var start = Play.At("Boss");
		// After two seconds the boss must have moved sideways from where it started.
		Wait(2);
		Assert.NotEqual(start.x, Play.At("Boss").x);
		while (Health() > 22) Hit(play);
		// The hit before a phase's last one still brings orbs; the last one brings none.
		var orbs = play.Count("spawned: Orb(Clone)");
		Hit(play);
		Assert.Equal(orbs + 3, play.Count("spawned: Orb(Clone)"));
		// This hit brings health from 21 to 20, ending the Wraith phase; Slug then follows at 10
		// and Queen at 0.
		Hit(play);
		Assert.Equal(20, Health());
		Assert.Equal(orbs + 3, play.Count("spawned: Orb(Clone)"));
		Assert.True(play.Says("animation: Wraith Wraith1_Death"));
		Assert.Contains("int\tAchievement 0\t1", play.Prefs());
		while (Health() > 10) Hit(play);
		Assert.True(play.Says("shown: Slug"));
		Assert.True(play.Says("sound: Slug_Spawn"));
		while (Health() > 0) Hit(play);
		Assert.True(play.Says("animation: Stage Stage_Crumble"));
		Assert.True(play.Says("shown: Queen"));
		Assert.True(play.Says("hidden: Stage"));
		// After the win the tendrils' box grows to 425 by 300.
		Assert.Equal(new Vector2(425, 300), Play.Get<BoxCollider2D>("Tendrils").size);
		Wait(0.1f);
		Assert.True(play.Says("animation: Queen Queen_Outro"));
		Assert.Matches(@"Time: \d\d:\d\d:\d\d\nHighScore: \d\d:\d\d:\d\d", Play.Get<TMPro.TMP_Text>("Victory_Time").text);
		// The last field is hundredths of a second.
		var time = Play.Field<float>(Boss, "bossDefeatedTime");
		// "Time: " and "hh:mm:" take 12 characters, so "Time: 01:23:45" gives "45".
		var hundredths = int.Parse(Play.Get<TMPro.TMP_Text>("Victory_Time").text.Substring(12, 2));
		// A defeat time of 83.456 seconds gives 45, so 44 to 46 passes, allowing for rounding.
		Assert.InRange(hundredths, (int)(time * 100 % 100) - 1, (int)(time * 100 % 100) + 1);
		Assert.Contains("int\tEndless\t1", play.Prefs());
		Assert.Contains("float\tFastestTime\t", play.Prefs());
		Assert.Contains("int\tAchievement 2\t1", play.Prefs());
	}

	[Fact]
	public void VictoryAscendsToTheCutsceneAndSubmitReturnsToTheMenu()
	{
		// Saved prefs are given as key=value; a best time of 10 seconds is one this fight does not
		// beat.
		var play = Win("Start", "FastestTime=10.0", "FastestTimeString=00:10:00");
		play.Until("animation: Player Ascend", 5);
		Assert.True(play.Says("shown: Note_Unlocked"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Projectile"));
		play.Until("shown: Space_Cutscene", 10).Frames(1);
		Assert.True(Play.Get<AudioSource>("Music_Box").volume < 0.5f);
		Assert.True(play.Says("hidden: Player"));
		Assert.True(play.Says("hidden: Boss"));
		play.Until("shown: End_Menu", 10).Seconds(1.1f).Press("Submit");
		// One load at the start and one after Submit.
		Assert.Equal(2, play.Count("scene loaded: Scene1"));
		// A slower win keeps the saved best time.
		Assert.False(play.Says("saved: FastestTime "));
		// The Victory_Time line prints as text: Victory_Time "value", so the last such line, split
		// at quotes, gives the shown text.
		Assert.EndsWith("HighScore: 00:10:00", play.output.Split("text: Victory_Time").Last().Split('"')[1]);
	}

	[Fact]
	public void TrueWraithPlaysHarderAndKeepsItsOwnTotals()
	{
		// The run starts with 5 normal Wraith damage saved.
		var play = new Play().Scene1("Endless=1", "Wraith Damage=5").StartGame("True_Wraith");
		Wait(0.1f);
		Assert.Equal(3, Play.Field<int>(Boss, "numGridLasers"));
		while (Health() > 0) Hit(play);
		Wait(0.1f);
		var prefs = play.Prefs();
		Assert.Contains("int\tTrue Wraith Damage\t30", prefs);
		Assert.Contains("float\tFastestTimeTW\t", prefs);
		Assert.DoesNotContain("float\tFastestTime\t", prefs);
		// The normal total stays at 5; this mode's 30 goes only to its own key.
		Assert.DoesNotContain("Wraith Damage = 35", play.output);
		foreach (var a in new[] { 3, 4, 5, 11, 17 }) Assert.Contains($"int\tAchievement {a}\t1", prefs);
		Assert.DoesNotContain("int\tAchievement 0\t1", prefs);
	}

	[Fact]
	public void EndlessGoesStraightToTheQueenAndEveryHitScores()
	{
		// Three hits take the Wraith form down and go straight to the Queen, skipping Slug.
		var play = new Play().Scene1("Endless=1").StartGame("Endless");
		for (int i = 0; i < 3; i++) Hit(play);
		Assert.True(play.Says("animation: Wraith Wraith1_Death"));
		Assert.False(play.Says("shown: Slug"));
		Assert.True(play.Says("shown: Queen"));
		Assert.Equal(0, Dynamic_Background.phase);
		var attacks = Boss.attackCounter;
		// Two frames after the player is put at (196, 0), the run's score, time and attack count
		// are in the prefs.
		Play.Put("Player", 196, 0);
		play.Frames(2);
		var prefs = play.Prefs();
		Assert.Contains("int\tBestEndlessScore\t3", prefs);
		Assert.Contains("string\tEndlessTimeString\t", prefs);
		Assert.Contains("int\tAchievement 8\t1", prefs);
		// The attack under way is not counted as survived.
		Assert.Contains($"int\tAttacks Survived\t{attacks - 1}", prefs);
	}

	[Theory]
	[InlineData("999.0", true)]
	[InlineData("1.0", false)]
	public void AnEqualEndlessScoreIsSavedOnlyWhenReachedSooner(string savedTime, bool saved)
	{
		// A saved score of 1 equals one hit; the new time is saved only when it beats the saved
		// one, 999 but not 1.0.
		var play = new Play().Scene1("Endless=1", "BestEndlessScore=1", "EndlessTime=" + savedTime).StartGame("Endless");
		Hit(play);
		Play.Put("Player", 196, 0);
		play.Frames(2);
		Assert.Equal(saved, play.Says("saved: EndlessTime"));
	}

	[Fact]
	public void EndlessBreaksAfterEveryFifthAttack()
	{
		var play = new Play().Scene1("Endless=1").StartGame("Endless");
		var waits = new System.Collections.Generic.List<float>();
		// Records the boss's wait each time its attack counter rises, for six attacks.
		for (int seen = 0; seen < 6; Park(), Engine.Frame())
			if (Boss.attackCounter > seen)
			{
				seen = Boss.attackCounter;
				waits.Add(Play.Field<float>(Boss, "attackTime"));
			}
		// Waits are rounded before comparing; the fifth attack alone is followed by a six-second
		// break.
		Assert.Equal(new[] { 4f, 4f, 4f, 4f, 6f, 4f }, waits.Select(w => Mathf.Round(w)));
	}

	[Fact]
	public void NoAttackComesTwiceInARow()
	{
		var play = new Play().Scene1().StartGame();
		var picks = new System.Collections.Generic.List<int>();
		for (int seen = 0; seen < 8; Park(), Engine.Frame())
			if (Boss.attackCounter > seen)
			{
				seen = Boss.attackCounter;
				picks.Add(Play.Field<int>(Boss, "attackNumber"));
			}
		// Each pick is compared with the next, over eight attacks.
		Assert.All(picks.Zip(picks.Skip(1)), p => Assert.NotEqual(p.First, p.Second));
	}
}
