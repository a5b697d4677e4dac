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
	static int Health() => Play.Field<int>(Boss, "health");

	[Fact]
	public void TheFightGoesThroughThreePhasesToTheWin()
	{
		var play = new Play().Scene1().StartGame();
		var start = Play.At("Boss");
		Wait(2);
		Assert.NotEqual(start.x, Play.At("Boss").x);
		while (Health() > 20) Hit(play);
		Assert.True(play.Says("animation: Wraith Wraith1_Death"));
		Assert.Contains("int\tAchievement 0\t1", play.Prefs());
		while (Health() > 10) Hit(play);
		Assert.True(play.Says("shown: Slug"));
		Assert.True(play.Says("sound: Slug_Spawn"));
		while (Health() > 0) Hit(play);
		Assert.True(play.Says("animation: Stage Stage_Crumble"));
		Assert.True(play.Says("shown: Queen"));
		Assert.True(play.Says("hidden: Stage"));
		Assert.Equal(new Vector2(425, 300), Play.Get<BoxCollider2D>("Tendrils").size);
		Wait(0.1f);
		Assert.True(play.Says("animation: Queen Queen_Outro"));
		Assert.Matches(@"Time: \d\d:\d\d:\d\d\nHighScore: \d\d:\d\d:\d\d", Play.Get<TMPro.TMP_Text>("Victory_Time").text);
		Assert.Contains("int\tEndless\t1", play.Prefs());
		Assert.Contains("float\tFastestTime\t", play.Prefs());
		Assert.Contains("int\tAchievement 2\t1", play.Prefs());
	}
}
