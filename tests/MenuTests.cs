/*
 * Drives the Scene1 main menu through Play and checks the lines the game prints, such as sounds,
 * animations, texts, selections and shown or hidden objects, by searching or counting them. Each
 * test starts a fresh run in its own save folder, seeded with key=value pairs. That seeding alone
 * decides which modes are locked, the starting volumes and which achievements are held. After the
 * menu acts, the tests read static fields such as Game_Flow.trueWraithMode, the UI_Manager volumes
 * and Dynamic_Background.phase directly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartGameIntroducesPlayOnceAndSpawnsThreeOrbs()
	{
		// The game is started twice: Submit on the preselected Start button, then a click on
		// Start. The single counts below show that the second start adds no sound and no camera
		// intro.
		var play = new Play().Scene1().Press("Submit").Seconds(0.5f).Click("Start").Until("hidden: Menu_Panel");
		Assert.Equal(1, play.Count("sound: Start"));
		Assert.Equal(1, play.Count("animation: Main Camera CameraIntro"));
		Assert.True(play.Says("music: Music on Music_Box"));
		Assert.True(play.Says("animation: Menu_Panel MainMenuFadeOut"));
		// A normal start spawns three orbs.
		Assert.Equal(3, play.Count("spawned: Orb(Clone)"));
		Assert.True(Play.Get<Game_Flow>("Game_Flow").gameStarted);
		Assert.False(Game_Flow.trueWraithMode);
	}

	[Fact]
	public void ExtraModesStayLockedUntilAWinIsSaved()
	{
		// With only the tutorial saved, both mode buttons are clicked. No Start sound and
		// gameStarted false after 1.5 seconds show the modes are locked.
		var play = new Play().Scene1().Click("True_Wraith").Click("Endless").Seconds(1.5f);
		Assert.False(play.Says("sound: Start"));
		Assert.False(Play.Get<Game_Flow>("Game_Flow").gameStarted);

		// A saved Endless=1 unlocks both extra modes, and their labels are then written with
		// colour tags.
		play = new Play().Scene1("Endless=1");
		Assert.True(play.Says("text: True_Wraith_Text \"<color=#FF6B91>TRUE WRAITH</color>\""));
		Assert.True(play.Says("text: Endless_Text \"<color=#53E2FF>ENDLESS</color>\""));
		play.StartGame("True_Wraith");
		Assert.True(Game_Flow.trueWraithMode);
		Assert.Equal(3, play.Count("spawned: Orb(Clone)"));
	}

	[Fact]
	public void EndlessStartsOnColourThreeWithNoOrbs()
	{
		// Endless mode sets the background to phase 3 and spawns no orbs, unlike the normal and
		// True Wraith starts.
		var play = new Play().Scene1("Endless=1").StartGame("Endless");
		Assert.True(Play.Get<Game_Flow>("Game_Flow").endlessMode);
		Assert.Equal(3, Dynamic_Background.phase);
		Assert.False(play.Says("spawned: Orb(Clone)"));
	}

	[Fact]
	public void SelectionPlaysTheHoverSoundAndALostOneIsRestored()
	{
		var play = new Play().Scene1();
		Assert.True(play.Says("selected: Start"));
		play.Select("Options");
		// Two Hover sounds: one when Start is selected on opening and one for Options.
		Assert.Equal(2, play.Count("sound: Hover"));
		// Clearing the selection is undone within one frame: the last selected button is selected
		// again.
		EventSystem.current.SetSelectedGameObject(null);
		Engine.Frame();
		Assert.Equal("Options", EventSystem.current.currentSelectedGameObject.name);
	}

	[Fact]
	public void TheLastModeButtonIsSelectedOnReturn()
	{
		var play = new Play().Scene1("Endless=1").StartGame("True_Wraith");
		// The player is moved to the spot where PlayTests shows a death, so the scene reloads to
		// the menu within the ten seconds allowed.
		Play.Put("Player", 196, 9.5f);
		play.Until("scene loaded: Scene1", 10).Seconds(0.1f);
		// The mode button that started the last game gets the selection back.
		Assert.Equal("True_Wraith", EventSystem.current.currentSelectedGameObject.name);
	}

	[Fact]
	public void OptionsStepClampSaveAndApplyTheSettings()
	{
		var play = new Play().Scene1().Click("Options");
		Assert.True(play.Says("selected: Music_Down"));
		Assert.True(play.Says("text: Music_Text \"Music: 100%\""));
		// Two Music_Down clicks take 100% to 80%, so each step is 10%. Effects_Up at 100% stays at
		// 100%.
		play.Click("Music_Down").Click("Music_Down").Click("Effects_Up");
		Assert.True(play.Says("text: Music_Text \"Music: 80%\""));
		Assert.True(play.Says("text: Effects_Text \"Effects: 100%\""));
		// The new music volume is applied to Music_Box at once and saved as musicVolume.
		Assert.Equal(0.8f, Play.Get<AudioSource>("Music_Box").volume, 3);
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("musicVolume"), 3);

		// The list starts at its first entry, so one step left wraps to the last.
		play.Click("Resolution_Left");
		Assert.True(play.Says("text: Resolution_Text \"1920x1080\""));
		play.Click("Resolution_Right");
		// Right from 1920x1080 wraps forward to the first entry, 1280x720.
		Assert.True(play.Says("text: Resolution_Text \"1280x720\""));
		play.Click("Fullscreen");
		Assert.True(play.Says("text: Fullscreen_Text \"Fullscreen: Off\""));
		Assert.True(play.Says("shown: Restart_Notice"));
		// The saved fullscreen int is 1 while the text reads Off. TitleTests reads fullscreen=1
		// back as a windowed screen.
		Assert.Contains("int\tfullscreen\t1", play.Prefs());

		play.Click("Options_Back");
		Assert.True(Play.Object("Main_Buttons").activeSelf);
		Assert.False(Play.Object("Options_Menu").activeSelf);
		// Back reselects the button that opened the Options menu.
		Assert.Equal("Options", EventSystem.current.currentSelectedGameObject.name);
	}

	[Fact]
	public void EffectsVolumeStopsAtZero()
	{
		// Seeding resolutionX keeps the first-run defaults from being saved; TitleTests shows none
		// are saved once it exists. Effects volume then starts at 0.1: the first Down reaches 0
		// and the second stays at 0, so the 0% text is printed twice.
		var play = new Play().Scene1("resolutionX=1920", "soundEffectsVolume=0.1").Click("Options").Click("Effects_Down").Click("Effects_Down");
		Assert.Equal(0, UI_Manager.soundEffectsVolume);
		Assert.Equal(2, play.Count("text: Effects_Text \"Effects: 0%\""));
	}

	[Fact]
	public void AchievementsShowTheCountImagesAndStories()
	{
		var play = new Play().Scene1("Achievement 0=1").Click("Achievements");
		Assert.True(play.Says("text: Achievements_Count \"Achievements: 1/25\""));
		Assert.Equal("Achievement_Unlocked", Play.Get<Image>("Achievement_0").sprite.name);
		Assert.Equal("Achievement_Locked", Play.Get<Image>("Achievement_1").sprite.name);
		Assert.True(play.Says("text: Achievement_Unlock \"Defeat Phase 1.\""));
		Assert.True(play.Says("text: Achievement_Desc \"Earth News Network Broadcast - Day 1"));
		// A locked achievement still shows its unlock rule, but its story reads ???.
		play.Select("Achievement_1");
		Assert.True(play.Says("text: Achievement_Unlock \"Defeat Phase 2.\""));
		Assert.True(play.Says("text: Achievement_Desc \"???\""));
	}

	[Fact]
	public void TheLastAchievementComesWithTheOther24()
	{
		// Only achievements 0 to 23 are saved, yet the count reads 25/25, so the last one is
		// counted once the other 24 are held.
		var play = new Play().Scene1(Enumerable.Range(0, 24).Select(i => $"Achievement {i}=1").ToArray()).Click("Achievements");
		Assert.True(play.Says("text: Achievements_Count \"Achievements: 25/25\""));
	}

	[Fact]
	public void ControlsMenuAndBack()
	{
		var play = new Play().Scene1().Click("Controls");
		Assert.True(play.Says("shown: Controls_Menu"));
		Assert.True(play.Says("hidden: Main_Buttons"));
		Assert.True(play.Says("selected: Controls_Back"));
		play.Press("Submit");
		Assert.True(play.Says("hidden: Controls_Menu"));
		Assert.Equal("Controls", EventSystem.current.currentSelectedGameObject.name);
	}

	[Fact]
	public void ScoresShowTheBestTimesAndHits()
	{
		var play = new Play().Scene1("FastestTime=62.5", "FastestTimeString=01:02:25", "FastestTimeTW=90.5", "FastestTimeStringTW=01:30:05",
			"BestEndlessScore=1");
		// The scores are built from the stored time strings, not the float times. One hit is
		// written in the singular.
		Assert.Equal("Score\n Normal: 01:02:25\nTrue Wraith: 01:30:05\nEndless: 1 Hit", Play.Get<TMPro.TMP_Text>("Scores").text);
		// With only an Endless score saved, just the Endless line is shown, with its leading
		// newline kept, and 4 takes the plural Hits.
		new Play().Scene1("BestEndlessScore=4");
		Assert.Equal("\nEndless: 4 Hits", Play.Get<TMPro.TMP_Text>("Scores").text);
	}

	[Fact]
	public void ResetScoresDeletesEverySavedValueSoTheModesLockAgain()
	{
		var play = new Play().Scene1("Endless=1", "FastestTime=62.5").Click("Reset_Scores");
		Assert.True(play.Says("saved data cleared"));
		// Reset leaves the save file empty. The next run in the same folder then finds True_Wraith
		// locked again.
		Assert.Equal("", play.Prefs());
		play = new Play(play.folder).Scene1("Tutorial=1").Click("True_Wraith").Seconds(1);
		Assert.False(play.Says("sound: Start"));
	}

	[Fact]
	public void QuitFromTheMenuAndFromThePauseMenu()
	{
		new Play().Scene1().Click("Quit");
		Assert.True(Engine.quit);
		// Quit on the main menu sets Engine.quit, while the pause menu's Quit prints "quit".
		var play = new Play().Scene1().StartGame().Press("Pause").Click("Pause_Quit");
		Assert.True(play.Says("quit"));
	}

	[Fact]
	public void PauseStopsTimeAndSoundsButTheMusicAndResumeUndoesIt()
	{
		var play = new Play().Scene1().StartGame().Press("Pause");
		Assert.True(play.Says("time scale: 0"));
		Assert.True(play.Says("shown: Pause_Menu"));
		Assert.Equal("Resume", EventSystem.current.currentSelectedGameObject.name);
		Assert.True(UI_Manager.paused);
		Assert.True(Play.Get<AudioSource>("Music_Box").isPlaying);
		// The boss's position is taken before one second of paused play. An unchanged position
		// shows that objects stop while the music plays on.
		var boss = Play.At("Boss");
		play.Seconds(1);
		Assert.Equal(boss, Play.At("Boss"));

		play.Press("Submit").Seconds(0.1f);
		Assert.True(play.Says("time scale: 1"));
		Assert.False(UI_Manager.paused);
		// Submit on the preselected Resume button restores time scale 1, and the boss moves again.
		Assert.NotEqual(boss, Play.At("Boss"));
	}

	[Fact]
	public void PauseButtonsFollowTheConnectedPad()
	{
		// With no joystick named, only the Xbox pause mapping works.
		var play = new Play().Scene1().StartGame().Press("PS4Pause");
		Assert.False(UI_Manager.paused);
		play.Press("XboxPause");
		Assert.True(UI_Manager.paused);

		play = new Play().Scene1().StartGame();
		Input.SetJoysticks(new[] { "Wireless Controller" });
		// After Wireless Controller is reported, 1.1 seconds pass before the press so the game
		// picks up the new pad. From then on only the PS4 mapping pauses.
		play.Seconds(1.1f).Press("XboxPause");
		Assert.False(UI_Manager.paused);
		play.Press("PS4Pause");
		Assert.True(UI_Manager.paused);
	}
}
