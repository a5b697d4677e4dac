using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Owns the menus, pause state and saved settings; its static fields are shared across scenes and
/// also written by EarlyAccess before this object exists.
/// </summary>
public class UI_Manager : MonoBehaviour {

	/// <summary>
	/// One slot per achievement, 1 for unlocked and 0 for locked; slots 0 to 23 come from
	/// PlayerPrefs, slot 24 is derived in Start.
	/// </summary>
	public static int[] achievement = new int[25];
    public static float musicVolume = 1;
    public static float soundEffectsVolume = 1;
    public Sprite achievementUnlockedSprite;
    public Sprite achievementLockedSprite;

	//Public vars
	public Game_Flow gameFlow;
	public GameObject menuPaused;
	public GameObject musicBox;
	public GameObject bLowerMusic;
	public GameObject bFirstAchievement;
	public GameObject bControlsBack;
	public GameObject menuMain;
	public GameObject menuAchievements;
	public GameObject menuControls;
	public GameObject menuOptions;
	public GameObject pauseMenu;
	public GameObject bControls;
	public GameObject bOptions;
	public GameObject bAchievements;
	public GameObject resume;
	public GameObject noteUnlockedPanel;
    public GameObject txtReset;
	public TMP_Text txtFullscreen;
	public TMP_Text txtResolution;
    public TMP_Text txtMusicVolume;
	public TMP_Text txtSoundEffectsVolume;
	public TMP_Text txtAchievementDesc;
	public TMP_Text txtAchievementUnlock;
	public TMP_Text txtAchievements;
	public EventSystem eventSystem;
    /// <summary>
    /// Must hold 25 assigned images, indexed the same as achievement, or RefreshAchievementsMenu
    /// throws.
    /// </summary>
    public Image[] achievementImage = new Image[25];

	//Private vars
	private GameObject lastButtonSelected;
	private bool allAchievementsUnlocked = false;
	public static bool paused = false;
	/// <summary>
	/// 0 means fullscreen and 1 means windowed; the inverted meaning is used consistently in Awake,
	/// Fullscreen and RefreshOptionsMenu.
	/// </summary>
	public static int fullscreen = 0;
	public static int resolutionX;
	public static int resolutionY;
	private Resolution[] resolutions;
	/// <summary>
	/// Starts at 0 rather than at the index of the loaded resolution, so the first left or right
	/// press jumps relative to the list start.
	/// </summary>
	private int curResolution;
	private AudioSource[] allAudioSources;
	private Coroutine resumeCoroutine;

	//On launch only
	void Awake () {

		//If resolution has never been initialized
		if(PlayerPrefs.GetInt("resolutionX") == 0){

			//Get resolution
			Resolution r = Screen.currentResolution;
			resolutionX = r.width;
			resolutionY = r.height;

			//Save resolution
			PlayerPrefs.SetInt("resolutionX", resolutionX);
			PlayerPrefs.SetInt("resolutionY", resolutionY);

			//Music
			PlayerPrefs.SetFloat("musicVolume", 1);
            PlayerPrefs.SetFloat("soundEffectsVolume", 1);

            //Volumes
            musicVolume = 1;
            soundEffectsVolume = 1;

			//Fullscreen
			PlayerPrefs.SetInt("fullscreen", 0);

			//Set resolution
			Screen.SetResolution(resolutionX, resolutionY, true);
		}
		else{ //Otherwise load what's inside PlayerPrefs

			//Resolution
			resolutionX = PlayerPrefs.GetInt("resolutionX");
			resolutionY = PlayerPrefs.GetInt("resolutionY");

            //Music
            musicVolume = PlayerPrefs.GetFloat("musicVolume");
            soundEffectsVolume = PlayerPrefs.GetFloat("soundEffectsVolume");

			//Default to fullscreen
			bool isFullscreen = true;

			//Check whether to change to windowed
			fullscreen = PlayerPrefs.GetInt("fullscreen");
			// Any stored value other than 1 gives fullscreen, so an unexpected value falls back to
			// the default.
			if(fullscreen == 1){ isFullscreen = false; }

			//Set resolution
			Screen.SetResolution(resolutionX, resolutionY, isFullscreen);
		}

        //Music and sound effects
        musicVolume = PlayerPrefs.GetFloat("musicVolume");
        // Reread from PlayerPrefs after both branches so both paths end with the same saved
        // values.
        soundEffectsVolume = PlayerPrefs.GetFloat("soundEffectsVolume");
        musicBox.SendMessage("SetVolume", musicVolume);
        // Needs a main camera with an AudioSource in this scene, otherwise GetComponent returns
        // null and this throws.
        Camera.main.GetComponent<AudioSource>().SendMessage("SetVolume", musicVolume); 
    }

