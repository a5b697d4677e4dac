/*
 * Runs boss attacks one at a time and checks that each one's hazard appears and kills the player
 * on touch, then checks how several hazards move, split, pull or limit repeats. Quiet must come
 * first: it starts the game, clears the starting projectiles, disables the boss so it picks no
 * attacks of its own, and parks the player, kinematic and immune, in a top corner. Attack then
 * calls a private boss method by reflection, and Touch lifts the immunity and moves the player
 * onto a point. A death is read as the "sound: Death" line in the play's output.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AttackTests
{
	/// <summary>A game in play whose boss sends no attack of its own, with the player held still in a top corner and immune until Touch.</summary>
	static Play Quiet(params string[] saved)
	{
		var play = new Play().Scene1(saved).StartGame();
		foreach (var hazard in GameObject.FindGameObjectsWithTag("Projectile")) Object.Destroy(hazard);
		Play.Get<Boss>("Boss").enabled = false;
		Play.Put("Player", 180, 130);
		// A kinematic body gets no gravity or push-out in the physics step, so the player stays at
		// (180, 130) while hazards pass.
		Play.Get<Rigidbody2D>("Player").isKinematic = true;
		Immune(true);
		Engine.Frame();
		return play;
	}

	/// <summary>
	/// The private field is set by reflection; a renamed field makes GetField return null and the
	/// call throw.
	/// </summary>
	static void Immune(bool immune) =>
		typeof(Player).GetField("immune", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Play.Get<Player>("Player"), immune);

	/// <summary>Ends the immunity and, from out of everything's reach, puts the player at (x, y) for two frames.</summary>
	static void Touch(Play play, Vector3 at)
	{
		Immune(false);
		// Leaving everything's reach for one frame drops the player from the physics contacts, so
		// arriving at the point is a new overlap and sends enter messages again, even where the
		// player already sat inside the hazard while immune.
		Play.Put("Player", 0, 400);
		Engine.Frame();
		Play.Put("Player", at.x, at.y);
		play.Frames(2);
	}

	/// <summary>Calls one of the boss's attacks, as its attack selector does.</summary>
	static void Attack(string method) =>
		typeof(Boss).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Play.Get<Boss>("Boss"), null);

	/// <summary>
	/// Instantiated copies carry the "(Clone)" suffix, so a spawn by the attack is found by that
	/// name.
	/// </summary>
	static GameObject Spawned(string name) => Play.Object(name + "(Clone)");

	[Theory]
	[InlineData("SmallSpikeballAttackCall", "Small_Spikeball", 0)]
	[InlineData("MeteorAttackCall", "Meteor", 0)]
	[InlineData("SwordAttack", "Sword", 0)]
	[InlineData("WallBeamAttackCall", "Wall_Beam", 0)]
	[InlineData("SineWaveAttack", "Sine_Wave", 0)]
	[InlineData("LaserBeamAttack", "Laser_Unit", 1.6f)]
	[InlineData("LargeMeteorAttack", "Large_Meteor", 0)]
	[InlineData("GridLaserAttack", "Cross_Grid_Laser", 1.6f)]
	[InlineData("SpikeballAttack", "Spikeball", 0)]
	[InlineData("MeteorV2AttackCall", "Meteor", 0)]
	[InlineData("BoomerangAttack", "Boomerang", 0)]
	[InlineData("BouncyBallAttack", "Bouncy_Ball", 0)]
	[InlineData("LargeLaserAttack", "Large_Laser", 1.6f)]
	[InlineData("BlackHoleAttack", "Black_Hole", 0)]
	[InlineData("RadialExplosivesAttack", "Radial_Explosive", 0)]
	[InlineData("CrusherAttackCall", "Crusher", 0)]
	[InlineData("EyeballAttack", "Eyeball", 0)]
	public void EachAttackSpawnsAHazardThatKillsOnTouch(string attack, string hazard, float warning)
	{
		var play = Quiet();
		Attack(attack);
		// The third argument is the extra wait after two frames: 1.6 seconds for the three laser
		// attacks, whose kill area is looked for only after that delay.
		play.Frames(2).Seconds(warning);
		// Some attacks spawn a _Short or _Long variant, so each of the three names is tried in
		// turn.
		var found = Engine.Named(hazard + "(Clone)") ?? Engine.Named(hazard + "_Short(Clone)") ?? Engine.Named(hazard + "_Long(Clone)");
		Assert.NotNull(found);
		Assert.False(play.Says("sound: Death"));
		// Lasers kill along their beam, the rest where they are.
		var beam = found.GetComponentInChildren<LineRenderer>();
		// A beam at (10, 0) facing right gives a touch point at (50, 0).
		var at = beam != null ? beam.transform.position + beam.transform.right * 40 : found.transform.position;
		Touch(play, at);
		Assert.True(play.Says("sound: Death"));
	}

	[Fact]
	public void TheTendrilsStrikeAndShootAtAPlayerBelowTheStage()
	{
		var play = Quiet();
		// (-100, -100) lies below the stage, where the tendrils attack.
		Play.Put("Player", -100, -100);
		play.Until("spawned: Tendril_Projectile(Clone)", 3);
		// The active message must come before the attack message.
		Assert.True(play.When("Big_Tendril_Active") < play.When("Big_Tendril_Attack"));
		var shot = Spawned("Tendril_Projectile");
		var from = shot.transform.position;
		play.Frames(2);
		// The shot must end nearer the player than it started, so it heads toward the player.
		Assert.True(Vector3.Distance(from, Play.At("Player")) > Vector3.Distance(shot.transform.position, Play.At("Player")));
		Touch(play, shot.transform.position);
		Assert.True(play.Says("sound: Death"));
	}

	[Fact]
	public void TheBombKillsOnlyWithinItsBlastRadius()
	{
		var play = Quiet();
		Attack("BombAttack");
		var bombs = Object.FindObjectsOfType<Bomb_Behavior>();
		// One call lays three bombs; the first is used for both touches.
		Assert.Equal(3, bombs.Length);
		var bomb = bombs[0].transform.position;
		// 30 units from the bomb after 2.6 seconds must survive, and every bomb must be gone; 15
		// units, below, must kill.
		Touch(play, bomb + new Vector3(30, 0));
		play.Seconds(2.6f);
		Assert.False(play.Says("sound: Death"));
		Assert.Empty(Object.FindObjectsOfType<Bomb_Behavior>());

		Attack("BombAttack");
		bomb = Object.FindObjectsOfType<Bomb_Behavior>()[0].transform.position;
		Touch(play, bomb + new Vector3(15, 0));
		play.Seconds(2.6f);
		Assert.True(play.Says("sound: Death"));
	}

	[Fact]
	public void HazardsMoveAsTheirScriptsSay()
	{
		var play = Quiet();
		Attack("MeteorAttackCall");
		play.Frames(1);
		var meteor = Spawned("Meteor");
		play.Seconds(0.5f);
		Assert.True(meteor.transform.position.y < 130);

		Attack("BoomerangAttack");
		play.Frames(1);
		// Of the boomerangs spawned, the one with a z angle of 0 is the one followed.
		var boomerang = Object.FindObjectsOfType<Boomerang_Behavior>().First(b => b.transform.eulerAngles.z == 0).transform;
		var boss = Play.At("Boss");
		play.Seconds(1);
		var outward = boomerang.position.x - boss.x;
		Assert.True(outward > 40);
		play.Seconds(1.5f);
		// After flying more than 40 units out, it must come back toward the boss.
		Assert.True(boomerang.position.x - boss.x < outward);

		Attack("WallBeamAttackCall");
		play.Frames(1);
		var beam = Object.FindObjectsOfType<Wall_Beam_Behavior>().First().transform;
		var side = System.Math.Sign(beam.position.x - boss.x);
		play.Seconds(0.5f);
		// The wall beam must end more than 90 units from the boss, still on the side it started.
		Assert.True(Mathf.Abs(beam.position.x - boss.x) > 90 && System.Math.Sign(beam.position.x - boss.x) == side);

		Attack("SpikeballAttack");
		play.Frames(1);
		var spikeball = Object.FindObjectsOfType<Rotate_and_Seek>().First().transform;
		var radius = Vector3.Distance(spikeball.position, boss);
		play.Seconds(0.5f);
		// Precision 1 compares to one decimal place, so the spikeball keeps its orbit radius;
		// later it must leave its parent.
		Assert.Equal(radius, Vector3.Distance(spikeball.position, boss), 1);
		play.Seconds(2.2f);
		Assert.Null(spikeball.parent);

		Attack("RadialExplosivesAttack");
		play.Until("spawned: Medium_Radial_Explosive(Clone)", 2).Until("spawned: Small_Radial_Explosive(Clone)", 2);

		Attack("LargeMeteorAttack");
		play.Until("spawned: Small_Meteor(Clone)", 5);

		Attack("SwordAttack");
		play.Until("animation: Sword(Clone) Sword_End", 5);
	}

	[Fact]
	public void RadialExplosivesSplitOnceAtAnEdge()
	{
		var play = Quiet();
		Attack("RadialExplosivesAttack");
		play.Frames(1);
		// (0, 150) counts as an edge, so every radial explosive splits there at once.
		foreach (var radial in Object.FindObjectsOfType<Radial_Explosion_Behavior>()) radial.transform.position = new Vector3(0, 150, 0);
		play.Frames(3);
		// Two radial explosives each give four medium ones, and each medium gives six small ones,
		// 48 in all; any second split would raise these counts.
		Assert.Equal(2 * 4, play.Count("spawned: Medium_Radial_Explosive(Clone)"));
		Assert.Equal(2 * 4 * 6, play.Count("spawned: Small_Radial_Explosive(Clone)"));
	}

	[Fact]
	public void TheBlackHolePullsThePlayerIn()
	{
		var play = Quiet();
		Play.Get<Rigidbody2D>("Player").isKinematic = false;
		Attack("BlackHoleAttack");
		play.Frames(1);
		var hole = Spawned("Black_Hole").transform.position;
		Play.Put("Player", hole.x + 30, hole.y + 20);
		// Gravity is off so that only the hole's pull moves the player, which starts about 36
		// units away (30 by 20) and must end under 30.
		Play.Get<Rigidbody2D>("Player").gravityScale = 0;
		play.Seconds(0.3f);
		Assert.True(Vector3.Distance(Play.At("Player"), hole) < 30);
	}

	[Fact]
	public void TheEyeballFollowsAndShoots()
	{
		var play = Quiet();
		Attack("EyeballAttack");
		play.Frames(1);
		var eyeball = Spawned("Eyeball").transform;
		var from = eyeball.position;
		play.Seconds(1.2f);
		Assert.NotEqual(from, eyeball.position);
		Assert.True(play.Says("spawned: Eyeball_Bullet(Clone)"));
	}

	[Fact]
	public void ACrusherRunDoesNotStartWhileOneIsGoing()
	{
		var play = Quiet();
		Attack("CrusherAttackCall");
		Attack("CrusherAttackCall");
		play.Seconds(3);
		// The second call during the first run adds nothing, so one run's four crushers are
		// counted; once it has ended, a new call spawns again within a frame.
		Assert.Equal(4, play.Count("spawned: Crusher(Clone)"));
		Attack("CrusherAttackCall");
		play.Frames(1);
		Assert.Equal(5, play.Count("spawned: Crusher(Clone)"));
	}
}
