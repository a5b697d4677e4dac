// Scene1, built in code as its scene file would hold it: the arena (x -200..200, y -150..150) with the stage
// just below y = 0, the menus, the player, the boss and the tutorial.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The same array instance is given to the orbs and to the dynamic background, so changing an
	/// entry changes both.
	/// </summary>
	static readonly Color[] PhaseColors =
	{
		new Color(0.45f, 0.2f, 0.6f), new Color(0.2f, 0.35f, 0.65f), new Color(0.65f, 0.2f, 0.3f),
		new Color(0.2f, 0.55f, 0.5f), new Color(0.6f, 0.45f, 0.15f), new Color(0.3f, 0.6f, 0.25f),
		new Color(0.05f, 0.05f, 0.1f),
	};

	/// <summary>
	/// Objects are made first and wired with Assign afterwards, because many components refer to
	/// objects built later; Attacks runs last to add the boss's attack prefabs.
	/// </summary>
	static void Scene1()
	{
		// Camera and sound
		var camera = Make("Main Camera", tag: "MainCamera");
		// The camera sits at z = −10, in front of the scene objects, which are all made at z = 0.
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		camera.Animation("Camera_Shake");
		// This one ambience source is shared by Music_Box, Game_Flow and Player.
		var ambience = camera.Audio("Ambience");
		var cameraMovement = camera.AddComponent<Camera_Movement>();
		var musicBox = Make("Music_Box");
		var music = musicBox.Audio("Music");
		musicBox.AddComponent<Music_Box>().Assign(new { audioSource = music, ambience });

		// The arena
		var background = Make("Dynamic_Background").AddComponent<Dynamic_Background>();
		// There are five layers, matching the five entries of the speed array assigned to the
		// background below; the two counts must stay equal.
		var layers = Enumerable.Range(0, 5).Select(i => Make("Background_" + i, background.transform)).ToArray();
		foreach (var layer in layers) layer.AddComponent<SpriteRenderer>();
		// The stage box is 240 × 20 at y −10, spanning x −120 to 120 and y −20 to 0, so its top
		// surface is at y = 0.
		var stage = Make("Stage", x: 0, y: -10, layer: 12, tag: "Stage");
		stage.Box(240, 20);
		var stageAnimator = stage.AddComponent<Animator>();
		var boundaries = Make("Boundaries");
		// Each edge kills on touch and is a wall that bouncing hazards turn back from.
		foreach (var (name, x, y, w, h) in new[] { ("Edge_Top", 0, 160, 440, 20), ("Edge_Bottom", 0, -160, 440, 20), ("Edge_Left", -210, 0, 20, 340), ("Edge_Right", 210, 0, 20, 340) })
		{
			// Layer 13 is "Edge"; for example, the top edge at y 160, 20 high, has its inner face
			// at y 150, the arena's top.
			var edge = Make(name, boundaries.transform, x, y, 13);
			edge.Box(w, h, true);
			// The second, solid box is the one that bouncing bodies hit; the trigger copy is the
			// one that kills.
			edge.Box(w, h);
		}

		// Prefabs
		var orbBurst = Make("Orb_Burst").AsPrefab();
		orbBurst.AddComponent<Orb_Explode_Destroy>();
		// Orbs use layer 11, "Orb", with a 12 × 12 trigger box.
		var orb = Make("Orb", layer: 11).AsPrefab();
		orb.Box(12, 12, true);
		orb.AddComponent<Orb_ColorChanger>().Assign(new { renderer = orb.AddComponent<SpriteRenderer>(), color = PhaseColors });
		orb.AddComponent<Orb_Explode>().orbExplosion = orbBurst;
		var slash = Make("Slash").AsPrefab();
		slash.AddComponent<Slash_Behavior>().Assign(new { destroyTime = 0.5f });
		var deathEffect = Make("Death_Effect").AsPrefab();
		deathEffect.AddComponent<ParticleSystem>();

		// Sectors 1 and 2 lie in the upper corners at y 60 to 120, while sectors 4 to 6 lie just
		// above the stage surface at y 15 to 35.
		var orbSpawner = Make("Orb_Spawner").AddComponent<Orb_Spawner>().Assign(new
		{
			orb,
			minSector1X = -180, maxSector1X = -110, minSector1Y = 60, maxSector1Y = 120,
			minSector2X = 110, maxSector2X = 180, minSector2Y = 60, maxSector2Y = 120,
			minSector4X = -40, maxSector4X = 40, minSector4Y = 15, maxSector4Y = 35,
			minSector5X = -110, maxSector5X = -60, minSector5Y = 15, maxSector5Y = 35,
			minSector6X = 60, maxSector6X = 110, minSector6Y = 15, maxSector6Y = 35,
		});

		// Game flow and the menus
		var gameFlowObject = Make("Game_Flow");
		var gameFlow = gameFlowObject.AddComponent<Game_Flow>();
		var uiAudio = gameFlowObject.Audio();
		var eventSystem = Make("EventSystem").AddComponent<EventSystem>();
		var uiSound = Make("UI_Sound").AddComponent<UI_Sound>();
		uiSound.Assign(new { startSound = new AudioClip("Start"), hoverSound = new AudioClip("Hover"), audio = uiSound.gameObject.Audio() });
		var ui = Make("UI_Manager").AddComponent<UI_Manager>();

		var canvas = Make("Canvas").transform;
		var menuPanel = Make("Menu_Panel", canvas);
		var mainMenu = menuPanel.AddComponent<Animator>();
		menuPanel.AddComponent<Menu_Main>().buttonSound = new AudioClip("Button");
		menuPanel.AddComponent<Main_Menu>();
		var menuMain = Make("Main_Buttons", menuPanel.transform);
		// Every menu button plays the hover sound when it is selected.
		GameObject MenuButton(string name, Transform parent, System.Action click) => Button(name, parent, click, uiSound.HoverSound);
		var bStart = MenuButton("Start", menuMain.transform, gameFlow.StartGame);
		var bTrueWraith = MenuButton("True_Wraith", menuMain.transform, gameFlow.StartTrueWraith);
		var bEndless = MenuButton("Endless", menuMain.transform, gameFlow.StartEndless);
		var bOptions = MenuButton("Options", menuMain.transform, ui.Options);
		var bAchievements = MenuButton("Achievements", menuMain.transform, ui.Achievements);
		var bControls = MenuButton("Controls", menuMain.transform, ui.Controls);
		MenuButton("Reset_Scores", menuMain.transform, gameFlow.ResetScores);
		MenuButton("Quit", menuMain.transform, gameFlow.QuitGame);
		Text("Start_Text", bStart.transform, "START");
		// The grey colour tags are only the starting text; Game_Flow gets these texts as
		// trueWraithButtonText and endlessButtonText.
		var trueWraithText = Text("True_Wraith_Text", bTrueWraith.transform, "<color=#555555>TRUE WRAITH</color>");
		var endlessText = Text("Endless_Text", bEndless.transform, "<color=#555555>ENDLESS</color>");
		var scores = Text("Scores", menuPanel.transform);
		scores.gameObject.AddComponent<Scores>().scoresText = scores;

		var menuOptions = Make("Options_Menu", menuPanel.transform);
		// Each Down button passes 0 and each Up button passes 1 to the same UI_Manager method.
		var bLowerMusic = MenuButton("Music_Down", menuOptions.transform, () => ui.ChangeMusicVolume(0));
		MenuButton("Music_Up", menuOptions.transform, () => ui.ChangeMusicVolume(1));
		MenuButton("Effects_Down", menuOptions.transform, () => ui.ChangeSoundEffectsVolume(0));
		MenuButton("Effects_Up", menuOptions.transform, () => ui.ChangeSoundEffectsVolume(1));
		MenuButton("Resolution_Left", menuOptions.transform, () => ui.ChangeResolution(0));
		MenuButton("Resolution_Right", menuOptions.transform, () => ui.ChangeResolution(1));
		MenuButton("Fullscreen", menuOptions.transform, ui.Fullscreen);
		MenuButton("Options_Back", menuOptions.transform, ui.Back);
		// The restart notice starts hidden inside the options menu.
		var restartNotice = Make("Restart_Notice", menuOptions.transform).Hidden();
		restartNotice.AddComponent<TextMeshProUGUI>().text = "Restart the game to apply";

		var menuAchievements = Make("Achievements_Menu", menuPanel.transform);
		var achievementImages = new Image[25];
		for (int i = 0; i < 25; i++)
		{
			// The copy is needed because the lambda captures the variable; a C# for loop shares
			// one i across iterations, so without it every listener would see 25.
			int slot = i;
			var a = Make("Achievement_" + i, menuAchievements.transform);
			achievementImages[i] = a.AddComponent<Image>();
			a.AddComponent<EventTrigger>().select.AddListener(() => { uiSound.HoverSound(); ui.HoverAchievement(slot); });
		}
		MenuButton("Achievements_Back", menuAchievements.transform, ui.Back);
		// Of the panel's menus, only the controls menu is hidden here; the options and
		// achievements menus are left active.
		var menuControls = Make("Controls_Menu", menuPanel.transform).Hidden();
		var bControlsBack = MenuButton("Controls_Back", menuControls.transform, ui.Back);

		var pauseMenu = Make("Pause_Menu", canvas).Hidden();
		var resume = MenuButton("Resume", pauseMenu.transform, ui.Resume);
		MenuButton("Pause_Quit", pauseMenu.transform, ui.Quit);
		var noteUnlocked = Make("Note_Unlocked", canvas).Hidden();
		noteUnlocked.AddComponent<TextMeshProUGUI>().text = "New achievement unlocked";
		var deathText = Make("Death_Text", canvas).Hidden();
		deathText.AddComponent<TextMeshProUGUI>().text = "YOU DIED";
		// This one Fade animation is shared by the Player, the Tutorial and the Space_Cutscene.
		var fade = Make("Fade", canvas).Animation("Fade_In");
		var tutorialUI = Make("Tutorial_UI", canvas).Hidden();
		var tutorialText = Text("Tutorial_Text", tutorialUI.transform);
		var buttonIcon = Make("Button_Icon", tutorialUI.transform).Hidden();
		buttonIcon.AddComponent<Image>();
		var buttonAnim = buttonIcon.AddComponent<Animator>();

		// The pause menu is assigned twice, as both menuPaused and pauseMenu; achievementImage
		// gets all 25 images in slot order.
		ui.Assign(new
		{
			achievementUnlockedSprite = new Sprite("Achievement_Unlocked"), achievementLockedSprite = new Sprite("Achievement_Locked"),
			gameFlow, menuPaused = pauseMenu, musicBox, bLowerMusic, bFirstAchievement = achievementImages[0].gameObject, bControlsBack,
			menuMain, menuAchievements, menuControls, menuOptions, pauseMenu, bControls, bOptions, bAchievements, resume,
			noteUnlockedPanel = noteUnlocked, txtReset = restartNotice,
			txtFullscreen = Text("Fullscreen_Text", menuOptions.transform), txtResolution = Text("Resolution_Text", menuOptions.transform),
			txtMusicVolume = Text("Music_Text", menuOptions.transform), txtSoundEffectsVolume = Text("Effects_Text", menuOptions.transform),
			txtAchievementDesc = Text("Achievement_Desc", menuAchievements.transform),
			txtAchievementUnlock = Text("Achievement_Unlock", menuAchievements.transform),
			txtAchievements = Text("Achievements_Count", menuAchievements.transform),
			eventSystem, achievementImage = achievementImages,
		});
		// The Start button receives the first selection.
		eventSystem.firstSelectedGameObject = bStart;

		// The boss, whose art (child 0) holds its three forms
		var bossObject = Make("Boss", x: 0, y: 50, tag: "Boss");
		var boss = bossObject.AddComponent<Boss>();
		var bossAudio = bossObject.Audio();
		var art = Make("Boss_Art", bossObject.transform);
		// The forms are on layer 9, "Boss"; slug and queen have their boxes disabled and their
		// objects hidden until they are used.
		GameObject Form(string name, float width, float height, bool enabled)
		{
			var form = Make(name, art.transform, layer: 9);
			form.AddComponent<Animator>();
			// The hit area around the solid body: a dash that starts inside it goes through.
			form.Box(width + 26, height + 20, true).enabled = enabled;
			form.Box(width, height).enabled = enabled;
			return form;
		}
		var wraith = Form("Wraith", 24, 30, true);
		var slug = Form("Slug", 30, 20, false).Hidden();
		var queen = Form("Queen", 36, 40, false).Hidden();
		// The attack area is a hidden 60 × 60 trigger on the boss layer.
		var attackArea = Make("Boss_Attack_Area", bossObject.transform, layer: 9).Hidden();
		attackArea.Box(60, 60, true);
		var deathParticle = Make("Death_Particle", bossObject.transform).Hidden();
		var deathParticles = Make("Death_Particles", bossObject.transform).Hidden();
		// Both spawn nodes are children of the boss, 20 and 15 units below its origin, so they
		// move with it.
		var eyeballSpawn = Make("Eyeball_Spawn", bossObject.transform, 0, -20).transform;
		var vomitSpawn = Make("Vomit_Spawn", bossObject.transform, 0, -15).transform;

		// The tendrils below the stage
		var tendrilObject = Make("Tendrils");
		// With offset (0, −110), this 425 × 80 trigger spans x −212.5 to 212.5 and y −150 to −70;
		// it becomes the boss's tendrilsCol.
		var tendrilArea = tendrilObject.Box(425, 80, true, 0, -110);
		var tendrils = new[] { -150f, -50f, 50f, 150f }.Select((x, i) =>
		{
			var tendril = Make("Tendril_" + i, tendrilObject.transform, x, -150);
			tendril.AddComponent<Animator>();
			// The body box is centred 30 above the tendril's base at y −150, so it spans y −150 to
			// −90; the tip sits at its top, at y −90.
			Make("Tendril_Body", tendril.transform, 0, 30, 10).Box(10, 60, true);
			Make("Tendril_Tip", tendril.transform, 0, 60);
			return tendril;
		}).ToArray();
		// The animators are listed in the same order as the tendrils, so index i refers to the
		// same tendril in both arrays.
		var tendrilAttack = tendrilObject.AddComponent<Tendril_Attack>().Assign(new
		{
			animators = tendrils.Select(t => t.GetComponent<Animator>()).ToArray(), tendrils,
			rotationSpeed = 3, projectileSpeed = 90, timeActive = 0.8f, attackTime = 2, tendrilShootTime = 0.4f,
		});

		// The player, and player 2 on the arrow keys
		GameObject PlayerObject(string name, float x, string tag, out Game game)
		{
			// A 19-high box at y 9.5 puts the player's feet at y 0, on the stage top; layer 8
			// collisions with itself are ignored by Register, so the two players pass through each
			// other.
			var p = Make(name, x: x, y: 9.5f, layer: 8, tag: tag);
			game = p.AddComponent<Game>();
			var body = p.AddComponent<Rigidbody2D>();
			body.gravityScale = 25;
			body.drag = 2;
			p.Box(10, 19);
			game.Assign(new
			{
				jumpSound = new AudioClip("Jump"), dashSound = new AudioClip("Dash"), gameFlow, rb = body, animator = p.AddComponent<Animator>(),
				bossPosition = bossObject.transform, playerPosition = p.transform, audioSource = p.Audio(),
				jumpSpeed = 110, dashDownSpeed = 200, dashSpeed = 160, dashHeight = 40, maxJumpCount = 6, groundRaycast = 10,
				dashActivationThreshold = 0.3f, dashThreshold = 0.7f, checkForJoysticksTime = 1,
			});
			Make(name + "_Sprite", p.transform).AddComponent<SpriteRenderer>();
			return p;
		}
		var playerObject = PlayerObject("Player", -75, "Player", out var game);
		// Player2 is left untagged and gets none of the Player extras; its isPlayer2 flag is set
		// directly after Assign.
		PlayerObject("Player2", 75, "Untagged", out var game2);
		game2.isPlayer2 = true;
		Make("Player_Particles", playerObject.transform).AddComponent<ParticleSystem>();
		var shine = Make("Shine", playerObject.transform).Hidden();
		var orbsObtained = Make("Orbs_Obtained", playerObject.transform).AddComponent<Orbs_Obtained>();
		// There are three orb sprites, matching orbsToCollect = 3 on the Player.
		var orbSprites = Enumerable.Range(0, 3).Select(i => Make("Orb_Sprite_" + i, orbsObtained.transform).Hidden()).ToArray();
		foreach (var o in orbSprites) o.AddComponent<SpriteRenderer>();
		orbsObtained.Assign(new { playerTransform = playerObject.transform, orbSpriteObj = orbSprites, orbTransform = orbSprites.Select(o => o.transform).ToArray() });

		// The ending
		var cutscene = Make("Space_Cutscene").Hidden();
		var endMenu = Make("End_Menu", cutscene.transform).Hidden();
		Text("End_Text", endMenu.transform, "Press Submit to return");
		var victoryTimer = Text("Victory_Time", endMenu.transform, "Time: ");
		// The space ambience starts at volume 0.
		cutscene.AddComponent<Space_Cutscene>().Assign(new
		{
			timeToFadeOutAmbience = 5, timeToFadeOut = 2, timeToEnableEndGameMenu = 1, timeToEnableMainMenuReturn = 1, timeToReturnToMenu = 1,
			ambienceVolumeStepRate = 0.05f, spaceAmbience = cutscene.Audio("Space_Ambience", 0), fadeAnim = fade, endGameMenu = endMenu,
			player = playerObject, boss = bossObject, boundaries, dynamicBackground = background.gameObject,
		});

		// This must come before the Tutorial, which fetches the Player with GetComponent;
		// dmgToKillBoss = 30 matches the boss's maxHealth of 30.
		playerObject.AddComponent<Player>().Assign(new
		{
			orbsToCollect = 3, dmgToKillBoss = 30, ascendSpeed = 20, immunityBlinksX2 = 6, blinkTime = 0.15f, deathTextWaitTime = 1,
			timeUntilFade = 1.5f, reloadSceneTimeAfterDeath = 1.5f, musicVolumeDecreaseRate = 0.05f, timeUntilAscend = 3, timeUntilFadeOutScene = 3,
			music, ambience, orbSound = new AudioClip("Orb"), deathSound = new AudioClip("Death"), ascensionSound = new AudioClip("Ascension"),
			fadeAnim = fade, animator = playerObject.GetComponent<Animator>(), gameScript = game, gameFlow, bossScript = boss,
			orbSystem = orbsObtained, shine, slash, orbExplosion = orbBurst, death = deathEffect, deathText, noteUnlockedPanel = noteUnlocked,
			tendrils = tendrilObject, spaceCutscene = cutscene, bossPosition = bossObject.transform,
		});

		// The modeButtons are ordered Start, True Wraith, Endless.
		gameFlow.Assign(new
		{
			dynamicBackground = background.gameObject, audio = uiAudio, startSound = new AudioClip("Start"), menuPanel,
			modeButtons = new[] { bStart, bTrueWraith, bEndless }, trueWraithButtonText = trueWraithText, endlessButtonText = endlessText,
			ambience, orbSpawner, mainMenu, musicBoxAudioSource = music, waitToMoveTime = 1, waitTime = 1.5f,
		});
		cameraMovement.Assign(new { bossObj = bossObject, player = playerObject, game_Flow = gameFlow, xPosChangeMultiplier = 0.3f, yPosChangeMultiplier = 0.3f, lerpSpeed = 2 });
		background.Assign(new
		{
			validColor = PhaseColors, multiplier = 10, speed = new[] { 0.2f, 0.4f, 0.6f, 0.8f, 1f }, bg = layers.Select(l => l.transform).ToArray(),
			game_Flow = gameFlow,
		});

		// The 17 button sprites are named Button_0 to Button_16; playerSpawn repeats the player's
		// starting position (−75, 9.5).
		Make("Tutorial").AddComponent<Tutorial>().Assign(new
		{
			playerTransform = playerObject.transform, orbExplode = orbBurst, orbSound = new AudioClip("Orb"), mainMenu = menuPanel, buttonIcon,
			buttonAnim, buttons = Enumerable.Range(0, 17).Select(i => new Sprite("Button_" + i)).ToArray(), boss = bossObject,
			bossAttackArea = attackArea, player = playerObject, tendrils = tendrilObject, tutorialUI, fadeAnim = fade, tutorialText,
			gameScript = game, orbSpawnerScript = orbSpawner, playerScript = playerObject.GetComponent<Player>(),
			playerSpawn = new Vector3(-75, 9.5f, 0), startTutorialTime = 3, congratsTime = 3, showLetterTime = 0.03f, spawnTime = 1.5f,
			fadeTime = 1.5f, audioSource = Make("Tutorial_Audio").Audio(),
		});

		// Assign only sets the fields it names, so this call and the attack fields set later by
		// Attacks add to each other without overwriting.
		boss.Assign(new
		{
			deathParticle, deathParticles, music, dbg = background, victoryTimerText = victoryTimer, gameScript = game, gameFlow, orbSpawner,
			wraithAnimator = wraith.GetComponent<Animator>(), slugAnimator = slug.GetComponent<Animator>(),
			queenAnimator = queen.GetComponent<Animator>(), stageAnimator, playerPosition = playerObject.transform,
			noteUnlockedPanel = noteUnlocked, wraith, slug, queen, stage, tendrilsCol = tendrilArea,
			eyeballSpawnNode = eyeballSpawn, vomitSpawnNode = vomitSpawn,
			slugSpawnSound = new AudioClip("Slug_Spawn"), slugDeathSound = new AudioClip("Slug_Death"), queenSpawnSound = new AudioClip("Queen_Spawn"),
			vomitSound = new AudioClip("Vomit"), meteorSound = new AudioClip("Meteor"), eyeballSound = new AudioClip("Eyeball"),
			deathSound = new AudioClip("Boss_Death"), wallSound = new AudioClip("Wall"), swordSound = new AudioClip("Sword"), slashSound = new AudioClip("Slash"),
			maxHealth = 30, bossWidth = 10, attacksPerPhase = 6, timeUntilNextAttack = 4, endlessBreakAttackTime = 6,
			timeUntilVictoryFade = 3, timeUntilAbleToRestart = 3, musicVolumeDecreaseRate = 0.05f, musicFadeOutTime = 0.2f,
			phase2ShrinkTime = 2, phase2BurstTime = 1, phase2BeginTime = 1.5f, phase2MoveToCenterSpeed = 40, phase2BurstSpeed = 80,
			phase2XScale = 120, phase2YScale = 40, phase3DieTime = 2.58f, phase3StageShakeTime = 2, phase3ExplodeTime = 1, phase3BeginTime = 2,
			phase3MoveIntoStageSpeed = 40, phase3XScale = 120, phase3YScale = 60, phase3MoveSpeed = 0.3f,
			phase1MoveSpeed = 30, phase1MoveFrequency = 2, phase1MoveMagnitude = 10, edgeOfStage = 100,
		});
		// Besides the boss's prefabs, Attacks also gives tendrilAttack its projectile.
		Attacks(boss, tendrilAttack, gameFlow);
	}
}