	//Only once
	private void Start () {

		//Get resolutions available
		resolutions = Screen.resolutions;

		//Find all objects that are audio sources in scene
		allAudioSources = FindObjectsOfType<AudioSource>();

		//Disable the options menu
		menuOptions.SetActive(false);

		//Disable the achievements menu
		menuAchievements.SetActive(false);

		//Initialize To True
		allAchievementsUnlocked = true;

		//Close pause menu
		paused = false;

		//Load active achievements from playerprefs
		for(int a = 0; a < 24; ++a){

			// Only slots 0 to 23 are read from storage; any locked one clears
			// allAchievementsUnlocked.
			if (PlayerPrefs.GetInt ("Achievement " + a) == 1) {
				achievement [a] = 1;
			} else {
				achievement [a] = 0;
				allAchievementsUnlocked = false;
			}
		}

		//Show bonus achievement if earned
		if (allAchievementsUnlocked) {
			// The bonus slot is never stored, only recomputed here, so it follows the other 24 on
			// every load.
			achievement [24] = 1;
		} else {
			achievement [24] = 0;
		}
	}

	//Once per frame
	private void Update () {

		//Only allow pausing if game is started
		if (gameFlow.gameStarted || Tutorial.tutorial) {

			//Check if controllers enabled
			if (Game.ps4ConnectedGame && !paused) {
				if (Input.GetButtonDown ("PS4Pause")) {
					Pause ();
				}
			} else {
				// Xbox pause is checked whenever the PS4 flag is off, and also while paused,
				// though the !paused test then blocks it.
				if(!paused && Input.GetButtonDown ("XboxPause")){
					Pause ();
				}
			}

			//Check keyboard input
			if (!paused && Input.GetButtonDown ("Pause")) {
				Pause ();
			}
		}
	}

	//Resume the game from the pause menu
	public void Resume(){

		//Play audio sources again
		foreach(AudioSource a in allAudioSources){
			// The music box is skipped so music keeps playing through pause; it must match the
			// name skipped in Pause.
			if(!a.gameObject.name.Equals("Music_Box")){ a.UnPause(); }
		}

		//Close the pause menu
		menuPaused.SetActive(false);

		//Reset everything to normal
		Time.timeScale = 1;

		//Halt player input for awhile so you don't instantly diss yourself
		resumeCoroutine = StartCoroutine(Unpause());
	}
	/// <summary>
	/// Application.Quit has no effect in the editor.
	/// </summary>
	public void Quit(){
		Application.Quit();
	}

	public void Fullscreen(){
        // Shows the notice that the change applies on next launch; nothing here calls
        // Screen.SetResolution.
        txtReset.SetActive(true);

        //From fullscreen to windowed
        if (fullscreen == 0){
			fullscreen = 1;
            txtFullscreen.text = "Fullscreen: Off";
        }
        else{ //From windowed to fullscreen
            fullscreen = 0;
            txtFullscreen.text = "Fullscreen: On";
        }

        //Save fullscreen
        PlayerPrefs.SetInt ("fullscreen", fullscreen);
    }

    public void Controls(){

		//Disable main menu buttons
		menuMain.SetActive(false);

		//Enable controls menu
		menuControls.SetActive(true);

		//Remember last button selected
		lastButtonSelected = bControls;

		//Highlight the back button of the controls menu
		eventSystem.SetSelectedGameObject(bControlsBack);
	}

