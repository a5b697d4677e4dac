// The boss's attacks: their prefabs, as hazards on layer 10 tagged Projectile, and the boss's counts,
// timings and spawn points for them.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>A hazard prefab: it kills the player on touch.</summary>
	static GameObject Hazard(string name, float width, float height)
	{
		// Layer 10 is the layer that Register names "Hazard", and every hazard here shares the
		// "Projectile" tag; the trigger box is centred on the object, because Box's offset
		// defaults to (0, 0).
		var go = Make(name, layer: 10, tag: "Projectile").AsPrefab();
		go.Box(width, height, true);
		return go;
	}

	/// <summary>
	/// Gravity is zeroed so these bodies move only by the velocities their behaviours set;
	/// kinematic bodies are also not pushed by collisions.
	/// </summary>
	static Rigidbody2D Body(this GameObject go, bool kinematic = false)
	{
		var body = go.AddComponent<Rigidbody2D>();
		body.gravityScale = 0;
		body.isKinematic = kinematic;
		return body;
	}

	/// <summary>A laser: its damage box along its right, its beam, and the particles where the beam ends.</summary>
	static GameObject Laser(string name, Transform parent, float thickness)
	{
		// No AsPrefab call here, because the grid laser's arms are made as children of an existing
		// prefab; the top-level lasers call AsPrefab themselves.
		var go = Make(name, parent, layer: 10, tag: "Projectile");
		// A 600-wide box offset by 300 spans local x 0 to 600, so the damage starts at the laser's
		// origin and runs only to its right; thickness sets its height.
		go.Box(600, thickness, true, 300);
		go.AddComponent<LineRenderer>();
		// This must stay the laser's first child, because LaserParts fetches the particles with
		// GetChild(0).
		Make(name + "_Particles", go.transform).AddComponent<ParticleSystem>();
		return go;
	}

	/// <summary>
	/// Assign copies each property of this anonymous object into the field of the same name, so
	/// these names must match fields on every laser behaviour or Assign throws
	/// MissingFieldException; each call also adds another AudioSource to the laser.
	/// </summary>
	static object LaserParts(GameObject laser, string sound) => new
	{
		laserSound = new AudioClip(sound), audio = laser.Audio(), laserBeamMaterial = laser.GetComponent<LineRenderer>(),
		particleObj = laser.transform.GetChild(0).gameObject,
	};

	static void Attacks(Boss boss, Tendril_Attack tendrils, Game_Flow gameFlow)
	{
		// Assign converts these int literals to the field's primitive type, for example 90 into a
		// float field, so whole numbers can be written without suffixes.
		var spikeball = Hazard("Spikeball", 14, 14);
		spikeball.AddComponent<Rotate_and_Seek>().Assign(new
		{
			rotationSpeed = 90, seekSpeed = 120, minStopTime = 1.5f, maxStopTime = 2.5f, seekTime = 0.5f, destroyTime = 3,
			anim = spikeball.AddComponent<Animator>(),
		});

		var smallSpikeball = Hazard("Small_Spikeball", 8, 8);
		smallSpikeball.AddComponent<Volcano_Behavior>().Assign(new
		{
			minSpeed = 80, maxSpeed = 130, gravity = -150, minLaunchAngle = 60, maxLaunchAngle = 120, destroyTime = 0.5f,
			animator = smallSpikeball.AddComponent<Animator>(),
		});

		// The sword points along its right; its blade finds the wall it embeds in, and then stands as a platform.
		var sword = Hazard("Sword", 36, 6);
		Make("Sword_Sprite", sword.transform).AddComponent<SpriteRenderer>();
		// The blade sits at local x 18, half the sword's 36 width, so its origin is at the sword's
		// right end; it is on layer 10.
		var blade = Make("Blade", sword.transform, 18, 0, 10);
		// The tip is the blade's first box and is handed to Sword_Behavior as embedCol.
		var tip = blade.Box(6, 6, true);
		// Relative to the sword, the solid blade box is centred at 18 − 16 = 2 and spans −13 to
		// 17, and the handle is centred at 18 − 34 = −16 and spans −20 to −12.
		blade.AddComponent<Embed_Behavior>().Assign(new
		{
			damageSword = sword.GetComponent<BoxCollider2D>(), sword = blade.Box(30, 4, false, -16), handle = blade.Box(8, 10, false, -34), go = sword,
		});
		// Every box but the first is switched off, so only the tip is live until the embed code
		// turns the solid blade and handle on.
		blade.GetComponents<BoxCollider2D>().Skip(1).ToList().ForEach(c => c.enabled = false);
		sword.Audio();
		sword.AddComponent<Sword_Behavior>().Assign(new
		{
			anim = sword.AddComponent<Animator>(), swordEmbedSound = new AudioClip("Sword_Embed"), swordLockOnSound = new AudioClip("Sword_Lock_On"),
			embedCol = tip, rotationSpeed = 180, seekSpeed = 200, angleSeparation = 5, destroyTime = 2,
		});

		var meteor = Hazard("Meteor", 12, 12);
		meteor.AddComponent<Falling_Behavior>().Assign(new { animator = meteor.AddComponent<Animator>(), gravity = -200, destroyTime = 0.5f });

		// The small meteors hop on the stage: a solid box that lands on it, and a hitbox.
		var smallMeteor = Make("Small_Meteor", layer: 10, tag: "Projectile").AsPrefab();
		// This box is solid, not a trigger, so it can land on the stage, while the child below
		// carries the lethal trigger.
		smallMeteor.Box(10, 10);
		smallMeteor.Body(kinematic: true);
		// The hitbox child is on layer 10 but keeps the default "Untagged" tag; only the parent
		// has the Projectile tag.
		Make("Small_Meteor_Hitbox", smallMeteor.transform, layer: 10).Box(10, 10, true);
		smallMeteor.AddComponent<Launch_Behavior>().Assign(new { maxHeight = 80, gravity = -200, edgeOfStage = 100 });
		var largeMeteor = Hazard("Large_Meteor", 30, 30);
		// The small-meteor prefab is handed over by reference, so the large meteor spawns copies
		// of the same object built just above.
		largeMeteor.AddComponent<Large_Meteor_Behavior>().Assign(new
		{
			smallMeteor, speed = 80, smallMeteorsToSpawn = 4, smallMeteorsToSpawnTW = 6, minX = -100, maxX = 100, waitTime = 1,
		});

		// The two wall beams differ only in box height, 60 against 140; both use the same speed
		// and lifetime.
		var wallBeamShort = Hazard("Wall_Beam_Short", 10, 60);
		wallBeamShort.AddComponent<Wall_Beam_Behavior>().Assign(new { speed = 120, destroyTime = 4 });
		var wallBeamLong = Hazard("Wall_Beam_Long", 10, 140);
		wallBeamLong.AddComponent<Wall_Beam_Behavior>().Assign(new { speed = 120, destroyTime = 4 });

		var smallRadial = Hazard("Small_Radial_Explosive", 6, 6);
		smallRadial.Body();
		smallRadial.AddComponent<Small_Radial_Explosion_Behavior>().Assign(new { destroyTime = 2 });
		// Each level spawns the next: with 6 explosives 60° apart, the medium one covers a full
		// 360°, just as the radial one does with 4 × 90°.
		var mediumRadial = Hazard("Medium_Radial_Explosive", 10, 10);
		// The medium and small explosives get a non-kinematic, zero-gravity body; the large radial
		// explosive gets no body here.
		mediumRadial.Body();
		mediumRadial.AddComponent<Medium_Radial_Explosion_Behavior>().Assign(new
		{
			smallRadialExplosive = smallRadial, speed = 70, numExplosives = 6, angleBetweenExplosives = 60, explodeTime = 0.8f,
		});
		var radial = Hazard("Radial_Explosive", 14, 14);
		radial.AddComponent<Radial_Explosion_Behavior>().Assign(new
		{
			speed = 80, minAngle = 30, maxAngle = 150, numExplosives = 4, angleBetweenExplosives = 90, explodeTime = 1.2f,
			mediumRadialExplosive = mediumRadial,
		});

		var bullet = Hazard("Eyeball_Bullet", 6, 6);
		bullet.AddComponent<Seek_Behavior>().Assign(new { seekSpeed = 120, destroyTime = 3 });
		var eyeball = Hazard("Eyeball", 16, 16);
		eyeball.Body();
		eyeball.Audio();
		eyeball.AddComponent<Follow_Behavior>().Assign(new
		{
			projectileSound = new AudioClip("Eyeball_Shot"), bullet, followSpeed = 50, rotateSpeed = 200, timeToShoot = 1, destroyTime = 6,
			timeToShootTW = 0.7f, destroyTimeTW = 8,
		});

		// Assign returns the component, so the shared laser parts and the per-laser settings are
		// applied in two chained calls.
		var laserUnit = Laser("Laser_Unit", null, 10).AsPrefab();
		laserUnit.AddComponent<Stationary_Laser>().Assign(LaserParts(laserUnit, "Laser")).Assign(new
		{
			rotationSpeed = 20, rotationSpeedTW = 30, laserActivateTime = 1, laserDeactivateTime = 1.5f, length = 600, numActivations = 2,
			opacity = 0.3f, width = 4, widthStep = 1, widenTime = 0.05f,
		});

		var sineWave = Hazard("Sine_Wave", 10, 10);
		sineWave.AddComponent<Sine_Wave_Behavior>().Assign(new { moveSpeed = 80, moveFrequency = 6, moveMagnitude = 60 });

		// The thickness of 100 makes this beam's damage box 600 long and 100 high.
		var largeLaser = Laser("Large_Laser", null, 100).AsPrefab();
		largeLaser.AddComponent<Large_Laser_Behavior>().Assign(LaserParts(largeLaser, "Large_Laser")).Assign(new
		{
			laserWarningTime = 1, laserDeactivateTime = 2, length = 600, opacity = 0.3f, width = 10, widthStep = 2, widenTime = 0.05f,
		});

		// Unlike the hazards above, the bomb is on layer 0 and gets no collider here.
		var bomb = Make("Bomb", tag: "Projectile").AsPrefab();
		bomb.AddComponent<LineRenderer>();
		Make("Bomb_Sprite", bomb.transform).AddComponent<SpriteRenderer>();
		bomb.AddComponent<Bomb_Behavior>().Assign(new
		{
			radius = 20, startBlinkingTime = 1, explosionTime = 2.5f, blinkTime = 0.3f, blinkMultiplier = 1.5f, lineSegments = 24,
		});

		// The black hole pulls the player in while inside it; its core kills.
		var blackHole = Make("Black_Hole", tag: "Projectile").AsPrefab();
		// The 80 × 80 pull area sits on layer 0; half its width matches the radius of 40 assigned
		// below.
		blackHole.Box(80, 80, true);
		// Only the 10 × 10 core is put on the hazard layer 10.
		Make("Black_Hole_Core", blackHole.transform, layer: 10).Box(10, 10, true);
		blackHole.AddComponent<Black_Hole_Behavior>().Assign(new
		{
			audio = blackHole.Audio(), BlackHoleSound = new AudioClip("Black_Hole"), radius = 40, playerGrav = 25, force = 30, forceMultiplier = 10,
			destroyTime = 4, anim = blackHole.AddComponent<Animator>(),
		});

		// The bouncy ball turns back from the arena's walls.
		var bouncyBall = Make("Bouncy_Ball", layer: 10, tag: "Projectile").AsPrefab();
		bouncyBall.Box(12, 12);
		// The body's bounce material with bounciness 1 acts on the solid box, which turns back
		// from the solid boxes of the arena edges.
		bouncyBall.Body().sharedMaterial = new PhysicsMaterial2D { bounciness = 1 };
		Make("Bouncy_Ball_Hitbox", bouncyBall.transform, layer: 10).Box(12, 12, true);
		bouncyBall.AddComponent<Bouncy_Ball_Behavior>().Assign(new
		{
			anim = bouncyBall.AddComponent<Animator>(), velocity = 120, separationAngle = 15, destroyTime = 6, velocityTW = 160, destroyTimeTW = 8,
		});

		// The cross grid laser: four arms turned a quarter apart, the first of them the main laser.
		var gridLaser = Make("Cross_Grid_Laser", tag: "Projectile").AsPrefab();
		gridLaser.AddComponent<Grid_Laser>().Assign(new { destroyTime = 5 });
		// Each arm is a full laser whose damage runs along its local right, so the rotations 0°,
		// 90°, 180° and 270° point the four arms right, up, left and down.
		for (int i = 0; i < 4; i++)
		{
			var arm = Laser("Grid_Laser_" + i, gridLaser.transform, 8);
			arm.transform.localRotation = Quaternion.Euler(0, 0, 90 * i);
			// Only arm 0 is flagged as the main laser; all four get identical timing and width.
			arm.AddComponent<Grid_Laser_Behavior>().Assign(LaserParts(arm, "Grid_Laser")).Assign(new
			{
				isMainLaser = i == 0, laserWarningTime = 1, laserDeactivateTime = 2, length = 600, opacity = 0.3f, width = 8, widthStep = 1,
				widenTime = 0.05f,
			});
		}

		var boomerang = Hazard("Boomerang", 10, 10);
		boomerang.AddComponent<Boomerang_Behavior>().Assign(new { velocity = 120, acceleration = -100, destroyTime = 5 });

		// The crusher comes down the whole height of the arena at its x.
		var crusher = Hazard("Crusher", 30, 300);
		crusher.Audio();
		// The Animator is added but not assigned to any field here.
		crusher.AddComponent<Animator>();
		crusher.AddComponent<Crusher_Behavior>().Assign(new { crusherActivateTime = 0.5f, destroyTime = 1.5f });

		var tendrilProjectile = Hazard("Tendril_Projectile", 8, 8);
		tendrilProjectile.AddComponent<Tendril_Projectile_Behavior>().Assign(new
		{
			destroyTime = 3, animator = tendrilProjectile.AddComponent<Animator>(), rigidbody2d = tendrilProjectile.Body(),
		});
		// Tendril_Attack takes its projectile by a direct field set, not through Assign, so that
		// field must be public.
		tendrils.projectile = tendrilProjectile;

		var bossTransform = boss.transform;
		// Fields ending in TW are the alternative counts and timings beside each base value; the
		// wall-beam nodes are children of the boss at x ±40, so they move with it.
		boss.Assign(new
		{
			spikeball, smallSpikeball, sword, meteor, largeMeteor, wallBeamShort, wallBeamLong, radialExplosive = radial, eyeball, laserBeamUnit = laserUnit,
			sineWaveProjectile = sineWave, largeLaser, bomb, blackHole, bouncyBall, crossGridLaser = gridLaser, boomerang, crusher,
			wallBeamSpawnNodes = new[] { Make("Wall_Beam_Node_Left", bossTransform, -40).transform, Make("Wall_Beam_Node_Right", bossTransform, 40).transform },
			minSpikeballDistance = 30, maxSpikeballDistance = 45, swordsToSpawn = 2, swordSpawnYPos = 140,
			meteorsToSpawn = 8, timeBetweenMeteors = 0.4f, meteorSpawnYPos = 140, minMeteorSpawnXPos = -180, maxMeteorSpawnXPos = 180,
			meteorsV2ToSpawn = 10, timeBetweenMeteorsV2 = 0.3f, meteorV2SpawnYPos = -140,
			largeMeteorSpawnYPos = 140, minLargeMeteorSpawnXPos = -150, maxLargeMeteorSpawnXPos = 150,
			wallBeamsToSpawn = 4, timeBetweenWallBeams = 0.8f, smallSpikeballsToSpawn = 8, timeBetweenSmallSpikeballs = 0.2f, numRadialExplosives = 2,
			laserBeamUnitSpawnPoints = new[] { new Vector3(-190, 140), new Vector3(190, 140), new Vector3(-190, -140), new Vector3(190, -140) },
			numSineWavesX = 3, numSineWavesY = 3, xSineWaveStep = 60, ySineWaveStep = 60,
			sineWaveSpawnPoints = new[] { new Vector3(-150, 140), new Vector3(190, 120), new Vector3(-150, -140), new Vector3(-190, 120) },
			largeLaserSpawnPoints = new[] { new Vector3(150, 145), new Vector3(-150, 145), new Vector3(150, -145), new Vector3(-150, -145) },
			numBombs = 3, bombRadius = 20, bombLoopBreak = 50, stageMaxX = 180, stageMaxY = 130, blackHoleRadius = 40,
			numGridLasers = 2, gridLaserDistance = 40, numBoomerangs = 6, numCrushers = 4,
			crusherXSpawns = new[] { -150f, -75f, 0f, 75f, 150f }, crusherWaitTime = 0.6f,
			wallBeamsToSpawnTW = 6, timeBetweenWallBeamsTW = 0.6f, smallSpikeballsToSpawnTW = 12, timeBetweenSmallSpikeballsTW = 0.15f,
			meteorsToSpawnTW = 12, timeBetweenMeteorsTW = 0.3f, numSineWavesXTW = 4, numSineWavesYTW = 4, xSineWaveStepTW = 50, ySineWaveStepTW = 50,
			meteorsV2ToSpawnTW = 14, timeBetweenMeteorsV2TW = 0.25f, numBoomerangsTW = 8, numRadialExplosivesTW = 3,
		});
	}
}
