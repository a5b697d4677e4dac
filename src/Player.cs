/*
 * Runs the player's side of a fight: hazards kill it unless it is immune, orbs fill up a charge,
 * and a dash into the boss with a full charge lands a hit. Each hit mirrors the player to the far
 * side of the boss and grants blinking immunity. In normal mode, reaching dmgToKillBoss hits
 * starts a countdown in Update that freezes the body, plays the ascend animation and then starts
 * the victory coroutine. Death and victory each start a coroutine built in Start that fades the
 * music and the screen, then reloads Scene1 or shows the cutscene. The run's counters are added to
 * PlayerPrefs totals through CheckAchievement, which also raises the "Achievement Unlocked" flag
 * that a later panel shows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class Player : MonoBehaviour {
	/// <summary>
	/// Orbs needed before a dash into the boss counts as a hit; orbsCollected goes back to 0 after
	/// every hit.
	/// </summary>
	[SerializeField]	private int orbsToCollect;
	/// <summary>
	/// Compared with == against dmgCounter, which only grows outside endless mode.
	/// </summary>
	[SerializeField]	private int dmgToKillBoss;

	[SerializeField]	private float ascendSpeed;

	/// <summary>
	/// Number of alpha toggles in GiveImmunity, so twice the visible blinks; for example 6 toggles
	/// at a blinkTime of 0.1 give about 0.6 s of immunity.
	/// </summary>
	[SerializeField]	private int immunityBlinksX2;
	[SerializeField]	private float blinkTime;
	[SerializeField]	private float deathTextWaitTime;
	[SerializeField]	private float timeUntilFade;
	[SerializeField]	private float reloadSceneTimeAfterDeath;
	/// <summary>
	/// Volume taken off music and ambience per fade step; it also scales each step's delay.
	/// </summary>
	[SerializeField]	private float musicVolumeDecreaseRate;
	/// <summary>
	/// Lowered at runtime after the final hit, so the inspector value is only its starting point:
	/// below 1.5 the player freezes, below 0 victory starts.
	/// </summary>
	[SerializeField]    private float timeUntilAscend;
    /// <summary>
    /// Delay in WaitForCutscene before the fade, and part of the cutscene music-fade timing.
    /// </summary>
    [SerializeField]    private float timeUntilFadeOutScene;
	private AudioSource audioSource;
	public AudioSource music;
	public AudioSource ambience;
	public AudioClip orbSound;
	public AudioClip deathSound;
	public AudioClip ascensionSound;
	private GameObject boss;
	private GameObject[] projectiles;
	private Rigidbody2D rb;
	private ParticleSystem ps;
	private SpriteRenderer sr;
	public Animation fadeAnim;
	public Animator animator;
	public Game gameScript;
	public Game_Flow gameFlow;
	public Boss bossScript;
	public Orbs_Obtained orbSystem;
	public GameObject shine;
	public GameObject slash;
	public GameObject orbExplosion;
	public GameObject death;
	public GameObject deathText;
	public GameObject noteUnlockedPanel;
	public GameObject tendrils;
    public GameObject spaceCutscene;
	public Transform bossPosition;
	/// <summary>
	/// These iterators are created once in Start and started later; an IEnumerator runs through
	/// only once.
	/// </summary>
	private IEnumerator deathCoroutine;
    private IEnumerator victoryCoroutine;
    private IEnumerator victoryMusicCoroutine;
    private IEnumerator musicCoroutine;
    /// <summary>
    /// Kept so LoseImmunity can stop the running GiveImmunity.
    /// </summary>
    private Coroutine immunityCoroutine;
	/// <summary>
	/// Orbs held toward the next hit; orbCounter below keeps the run total for achievements.
	/// </summary>
	private int orbsCollected;
	private int orbCounter;
	private int dmgCounter;
	/// <summary>
	/// Hits in endless mode, counted instead of dmgCounter.
	/// </summary>
	private int endlessCounter;
	/// <summary>
	/// Next alpha the blink loop applies, toggling between 0 and 1.
	/// </summary>
	private float alpha;
	private float startTime;
	/// <summary>
	/// Seconds from startTime to the latest hit, used as the endless tie-breaker.
	/// </summary>
	private float lastHitTime;
	private float volumeToDecrease;
	private string minutes;
	private string seconds;
	private string milliseconds;
	/// <summary>
	/// Makes sure startTime is taken only on the first frame gameStarted is true.
	/// </summary>
	private bool gameBegin;
	private bool immune;
	private bool dead;
	private bool dealtDmg;
	/// <summary>
	/// Latch so run counters are added to the PlayerPrefs totals at most once per run.
	/// </summary>
	private bool updatingAchievements;
	private bool stoppedMovement;
    /// <summary>
    /// Set when the ascend countdown passes zero; it ends the countdown branch and drives the
    /// upward movement.
    /// </summary>
    private bool bossDying;

	void Start () {
	    audioSource = GetComponent <AudioSource> ();
		boss = GameObject.FindGameObjectWithTag("Boss");
		rb = GetComponent <Rigidbody2D> ();
		sr = GetComponentInChildren<SpriteRenderer>();
		ps = GetComponentInChildren<ParticleSystem>();
		deathCoroutine = WaitForDeathText(deathTextWaitTime);
        musicCoroutine = FadeMusic();
        victoryCoroutine = WaitForCutscene();
        victoryMusicCoroutine = FadeMusicForCutscene();
        dmgCounter = 0;
		endlessCounter = 0;
        orbCounter = 0;
		orbsCollected = 0;
		alpha = 0;
		gameBegin = false;
		immune = false;
		dead = false;
		dealtDmg = false;
		updatingAchievements = false;
        bossDying = false;
		stoppedMovement = false;
	}
	
	void Update () {
		// startTime follows Game_Flow's start flag, not Start, so lastHitTime measures play time
		// only.
		if (gameFlow.gameStarted && !gameBegin)
		{
			startTime = Time.time;
			gameBegin = true;
		}
		// Faces the boss: x scale is -1 when CheckRelativePos returns 1, otherwise 1.
		if (gameScript.CheckRelativePos(transform, bossPosition) == 1)
		{
			transform.localScale = new Vector3(-1,1,1);
		}
		else
		{
			transform.localScale = new Vector3(1,1,1);
		}
		// Runs every frame after the killing hit until bossDying is set.
		if (dmgCounter == dmgToKillBoss && !bossDying)
		{
			timeUntilAscend -= Time.deltaTime;

			if (timeUntilAscend < 1.5f && !stoppedMovement)
			{
				// Shows the notice once for achievements flagged earlier, then clears the flag.
				if (PlayerPrefs.GetInt("Achievement Unlocked", 0) == 1)
				{
					noteUnlockedPanel.SetActive(true);
					PlayerPrefs.SetInt("Achievement Unlocked", 0);
				}
				// Kinematic with zero velocity, so physics no longer moves the player during the
				// ascend animation.
				rb.isKinematic = true;
				rb.velocity = new Vector2(0,0);
				stoppedMovement = true;
				animator.Play("Ascend");
				audioSource.PlayOneShot(ascensionSound, UI_Manager.soundEffectsVolume);
			}
            // bossDying is set in the same frame, so the victory coroutine is started only once.
            if (timeUntilAscend < 0)
            {
                StartCoroutine(victoryCoroutine);
                bossDying = true;
            }
	        // Damps velocity each frame, for example 5 becomes about 4.81, with gravity off so the
	        // body doesn't fall during the countdown.
	        rb.velocity = rb.velocity/1.04f;
	        rb.gravityScale = 0;
		}
        if (bossDying)
        {
            transform.Translate(Vector3.up * ascendSpeed * Time.deltaTime, Space.World);
        }
		// Run totals are committed when the run ends by the final hit or by death; the latch stops
		// them being added again on later frames.
		if (dmgCounter == dmgToKillBoss || dead)
		{
			if (!updatingAchievements)
			{
				updatingAchievements = true;
                CheckAchievement(1); //Damage the Boss
                CheckAchievement(3); //Collect orbs
                CheckAchievement(5); //Survive an attack
			}
		}
	}

	private void OnCollisionEnter2D(Collision2D  col)
	{
		// A solid collision with layer 9 kills; the same layer is used as a trigger in
		// OnTriggerStay2D for hits.
		if (col.gameObject.layer == 9 && !dead && !immune)
			Death();
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		switch (col.gameObject.layer)
		{
			case 10:
				if (!dead && !immune)
					Death();
				break;
			case 11:
				// While the charge is full, orbs are left in place rather than collected.
				if (orbsCollected != orbsToCollect)
				{
					audioSource.PlayOneShot(orbSound, UI_Manager.soundEffectsVolume);
					orbsCollected++;
                    orbCounter++;
					Instantiate(orbExplosion,col.gameObject.transform.position, Quaternion.identity);
					Destroy(col.gameObject);
					orbSystem.ShowOrbs(orbsCollected);
					// shine appears when the charge reaches orbsToCollect, showing that a hit is
					// now possible.
					if (orbsCollected == orbsToCollect)
						shine.SetActive(true);
				}
				break;
			case 13:
				if (!dead && !immune)
					Death();
				break;
		}
	}

	private void OnTriggerStay2D(Collider2D col)
	{
		switch (col.gameObject.layer)
		{
			case 9:
				// A hit needs a full charge and a dash toward the boss: on the side where
				// CheckRelativePos gives 1 dashedLeft must be set, on the side giving -1
				// dashedRight. Stay rather than Enter lets a dash that begins while already
				// overlapping still count.
				if (orbsCollected == orbsToCollect)
				{
					if (gameScript.CheckRelativePos(transform, bossPosition) == 1 && gameScript.dashedLeft)
					{
						// immune is set before the hit so Death is ignored while GiveImmunity
						// runs; the orb reset inside DamageBoss stops the next Stay frame from
						// hitting again.
						immune = true;
						DamageBoss();
					}
					else if (gameScript.CheckRelativePos(transform, bossPosition) == -1 && gameScript.dashedRight)
					{
						immune = true;
						DamageBoss();
					}
				}
				break;
		}
	}

    public void Death()
    {
		// Death is public, so it repeats the immunity check its callers make.
		if (!immune)
		{
			// Outside the tutorial a death ends the run; in the tutorial only the effects play and
			// the player object is deactivated.
			if (!Tutorial.tutorial)
			{
				StartCoroutine(deathCoroutine);
				gameFlow.gameStarted = false;
				dead = true;
				shine.SetActive(false);
				sr.enabled = false;
				rb.isKinematic = true;
			}
			audioSource.PlayOneShot(deathSound, UI_Manager.soundEffectsVolume);
			rb.velocity = new Vector3(0,0,0);
			ps.Stop();
			Instantiate(death, transform.position, Quaternion.identity);
			if (Tutorial.tutorial)
			{
				gameObject.SetActive(false);
			}
			// In endless mode the best score is updated at death.
			if (gameFlow.endlessMode)
			{
				UpdateEndlessScore();
			}
            // Adds one to the stored death total on every death, tutorial included.
            CheckAchievement(4);
		}
    }

    public void DamageBoss()
    {
		// In the tutorial the boss is looked up again by tag before it becomes the slash's parent.
		if (Tutorial.tutorial)
		{
			boss = GameObject.FindGameObjectWithTag("Boss");
		}
		shine.SetActive(false);
		orbsCollected = 0;
		// Mirrors the player across the boss's x: new x = 2·bossX − x, so with the boss at 0 a
		// player at 3 moves to -3; y is kept and z set to 0.
		transform.position = new Vector3(bossPosition.transform.position.x - (transform.position.x - bossPosition.transform.position.x), transform.position.y, 0);
		Instantiate(slash, bossPosition.position, Quaternion.identity, boss.transform);
		Camera.main.GetComponent<Animation>().Play();
		orbSystem.ShowOrbs(orbsCollected);
		bossScript.takeDamage();
		lastHitTime = Time.time - startTime;
		if(!gameFlow.endlessMode)
			dmgCounter++;
		else
		{
			endlessCounter++;
		}
		dealtDmg = true;
		// Immunity follows every hit except the killing hit in normal mode; then LoseImmunity
		// never runs and immune stays true through the ascension.
		if (dmgCounter != dmgToKillBoss || gameFlow.endlessMode || Tutorial.tutorial)
			immunityCoroutine = StartCoroutine(GiveImmunity());

		// The killing hit turns off the tendrils and destroys every object tagged Projectile.
		if (dmgCounter == dmgToKillBoss)
		{
			tendrils.SetActive(false);
			projectiles = GameObject.FindGameObjectsWithTag("Projectile");
			foreach (GameObject projectile in projectiles)
			{
				Destroy(projectile);
			}
		}
    }
	
	IEnumerator GiveImmunity()
	{
		// Each pass applies the current alpha and then toggles it; since alpha starts at 0, the
		// sprite goes invisible first and alternates every blinkTime.
		for (int i = 0; i < immunityBlinksX2; i++)
		{
			sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,alpha);
			if (alpha == 0)
				alpha = 1;
			else
				alpha = 0;
			yield return new WaitForSeconds(blinkTime);
		}
		LoseImmunity();
	}

	private void ShowDeathText()
    {
        deathText.SetActive(true);
		if (PlayerPrefs.GetInt("Achievement Unlocked", 0) == 1)
		{
			noteUnlockedPanel.SetActive(true);
			PlayerPrefs.SetInt("Achievement Unlocked", 0);
		}
    }
	/// <summary>
	/// Restores full opacity and resets alpha to 0 so the next immunity starts with an invisible
	/// blink.
	/// </summary>
	private void LoseImmunity()
	{
		immune = false;
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,1);
		alpha = 0;
		StopCoroutine(immunityCoroutine);
	}

	private void UpdateEndlessScore()
	{
		int storedEndlessScore = PlayerPrefs.GetInt("BestEndlessScore", 0);
        // A new best needs more hits, or the same hits reached sooner than the stored time.
        if (endlessCounter > storedEndlessScore || (endlessCounter == storedEndlessScore && lastHitTime < PlayerPrefs.GetFloat("EndlessTime", 0)))
        {
            PlayerPrefs.SetInt("BestEndlessScore", endlessCounter);
            // For lastHitTime 75.3: minutes "01", seconds "15", and the last field 753 % 100 = 53,
            // giving "01:15:53".
            minutes = Mathf.Floor(lastHitTime / 60f).ToString("00");
            seconds = Mathf.Floor(lastHitTime % 60).ToString("00");
            milliseconds = (lastHitTime * 10 % 100).ToString("00");
            PlayerPrefs.SetFloat("EndlessTime", lastHitTime);
            PlayerPrefs.SetString("EndlessTimeString", minutes + ":" + seconds + ":" + milliseconds);
        }
        // Endless achievements are checked on every endless death.
        CheckAchievement(2);
    }

    /// <summary>
    /// Each case adds the run's value to a stored total, checks three rising thresholds, and for an
    /// entry whose UI_Manager.achievement slot is 0 sets "Achievement N" plus the shared unlock
    /// flag; cases 1, 3, 4 and 5 then save the new total.
    /// </summary>
    private void CheckAchievement(int type)
    {
        switch (type)
        {
            case 1: //1_Damage
                // True Wraith runs keep their own damage total; in endless mode this case adds
                // nothing.
                if (Game_Flow.trueWraithMode)
                {
                    // For example, a stored 8 plus 3 hits this run gives 11, which passes the
                    // first threshold of 10.
                    int twStoredDamage = PlayerPrefs.GetInt("True Wraith Damage", 0) + dmgCounter;
                    if (UI_Manager.achievement[11] == 0 && twStoredDamage >= 10)
                    {
                        PlayerPrefs.SetInt("Achievement 11", 1);
                        PlayerPrefs.SetInt("Achievement Unlocked", 1);
                    }
                    if (UI_Manager.achievement[17] == 0 && twStoredDamage >= 25)
                    {
                        PlayerPrefs.SetInt("Achievement 17", 1);
                        PlayerPrefs.SetInt("Achievement Unlocked", 1);
                    }
                    if (UI_Manager.achievement[23] == 0 && twStoredDamage >= 50)
                    {
                        PlayerPrefs.SetInt("Achievement 23", 1);
                        PlayerPrefs.SetInt("Achievement Unlocked", 1);
                    }
                    PlayerPrefs.SetInt("True Wraith Damage", twStoredDamage);
                }
                else if (!gameFlow.endlessMode)
                {
                    int storedDamage = PlayerPrefs.GetInt("Wraith Damage", 0) + dmgCounter;
                    if (UI_Manager.achievement[6] == 0 && storedDamage >= 10)
                    {
                        PlayerPrefs.SetInt("Achievement 6", 1);
                        PlayerPrefs.SetInt("Achievement Unlocked", 1);
                    }
                    if (UI_Manager.achievement[12] == 0 && storedDamage >= 50)
                    {
                        PlayerPrefs.SetInt("Achievement 12", 1);
                        PlayerPrefs.SetInt("Achievement Unlocked", 1);
                    }
                    if (UI_Manager.achievement[18] == 0 && storedDamage >= 100)
                    {
                        PlayerPrefs.SetInt("Achievement 18", 1);
                        PlayerPrefs.SetInt("Achievement Unlocked", 1);
                    }
                    PlayerPrefs.SetInt("Wraith Damage", storedDamage);
                }
                break;
            case 2: //Endless_Mode
                // Compares only this run's endlessCounter; no endless total is stored.
                if (UI_Manager.achievement[8] == 0 && endlessCounter >= 3)
                {
                    PlayerPrefs.SetInt("Achievement 8", 1);
                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                }
                if (UI_Manager.achievement[14] == 0 && endlessCounter >= 6)
                {
                    PlayerPrefs.SetInt("Achievement 14", 1);
                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                }
                if (UI_Manager.achievement[20] == 0 && endlessCounter >= 10)
                {
                    PlayerPrefs.SetInt("Achievement 20", 1);
                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                }
                break;
            case 3: //Soul_Orbs
                int storedOrbs = PlayerPrefs.GetInt("Orbs Collected", 0) + orbCounter;
                if (UI_Manager.achievement[7] == 0 && storedOrbs >= 25)
                {
                    PlayerPrefs.SetInt("Achievement 7", 1);
                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                }
                if (UI_Manager.achievement[13] == 0 && storedOrbs >= 100)
                {
                    PlayerPrefs.SetInt("Achievement 13", 1);
                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                }
                if (UI_Manager.achievement[19] == 0 && storedOrbs >= 250)
                {
                    PlayerPrefs.SetInt("Achievement 19", 1);
                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                }
                PlayerPrefs.SetInt("Orbs Collected", storedOrbs);
                break;
            case 4: //Deaths
                int storedDeaths = PlayerPrefs.GetInt("Deaths", 0) + 1;
                if (UI_Manager.achievement[9] == 0 && storedDeaths >= 10)
                {
                    PlayerPrefs.SetInt("Achievement 9", 1);
                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                }
                if (UI_Manager.achievement[15] == 0 && storedDeaths >= 25)
                {
                    PlayerPrefs.SetInt("Achievement 15", 1);
                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                }
                if (UI_Manager.achievement[21] == 0 && storedDeaths >= 50)
                {
                    PlayerPrefs.SetInt("Achievement 21", 1);
                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                }
                PlayerPrefs.SetInt("Deaths", storedDeaths);
                break;
            case 5: //Attacks survived
                // Adds the boss's attackCounter; after a death one is taken off unless the total
                // is 0, so 20 stored plus 5 gives 24 and misses the 25 threshold.
                int storedHits = PlayerPrefs.GetInt("Attacks Survived", 0) + bossScript.attackCounter;
			    if (dead && storedHits != 0)
				    storedHits--;
                if (UI_Manager.achievement[10] == 0 && storedHits >= 25)
                {
                    PlayerPrefs.SetInt("Achievement 10", 1);
                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                }
                if (UI_Manager.achievement[16] == 0 && storedHits >= 100)
                {
                    PlayerPrefs.SetInt("Achievement 16", 1);
                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                }
                if (UI_Manager.achievement[22] == 0 && storedHits >= 200)
                {
                    PlayerPrefs.SetInt("Achievement 22", 1);
                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                }
                PlayerPrefs.SetInt("Attacks Survived", storedHits);
                break;
        }
    }
    
    public int GetOrbsCollected()
    {
        return orbsCollected;
    }

    /// <summary>
    /// True once any hit has landed; nothing resets it during the run.
    /// </summary>
    public bool GetDmgDealt()
    {
        return dealtDmg;
    }
    
    IEnumerator WaitForDeathText(float waitTime)
    {
        // The music fade starts alongside the death text timer.
        StartCoroutine(musicCoroutine);
        yield return new WaitForSeconds(waitTime);
        ShowDeathText();
        yield return new WaitForSeconds(timeUntilFade);
        fadeAnim.Play("Fade_Out");
        yield return new WaitForSeconds(reloadSceneTimeAfterDeath);
        // Scene1 loads after deathTextWaitTime + timeUntilFade + reloadSceneTimeAfterDeath seconds
        // in all.
        SceneManager.LoadScene("Scene1");
    }

    IEnumerator WaitForCutscene()
    {
	    StartCoroutine(victoryMusicCoroutine);
        yield return new WaitForSeconds(timeUntilFadeOutScene);
	    // gameStarted is cleared just before the screen fades out.
	    gameFlow.gameStarted = false;
	    fadeAnim.Play("Fade_Out");
	    yield return new WaitForSeconds(2.5f);
	    spaceCutscene.SetActive(true);
    }
    
    IEnumerator FadeMusicForCutscene()
    {
        volumeToDecrease = music.volume;
        float musicFadeOutTime = 0;
        if (volumeToDecrease > 0)
        {
            // The delay spreads the fade over about timeUntilFadeOutScene + 1 seconds: with volume
            // 0.5, rate 0.05 and T = 4, 10 steps of 0.5 s take 5 s.
            musicFadeOutTime = (timeUntilFadeOutScene + 1)/volumeToDecrease * musicVolumeDecreaseRate;
        }
        // Stops once music reaches zero; ambience is lowered by the same step in each pass.
        while (music.volume > 0)
        {
            music.volume -= musicVolumeDecreaseRate;
            ambience.volume -= musicVolumeDecreaseRate;
            yield return new WaitForSeconds(musicFadeOutTime);
        }
    }
    IEnumerator FadeMusic()
    {
        volumeToDecrease = music.volume;
        float musicFadeOutTime = 0;
        if (volumeToDecrease > 0)
        {
            // Same scheme over deathTextWaitTime + timeUntilFade: waits of 2 and 1, volume 0.6 and
            // rate 0.1 give 6 steps of 0.5 s, so the music falls silent around when Fade_Out
            // starts.
            musicFadeOutTime = (deathTextWaitTime + timeUntilFade)/volumeToDecrease * musicVolumeDecreaseRate;
        }
        while (music.volume > 0)
        {
            music.volume -= musicVolumeDecreaseRate;
            ambience.volume -= musicVolumeDecreaseRate;
            yield return new WaitForSeconds(musicFadeOutTime);
        }
    }
}