	//Load options menu
	public void Options(){

		//Disable achievements menu
		menuAchievements.SetActive(false);

		//Disable main menu buttons
		menuMain.SetActive(false);

		//Enable options menu
		menuOptions.SetActive(true);

		//Remember last button selected
		lastButtonSelected = bOptions;

		//Highlight the first button of the options menu
		eventSystem.SetSelectedGameObject(bLowerMusic);

		//Refresh options menu
		RefreshOptionsMenu();
	}

	private void Pause(){

		//Pause game time
		Time.timeScale = 0f;

		//Pause all audio sources
		foreach(AudioSource a in allAudioSources){
			if(!a.gameObject.name.Equals("Music_Box")){ a.Pause(); }
		}
		//Open pause menu
		pauseMenu.SetActive(true);

		//Consider it paused
		paused = true;

		//Highlight resume button
		eventSystem.SetSelectedGameObject(null); 
		// Clearing the selection first makes the event system register a fresh selection even if
		// resume was already selected.
		eventSystem.SetSelectedGameObject(resume);
	} 

	//Load achievements menu
	public void Achievements(){

		//Refresh achievements menu
		RefreshAchievementsMenu();

		//Reset text display on achievements menu
		HoverAchievement(0);

		//Show amount of achievements gotten vs how many are left
		txtAchievements.text = "Achievements: " + GetTotalAchievementsUnlocked() + "/25";

		//Enable achievements
		menuAchievements.SetActive(true);

		//Reset highlighted button to null (otherwise random buttons appear highlighted)
		eventSystem.SetSelectedGameObject(null);

		//Highlight first achievement item
		eventSystem.SetSelectedGameObject(bFirstAchievement);

		//Disable main menu buttons
		menuMain.SetActive(false);

		//Disable options menu
		menuOptions.SetActive(false);

		//Remember last button selected
		lastButtonSelected = bAchievements;
	}

	/// <summary>
	/// Counts every slot equal to 1 out of 25, including the derived bonus slot.
	/// </summary>
	private int GetTotalAchievementsUnlocked(){

		int total = 0;
		for(int a = 0; a < 25; ++a){
			if (achievement[a] == 1){ ++total; }
		}
		return total;
	}

	//Update achievements on their images
	private void RefreshAchievementsMenu(){
        for (int a = 0; a < 25; ++a){
            if (UI_Manager.achievement[a] == 0){
                achievementImage[a].sprite = achievementLockedSprite;
            }
            else{
                achievementImage[a].sprite = achievementUnlockedSprite;
            }
        }
    }

	//From index of achievement, return string of unlock description
	private string GetAchievementUnlock(int a){

		string unlock = string.Empty;
		switch (a) {
		case 0:
			unlock = "Defeat Phase 1.";
			break;
		case 1:
			unlock = "Defeat Phase 2.";
			break;
		case 2:
			unlock = "Beat Wraithslayer.";
			break;
		case 3:
			unlock = "Defeat Phase 1 in True Wraith Mode.";
			break;
		case 4:
			unlock = "Defeat Phase 2 in True Wraith Mode.";
			break;
		case 5:
			unlock = "Beat True Wraith Mode.";
			break;
		case 6:
			unlock = "Damage the Wraith 10 times in Normal Mode.";
			break;
		case 7:
			unlock = "Collect 25 Orbs.";
			break;
		case 8:
			unlock = "Get a score of 3 in Endless Mode.";
			break;
		case 9:
			unlock = "Die 10 Times.";
			break;
		case 10:
			unlock = "Survive 15 Attacks.";
			break;
		case 11:
			unlock = "Damage the Wraith 10 times in True Wraith Mode.";
			break;
		case 12:
			unlock = "Damage the Wraith 50 times in Normal Mode.";
			break;
		case 13:
			unlock = "Collect 100 Orbs.";
			break;
		case 14:
			unlock = "Get a score of 6 in Endless Mode.";
			break;
		case 15:
			unlock = "Die 25 Times.";
			break;
		case 16:
			unlock = "Survive 100 Attacks.";
			break;
		case 17:
			unlock = "Damage the Wraith 25 times in True Wraith Mode.";
			break;
		case 18:
			unlock = "Damage the Wraith 100 times in Normal Mode.";
			break;
		case 19:
			unlock = "Collect 250 Orbs.";
			break;
		case 20:
			unlock = "Get a score of 10 in Endless Mode.";
			break;
		case 21:
			unlock = "Die 50 Times.";
			break;
		case 22:
			unlock = "Survive 200 Attacks.";
			break;
		case 23:
			unlock = "Damage the Wraith 50 times in True Wraith Mode.";
			break;
		case 24:
			unlock = "Unlock All Achievements.";
			break;
		}
		return unlock;
	}

	//From index of achievement, return string of achievement description
	private string GetAchievementDesc(int a){

		// Locked entries show "???" so story text stays hidden until unlocked; the unlock
		// condition is still shown.
		string desc = "???";
		if (achievement [a] == 0) {
			return desc;
		}

		switch (a) {
		case 0:
			desc = "Earth News Network Broadcast - Day 1\n\n" +
			"There are reports of a large meteor landing in the southern district of Newlight City. Government officials have called " +
			"for a region-wide evacuation. Casualties unknown at this time.";
			break;
		case 1:
			desc = "Funpat77's Bleep - Day 28\n\n" +
			"Wreckage is everywhere still. Government evacuated the whole city. Waiting in line for food rn. So hungry. Anna hasn’t " +
			"responded to my calls for 4 days.";
			break;
		case 2:
			desc = "Soldier's Journal Entry - Day 42\n\n" +
			"Not sure what's going on anymore. I think everyone has lost their mind. Bill told me he was ordered to shoot 15 civilians " +
			"yesterday. My squadron is set to go into the city. Our superiors are keeping us in the dark. Very frustrated.";
			break;
		case 3:
			desc = "Witness Report - Day 44\n\n" +
			" It moved really fast. it was like a blur of darkness. Last night I had 4 cows in the pastures and now look at this bloody mess. " +
			"And what is all this black goo? Ouch! Hey, it burns! Don’t touch it!";
			break;
		case 4:
			desc = "Admiral Smith's Call Recording - Day 50\n\n" +
			"Our men are still in the city, goddammit! We are not nuking the damn place until we pull out as many of them as possible. Sir... " +
			"Sir please... Alright. Roger that.";
			break;
		case 5:
			desc = "Earth News Network Broadcast - Day 54\n\n" +
			"The entire east coast has gone silent. The government won't reveal to us what is going on. Conspiracy theorists are saying " +
			"we've been visited by an alien life form. What a load of crap! This has to be some sort of terrorist attack, and we need to hear the truth!";
			break;
		case 6:
			desc = "Earth News Network Broadcast - Day 55\n\n" +
			"We've received urgent information straight from the president. Please stay indoors. Be wary of looters and rioters. Do not look up" +
			" at the sky after sundown.";
			break;
		case 7:
			desc = "Lily’s Diary - Day 84\n\n" +
			"Mommy says when people die they go to heaven, even if they get eaten by them. I don’t want to get eaten. Daddy hasn’t come home " +
			"yet. Sparky is really hungry but we won’t have any food until daddy gets home.";
			break;
		case 8:
			desc = "Dr. Fisk’s Log - Day 103\n\n" +
			"See that? See it moving? We've removed various body parts, but they all act as if they are fully functioning organisms. Look, it’s " +
			"growing at a tremendous rate! How intriguing. We have something very special here.";
			break;
		case 9:
			desc = "Captain Atlas - Day 166\n\n" +
			"Listen up, men. Our orders are to protect these civilians as we head further west. We must cross the border. Keep your eyes out for those damn fanatics, they're armed and want " + 
			"to sacrifice us to those creatures. Fight your country! Fight for the world!  Fight for humanity!";
			break;
		case 10:
			desc = "Lily’s Diary - Day 203\n\n" +
			"Mommy got sick today. The men from the army rescued us and said that I am a very strong girl. I asked if we could bring Sparky, " +
			"but the man said they don’t have enough food for him. They said mommy is being seen by a doctor so I can’t be with her for awhile.";
			break;
		case 11:
			desc = "Dr. Fisk’s Log - Day 208\n\n" +
			"The black matter can self perpetuate at an astounding rate. But look under the microscrope! Let's call this blob \"The Mother\". " +
			"Each time she gives birth to more matter, she tries to kill it! But if the newborn matter survives, it becomes " +
			"infinitely stronger than before.";
			break;
		case 12:
			desc = "Dr. Fisk's Log Day 216\n\n" +
			"I must say the fanatics who believe that this being is a god, well, I can see where they are coming from. It truly is an amazing " +
			"lifeform. It's as if this being is constantly trying to wipe itself out. But it fails to, and ends up making itself stronger.";
			break;
		case 13:
			desc = "Soldier's Radio Log - Day 225\n\n" +
			"Things have been rough the past few months. We stop by towns and find more death than life. This thing... It spreads so fast. There's " +
			"talk of a ship. Like, a space ship, that important people get to go on to be safe. Must be nice.";
			break;
		case 14:
			desc = "Dave, Head of Launch Operations - Day 302\n\n" +
			"Thrusters have been engaged. Look out for each other up there and stick to the plan, you hear me? The moon base is the only place " +
			"that's safe. We'll continue the fight down here. God speed.";
			break;
		case 15:
			desc = "Flynn's Journal aboard the WSS Ark - Day 325\n\n" +
			"There's nearly 200 uselesss fools aboard this ship. They don't even know what's coming. I brought the sample. We won't be making " +
			"it to the moon. We were born to be sustenance for the perfect lifeform. Praise the Wraith.";
			break;
		case 16:
			desc = "Kane aboard the WSS Ark - Day 443\n\n" +
			"It's dark down there... The whole planet. I can't believe my eyes.";
			break;
		case 17:
			desc = "Atlas's Journal aboard the WSS Ark - Day 450\n\n" +
			"Morale is not so good. We're having a hard time keeping it together. Seeing our planet like that... How could we " +
			"have any hope left? I'm still hoping that we'll find some supplies on the moon base. We just have to hold out for 10 more days.";
			break;
		case 18:
			desc = "Atlas's Journal aboard WSS Ark - Day 451\n\n" +
			"Amy and I found some of that black matter on the hull of our ship. Even out in space this damn monster can survive. We will " +
			"notify the others tonight over dinner. We're going to need a plan.";
			break;
		case 19:
			desc = "Lara’s Journal aboard WSS Ark - Day 452\n\n" +
			"We found Kane and his two kids dead this morning. He... He smothered them to death then hung himself in their room. Joshua says " +
			"there's a traitor among us. Is there even a point anymore?";
			break;
		case 20:
			desc = "Lara’s Journal aboard WSS Ark - Day 453\n\n" +
			"Atlas shot himself. He nearly blew a hole in the side of the Ark. We don't know what to do. Amy was crying and said they should have " +
			"told us about the black matter on the ship's hull. It's spreading.";
			break;
		case 21:
			desc = "Lara’s Journal aboard WSS Ark - Day 453\n\n" +
			"I hear gunshots. Half of the ship is locked down. I don't know what's going on! Oh my god. Someone has lost it. There are so many gun shots!";
			break;
		case 22:
			desc = "Lara’s Journal aboard WSS Ark - Day 453\n\n" +
			"We found more of that black matter inside the ship. Joshua and the others say they are going to make it quick and painless tomorrow. Together. " +
			"I don't know what went wrong. How did we let this happen?";
			break;
		case 23:
			desc = "Lara’s Journal aboard WSS Ark - Day 460\n\n" +
			"It's quiet now. I'm staring at the black sphere that was once our home. All of our history, our knowledge, our culture and religions... Wiped away. I don't " +
			"know why I'm writing this. I'm the last one alive.";
			break;
		case 24:
			desc = "Flynn, to Lara, after shooting her - Day 461\n\n" +
			"Do not weep. Our purpose has been fulfilled. The entire human race was born for this moment - to be the catalyst for the " +
			"perfect lifeform. Even though the universe will never know us, it will know them. It will know the Wraith.";
			break;
		}
		return desc;
	}

	//On mouse hover or joystick scroll switch
	public void HoverAchievement(int a){
		txtAchievementUnlock.text = GetAchievementUnlock (a);
		txtAchievementDesc.text = GetAchievementDesc (a);
	}

	//Return to main menu
	public void Back(){
		//Disable sub menus
		menuAchievements.SetActive(false);
		menuOptions.SetActive(false);
		menuControls.SetActive(false);

		//Enable main menu buttons
		menuMain.SetActive(true);

		//Highlight main menu button object as selected again
		eventSystem.SetSelectedGameObject(lastButtonSelected);
	}
		
	private void RefreshOptionsMenu(){

		//Update graphics menu
        txtMusicVolume.text = "Music: " + Mathf.Round(musicVolume * 100) + "%";
		txtSoundEffectsVolume.text = "Effects: " + Mathf.Round(soundEffectsVolume * 100) + "%";
		txtResolution.text = resolutionX + "x" + resolutionY;

		//Update display if toggled
		if (fullscreen == 0) {
			txtFullscreen.text = "Fullscreen: " + "On";
		} else {
			txtFullscreen.text = "Fullscreen: " + "Off"; 
		}

	}

    //Change music volume
	public void ChangeMusicVolume(int a){

		//Lower volume
		if (a == 0) {
            // Steps of 0.1 are clamped to 0..1; repeated float adds can land just off a tenth,
            // which the clamp and rounding absorb.
            musicVolume -= .1f;
			if (musicVolume < 0) {
                musicVolume = 0;
			}
		}
		else{
            musicVolume += .1f;
			if (musicVolume > 1) {
                musicVolume = 1;
			}
		}

		//Update text
        txtMusicVolume.text = "Music: " + (int)Mathf.Round(musicVolume * 100) + "%";

		//Save the player prefs
        PlayerPrefs.SetFloat("musicVolume", musicVolume);

		//Update the music
        musicBox.SendMessage("SetVolume", musicVolume);
        // Sent to both the music box and the camera source so both stay at the same volume.
        Camera.main.GetComponent<AudioSource>().SendMessage("SetVolume", musicVolume);
    }

	//Change screen resolution
	public void ChangeResolution(int a){

		//Reset warning for when you log back in
        txtReset.SetActive(true);

		//D pad press left
		if (a == 0) {

			//Decrement counter
			curResolution--;

			//Loop back
			if (curResolution < 0) {
				// Wraps to the last entry, so 0 minus one with 10 resolutions gives index 9.
				curResolution = resolutions.Length - 1;
			}
		}
		else{
			//Increment counter
			curResolution++;

			//Loop back
			if (curResolution == resolutions.Length) {
				// Wraps past the end back to 0; an empty resolutions list would fail on the
				// indexing below.
				curResolution = 0;
			}
		}

		//Set resolution width and height
		resolutionX = resolutions[curResolution].width;
		resolutionY = resolutions[curResolution].height;

		//Apply change to PlayerPrefs
		PlayerPrefs.SetInt("resolutionX", resolutionX);
		PlayerPrefs.SetInt("resolutionY", resolutionY);

		//Update output
		txtResolution.text = resolutionX + "x" + resolutionY;
	}

    //Change sound effects volume
	public void ChangeSoundEffectsVolume(int a){

		//Lower volume
		if (a == 0) {
			soundEffectsVolume -= .1f;
			if (soundEffectsVolume < 0) {
				soundEffectsVolume = 0;
			}
		}
		else{
			soundEffectsVolume += .1f;
			if (soundEffectsVolume > 1) {
				soundEffectsVolume = 1;
			}
		}

		//Update text
		txtSoundEffectsVolume.text = "Effects: " + (int)Mathf.Round(soundEffectsVolume * 100) + "%";

		//Save the player prefs
		PlayerPrefs.SetFloat("soundEffectsVolume", soundEffectsVolume);
	}

	//Allow short ability to switch menu options so you don't instantly dash just from clicking unpause
	IEnumerator Unpause(){

		//Wait a moment
		yield return new WaitForSeconds(0.00001f);

		//Start game
		ResumeGame();

		//Stop coroutine
		StopCoroutine (resumeCoroutine);
	}

	//Unpause the game
	private void ResumeGame(){
		paused = false;
	}
}
