/*
 * Runs a boss fight as a per-frame state machine in Update: normal mode plays three forms in
 * order, and endless mode skips straight to the third form and draws from every attack. Update
 * counts down attackTime, picks an attack index that differs from the last one, and passes the id
 * to a selector. The selector either spawns prefabs at once or starts an InvokeRepeating loop or
 * coroutine that counts down a shared holder field. Health only drops through takeDamage, and
 * Update compares its ratio to thresholds to start scripted transitions driven by countdowns and
 * MoveTowards arrivals. On defeat it stores clear and best times in PlayerPrefs, unlocks endless
 * mode and waits for a restart press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Moves its own transform as the boss body, while the wraith, slug and queen GameObjects are
/// switched on and off to show each form as the fight moves on.
/// </summary>
public class Boss : MonoBehaviour
{
    public GameObject deathParticle;
    /// <summary>
    /// Starting health, and the base of the phase thresholds: with 30, the slug form begins at 20
    /// remaining (20/30 ≈ 0.667 ≤ 0.67) and the queen at 10 (10/30 ≈ 0.333 ≤ 0.34).
    /// </summary>
    [SerializeField]
    private int maxHealth;

    [SerializeField]
    private float bossWidth;

    /// <summary>
    /// Size of the index range for phase 1 and 3 picks; phase 2 uses one fewer. Keep it between 3
    /// and 6, so each reroll loop can find a different index and every index stays inside
    /// possibleAttacks and possibleAttacksP2.
    /// </summary>
    [SerializeField]
    private int attacksPerPhase;

    /// <summary>
    /// Seconds between attack picks once a phase is running; the first attack of each phase waits
    /// 1.5 s instead.
    /// </summary>
    [SerializeField]
    private float timeUntilNextAttack;

    /// <summary>
    /// Pause used in endless mode after every fifth attack, in place of timeUntilNextAttack.
    /// </summary>
    [SerializeField]
    private float endlessBreakAttackTime;

    [SerializeField]
    private float timeUntilVictoryFade;

    [SerializeField]
    private float timeUntilAbleToRestart;

    [SerializeField]
    private float musicVolumeDecreaseRate;

    [SerializeField]
    private float musicFadeOutTime;

    /// <summary>
    /// This countdown and the other transition timers below are decremented in place, so the first
    /// pass through a transition uses up their serialized values.
    /// </summary>
    [SerializeField]
    private float phase2ShrinkTime;

    [SerializeField]
    private float phase2BurstTime;

    [SerializeField]
    private float phase2BeginTime;

    [SerializeField]
    private float phase2MoveToCenterSpeed;

    [SerializeField]
    private float phase2BurstSpeed;

    [SerializeField]
    private float phase2XScale;

    [SerializeField]
    private float phase2YScale;

    [SerializeField]
    private float phase3DieTime;

    [SerializeField]
    private float phase3StageShakeTime;

    [SerializeField]
    private float phase3ExplodeTime;

    [SerializeField]
    private float phase3BeginTime;

    [SerializeField]
    private float phase3MoveIntoStageSpeed;

    [SerializeField]
    private float phase3XScale;

    [SerializeField]
    private float phase3YScale;

    [SerializeField]
    private float phase3MoveSpeed;

    [SerializeField]
    private float phase1MoveSpeed;

    [SerializeField]
    private float phase1MoveFrequency;

    [SerializeField]
    private float phase1MoveMagnitude;

    /// <summary>
    /// Phase 1 reverses direction once the boss is within 0.5 units of +edgeOfStage or -edgeOfStage
    /// on x.
    /// </summary>
    [SerializeField]
    private float edgeOfStage;

    /// <summary>
    /// Radius range around the boss at which SpikeballAttack places its ring of four spikeballs.
    /// </summary>
    [SerializeField]
    private float minSpikeballDistance;

    [SerializeField]
    private float maxSpikeballDistance;

    [SerializeField]
    private int swordsToSpawn;

    [SerializeField]
    private float swordSpawnYPos;

    [SerializeField]
    private int meteorsToSpawn;

    [SerializeField]
    private float timeBetweenMeteors;

    [SerializeField]
    private float meteorSpawnYPos;

    /// <summary>
    /// Horizontal spawn range shared by both meteor attacks and by the swords.
    /// </summary>
    [SerializeField]
    private float minMeteorSpawnXPos;

    [SerializeField]
    private float maxMeteorSpawnXPos;

    [SerializeField]
    private int meteorsV2ToSpawn;

    [SerializeField]
    private float timeBetweenMeteorsV2;

    [SerializeField]
    private float meteorV2SpawnYPos;

    [SerializeField]
    private float largeMeteorSpawnYPos;

    [SerializeField]
    private float minLargeMeteorSpawnXPos;

    [SerializeField]
    private float maxLargeMeteorSpawnXPos;

    [SerializeField]
    private int wallBeamsToSpawn;

    [SerializeField]
    private float timeBetweenWallBeams;

    [SerializeField]
    private int smallSpikeballsToSpawn;

    [SerializeField]
    private float timeBetweenSmallSpikeballs;

    [SerializeField]
    private int numRadialExplosives;

    /// <summary>
    /// Needs at least two points, because every laser placement must differ from the previous one.
    /// </summary>
    [SerializeField]
    private Vector3[] laserBeamUnitSpawnPoints;

    [SerializeField]
    private int numSineWavesX;

    [SerializeField]
    private int numSineWavesY;

    /// <summary>
    /// Picks 0 and 2 spread waves along x and other picks spread them along y. At least four
    /// entries are needed, because the first draw is taken from 0 to 3.
    /// </summary>
    [SerializeField]
    private Vector3[] sineWaveSpawnPoints;

    [SerializeField]
    private float xSineWaveStep;

    [SerializeField]
    private float ySineWaveStep;

    [SerializeField]
    private Vector3[] largeLaserSpawnPoints;


    /// <summary>
    /// Bombs wanted per BombAttack; fewer can appear if bombLoopBreak attempts run out first.
    /// </summary>
    [SerializeField]
    private int numBombs;

    [SerializeField]
    private float bombRadius;

    /// <summary>
    /// Cap on placement attempts in one BombAttack; it counts successful tries as well as rejected
    /// ones.
    /// </summary>
    [SerializeField]
    private int bombLoopBreak;

    /// <summary>
    /// Half-extents of the play area around the origin. Bomb, black hole and grid laser spawns are
    /// pulled in from each edge by their own radius or distance.
    /// </summary>
    [SerializeField]
    private float stageMaxX;

    [SerializeField]
    private float stageMaxY;

    [SerializeField]
    private float blackHoleRadius;

    [SerializeField]
    private int numGridLasers;

    [SerializeField]
    private float gridLaserDistance;

    [SerializeField]
    private int numBoomerangs;

    [SerializeField]
    private int numCrushers;

    /// <summary>
    /// X positions that crushers step through one neighbour at a time, wrapping at both ends.
    /// </summary>
    [SerializeField]
    private float[] crusherXSpawns;

    [SerializeField]
    private float crusherWaitTime;

    /// <summary>
    /// Each TW-suffixed value replaces its plain counterpart while Game_Flow.trueWraithMode is set.
    /// </summary>
    [SerializeField]
    private int wallBeamsToSpawnTW;

    [SerializeField]
    private float timeBetweenWallBeamsTW;

    [SerializeField]
    private int smallSpikeballsToSpawnTW;

    [SerializeField]
    private float timeBetweenSmallSpikeballsTW;

    [SerializeField]
    private int meteorsToSpawnTW;

    [SerializeField]
    private float timeBetweenMeteorsTW;

    [SerializeField]
    private int numSineWavesXTW;

    [SerializeField]
    private int numSineWavesYTW;

    [SerializeField]
    private float xSineWaveStepTW;

    [SerializeField]
    private float ySineWaveStepTW;

    [SerializeField]
    private int meteorsV2ToSpawnTW;

    [SerializeField]
    private float timeBetweenMeteorsV2TW;

    [SerializeField]
    private int numBoomerangsTW;

    [SerializeField]
    private int numRadialExplosivesTW;

    /// <summary>
    /// Attack ids for phases 1 and 3. Update indexes this list with a number below attacksPerPhase,
    /// so only its first attacksPerPhase ids can be chosen.
    /// </summary>
    private List<int> possibleAttacks = new List<int>() { 1, 2, 3, 4, 5, 6};
    /// <summary>
    /// Attack ids for phase 2, indexed with a number below attacksPerPhase - 1.
    /// </summary>
    private List<int> possibleAttacksP2 = new List<int>() { 1, 2, 3, 4, 5};
    /// <summary>
    /// Attack ids for endless mode, indexed across the whole list.
    /// </summary>
    private List<int> allAttacks = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17};
    private List<int> attacksHolder;
    /// <summary>
    /// Filled in Start with distinct random ids for each phase.
    /// </summary>
    private List<int> phase1Attacks = new List<int>();
    private List<int> phase2Attacks = new List<int>();
    private List<int> phase3Attacks = new List<int>();

    private GameObject sineObj;
    public GameObject victoryScreen;

    public AudioSource music;
    public AudioClip slugSpawnSound;
    public AudioClip slugDeathSound;
    public AudioClip queenSpawnSound;
    public AudioClip vomitSound;
    public AudioClip meteorSound;
    public AudioClip eyeballSound;
    public AudioClip deathSound;
    public AudioClip wallSound;
    public AudioClip swordSound;
    public AudioClip slashSound;
    private AudioSource audioSource;

    public Dynamic_Background dbg;
    
    public TextMeshProUGUI victoryTimerText;

    public Game gameScript;
    private BoxCollider2D[] wraithColliders;
    private BoxCollider2D[] slugColliders;
    private BoxCollider2D[] queenColliders;
    public Game_Flow gameFlow;
    public Orb_Spawner orbSpawner;
    public Bomb_Behavior bombScript;

    public Animator wraithAnimator;
    public Animator slugAnimator;
    public Animator queenAnimator;
    public Animator stageAnimator;

    public Transform playerPosition;

    public GameObject noteUnlockedPanel; 
    public GameObject wraith;
    public GameObject slug;
    public GameObject queen;
    public GameObject stage;
    public BoxCollider2D tendrilsCol;

    public GameObject deathParticles;
    public GameObject spikeball;
    public GameObject smallSpikeball;
    public GameObject sword;
    public GameObject meteor;
    public GameObject largeMeteor;
    public GameObject wallBeamShort;
    public GameObject wallBeamLong;
    public GameObject radialExplosive;
    public GameObject eyeball;
    public GameObject laserBeamUnit;
    public GameObject sineWaveProjectile;
    public GameObject largeLaser;
    public GameObject bomb;
    public GameObject blackHole;
    public GameObject bouncyBall;
    public GameObject crossGridLaser;
    public GameObject boomerang;
    public GameObject crusher;

    public Transform [] swordSpawnNodes;
    public Transform [] wallBeamSpawnNodes;
    public Transform eyeballSpawnNode; 
    public Transform vomitSpawnNode;

    /// <summary>
    /// Lowered only by takeDamage; Update reads it to change phase.
    /// </summary>
    private int health;
    private int attackNumber;
    /// <summary>
    /// Index of the last attack chosen. Each pick loop rerolls until it gets a different value, so
    /// no index is used twice in a row.
    /// </summary>
    private int previousAttack;
    /// <summary>
    /// Spawns still owed by a running InvokeRepeating loop. Each Call method sets the count, and
    /// the repeated method lowers it and cancels itself when it drops below 1.
    /// </summary>
    private int wallBeamHolder;
    private int smallSpikeballHolder;
    private int meteorHolder;
    private int meteorV2Holder;
    private int swordNodeIndex;
    private int wallBeamNodeIndex;
    /// <summary>
    /// Starts at -1 so the first node pick can land on any index.
    /// </summary>
    private int previousWallBeamNodeIndex;
    private float attackTime;
    private float spikeballSpawnDistance;
    private float spikeballXPosition;
    private float spikeballYPosition;
    private int laserBeamNodeIndex;
    private int previousLaserBeamNodeIndex;
    private int sineWaveIndex;
    private int previousSineWaveIndex;
    /// <summary>
    /// Running offset between waves within one SineWaveAttack; it is reset to 0 at the end so the
    /// next attack starts from the spawn point.
    /// </summary>
    private float sineWaveStep;
    private int previousLargeLaserIndex;
    private int largeLaserIndex;
    private float bombXSpawn;
    private float bombYSpawn;
    /// <summary>
    /// Attempt count for the current BombAttack, compared to bombLoopBreak.
    /// </summary>
    private int bombBreakLoopCounter;
    /// <summary>
    /// Centres placed during the current BombAttack, used to keep new bombs from overlapping them;
    /// cleared at the end of each call.
    /// </summary>
    private List<Vector2> bombSpawn = new List<Vector2>();
    /// <summary>
    /// True while the CrusherAttack coroutine runs, so another crusher pick does not start a second
    /// one.
    /// </summary>
    private bool crushersActive;
    /// <summary>
    /// Counts every selector call; endless mode inserts its longer pause whenever this reaches a
    /// multiple of five.
    /// </summary>
    public int attackCounter;
    private Coroutine crusherAttackCoroutine;
    
    /// <summary>
    /// The phase 1 start time is taken on the first started frame; both the phase 1 bob and the
    /// final clear time are measured from it.
    /// </summary>
    private bool phase1Begin;
    private float phase1StartTime;

    private bool phase2Begin;
    private float phase2StartTime;
    /// <summary>
    /// Target of the slug's burst, and afterwards the centre of its figure-eight path.
    /// </summary>
    private Vector3 phase2StartPos;
    private Vector3 phase2Center;

    private bool phase3Begin;
    private float phase3StartTime;
    /// <summary>
    /// Centre of the queen's looping path, captured once the boss has drifted to its final spot.
    /// </summary>
    private Vector3 phase3StartPos;
    private Vector3 phase3Stage;

    /// <summary>
    /// Seconds from the phase 1 start to defeat, shown on the victory text and saved as a best
    /// time.
    /// </summary>
    private float bossDefeatedTime;
    private string minutes;
    private string seconds;
    private string hundredths;

    /// <summary>
    /// Must be true before Submit reloads the scene from the Victory state.
    /// </summary>
    private bool canRestart;
    /// <summary>
    /// Set one hit before a phase threshold and cleared when the next phase starts; while it is
    /// set, takeDamage spawns no orbs.
    /// </summary>
    private bool isTransitioning;
    private IEnumerator coroutine;

    //needed for Phase 1 Movement
    private float xDist;

    /// <summary>
    /// Top-level phase. The other three enums are sub-states read only inside their own phase.
    /// </summary>
    private State state;
    private P2TransitionState p2State;
    private P3TransitionState p3State;
    private Phase1MoveState moveState;

    /// <summary>
    /// Normal mode walks these in order. Endless mode goes Start, Phase3Transition, Phase3 and
    /// stays in Phase3.
    /// </summary>
    enum State
    {
        Start,
        Phase1,
        Phase2Transition,
        Phase2,
        Phase3Transition,
        Phase3,
        Dead,
        Victory
    }

    /// <summary>
    /// Slug entrance steps: hide the wraith, gather at centre, pause, burst upward, then short
    /// wait.
    /// </summary>
    enum P2TransitionState
    {
        Shrink,
        MoveToCenter,
        WaitForBurst,
        Burst,
        StartPhase
    }

    /// <summary>
    /// Queen entrance steps: slug dies, sinks into the stage, stage shakes, queen appears, then
    /// short wait.
    /// </summary>
    enum P3TransitionState
    {
        Die,
        MoveIntoStage,
        StageShake,
        Explode,
        StartPhase
    }

    enum Phase1MoveState
    {
        MoveLeft,
        MoveRight
    }

    /// <summary>
    /// Caches components and colliders, sets health and builds the per-phase attack lists; Unity
    /// runs it before the first Update, which relies on all of these.
    /// </summary>
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        wraithColliders = wraith.GetComponents<BoxCollider2D>();
        slugColliders = slug.GetComponents<BoxCollider2D>();
        queenColliders = queen.GetComponents<BoxCollider2D>();

        health = maxHealth;
        attackTime = timeUntilNextAttack;
        previousAttack = -1;
        attackCounter = 0;

        // Draws attacksPerPhase ids without replacement by removing each pick from a copy. For
        // example, with 3 picks from {1..6}, index 4 gives 5 and leaves {1,2,3,4,6} for the next
        // draw.
        List<int> attacks = new List<int>(possibleAttacks);
        for(int i=0; i<attacksPerPhase; i++)
        {
            attackNumber = Random.Range(0, attacks.Count);
            phase1Attacks.Add(attacks[attackNumber]);
            attacks.RemoveAt(attackNumber);
        }

        // Phase 2 draws one fewer id, from the five-entry phase 2 pool.
        attacks = new List<int>(possibleAttacksP2);
        for (int i = 0; i < (attacksPerPhase - 1); i++)
        {
            attackNumber = Random.Range(0, attacks.Count);
            phase2Attacks.Add(attacks[attackNumber]);
            attacks.RemoveAt(attackNumber);
        }

        attacks = new List<int>(possibleAttacks);
        for (int i = 0; i < attacksPerPhase; i++)
        {
            attackNumber = Random.Range(0, attacks.Count);
            phase3Attacks.Add(attacks[attackNumber]);
            attacks.RemoveAt(attackNumber);
        }

        state = State.Start;
        p2State = P2TransitionState.Shrink;
        p3State = P3TransitionState.Die;
        moveState = Phase1MoveState.MoveLeft;

        canRestart = false;
        phase1Begin = false;
        phase3Begin = false;
        isTransitioning = false;
        crushersActive = false;

        // The slug bursts up to (0,90,0), the wraith gathers at height 2.5, and the boss sinks to
        // y = -17.5 to enter the stage.
        phase2StartPos = new Vector3(0, 90, 0);
        phase2Center = new Vector3(0, 2.5f, 0);
        phase3Stage = new Vector3(0, -17.5f, 0);

        // attackNumber and previousAttack both start at -1, so the first pick loop always runs and
        // draws a fresh index.
        attackNumber = -1;
        previousWallBeamNodeIndex = -1;
        previousLaserBeamNodeIndex = -1;
        previousLargeLaserIndex = -1;
        previousSineWaveIndex = -1;
    }

    /// <summary>
    /// Does nothing until gameFlow.gameStarted. Each branch runs one step of the current state per
    /// frame, so every transition and countdown advances with Time.deltaTime.
    /// </summary>
    void Update()
    {
        if (gameFlow.gameStarted)
        {
            if (!gameFlow.endlessMode)
            {
                #region Normal GameMode
                // Records the start time on the first started frame only.
                if (!phase1Begin)
                {
                    phase1StartTime = Time.time;
                    phase1Begin = true;
                }

                switch (state)
                {
                    // The outer check has already passed, so this case moves to Phase1 on the
                    // first started frame. In true-wraith mode it adds one laser to every grid
                    // laser volley.
                    case State.Start:
                        if (gameFlow.gameStarted)
                        {
                            if(Game_Flow.trueWraithMode)
                            {
                                numGridLasers++;
                            }

                            // Shorter wait before the fight's first attack.
                            attackTime = 1.5f; 
                            state = State.Phase1;
                        }
                        break;
                    case State.Phase1:
                        attackTime -= Time.deltaTime;

                        // Compares health as a float ratio; integer division would give 0 for
                        // every value below maxHealth.
                        if (((float)health / maxHealth) <= 0.67)
                        {
                            if (Game_Flow.trueWraithMode)
                            {
                                // An achievement key is written only while UI_Manager.achievement
                                // marks it unearned, and the shared "Achievement Unlocked" flag is
                                // set with it.
                                if (UI_Manager.achievement[3] == 0)
                                {
                                    PlayerPrefs.SetInt("Achievement 3", 1);
                                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                                }
                            }
                            else 
                            {
                                if (UI_Manager.achievement[0] == 0)
                                {
                                    PlayerPrefs.SetInt("Achievement 0", 1);
                                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                                }
                            }

                            // Stops any wall beam, vomit or meteor loop still repeating, so none
                            // of them keeps spawning during the slug's entrance.
                            CancelInvoke("WallBeamAttack");
                            CancelInvoke("SmallSpikeballAttack");
                            CancelInvoke("MeteorAttack");
                            state = State.Phase2Transition;
                        }

                        // Fires one hit early: with maxHealth 30, health 21 gives 20/30 ≤ 0.67, so
                        // the hit that takes health to 20 spawns no orbs.
                        if ((((float)health - 1) / maxHealth) <= 0.67)
                        {
                            isTransitioning = true;
                        }

                        if (attackTime < 0)
                        {
                            // Rerolls until the index differs from the last one; with a range of
                            // one index this loop could never end.
                            while (previousAttack == attackNumber)
                            {
                                attackNumber = Random.Range(0, attacksPerPhase);
                            }

                            // Keeps the index inside the phase's range before it is used to index
                            // possibleAttacks.
                            if (attackNumber >= attacksPerPhase)
                            {
                                attackNumber = (attacksPerPhase - 1);
                            }

                            Phase1AttackSelector(possibleAttacks[attackNumber]);
                            previousAttack = attackNumber;
                            attackTime = timeUntilNextAttack;
                        }

                        // Boss movement pattern for phase 1
                        switch (moveState)
                        {
                            case Phase1MoveState.MoveLeft:
                                // Distance to the left edge; once it is under 0.5 the state flips,
                                // and this frame's step still moves left.
                                xDist = Mathf.Abs(-1 * edgeOfStage - transform.position.x);

                                if (xDist < 0.5f)
                                {
                                    moveState = Phase1MoveState.MoveRight;   
                                }
                                // The vertical rate is -sin(elapsed × frequency) × magnitude, so
                                // the height bobs smoothly as the boss crosses the stage.
                                transform.Translate(-1 * phase1MoveSpeed * Time.deltaTime, -1 * Mathf.Sin((Time.time - phase1StartTime) * phase1MoveFrequency) * phase1MoveMagnitude * Time.deltaTime, 0);
                                break;
                            case Phase1MoveState.MoveRight:
                                xDist = Mathf.Abs(edgeOfStage - transform.position.x);
                                if (xDist < 0.5f)
                                {
                                    moveState = Phase1MoveState.MoveLeft;
                                }
                                transform.Translate(phase1MoveSpeed * Time.deltaTime, -1 * Mathf.Sin((Time.time - phase1StartTime) * phase1MoveFrequency) * phase1MoveMagnitude * Time.deltaTime, 0);
                                break;
                        }

                        // Called each frame so the sprite keeps facing the player while it moves.
                        CheckToFlipBoss();
                        break;
                    case State.Phase2Transition:
                        switch (p2State)
                        {
                            case P2TransitionState.Shrink:
                                // Colliders go off first so the dying wraith cannot be hit again
                                // during the shrink.
                                foreach (BoxCollider2D collider in wraithColliders)
                                {
                                    collider.enabled = false;
                                }

                                phase2ShrinkTime -= Time.deltaTime;
                                wraithAnimator.Play("Wraith1_Death");

                                // When the countdown ends, the wraith is hidden and the boss is
                                // put at centre height, ready to move to the centre.
                                if (phase2ShrinkTime < 0)
                                {
                                    wraith.SetActive(false);
                                    transform.position = new Vector3(transform.position.x, phase2Center.y, 0); //move boss to center stage (position doesn't change in this viewpoint)
                                    p2State = P2TransitionState.MoveToCenter;
                                }
                                break;
                            case P2TransitionState.MoveToCenter:
                                // MoveTowards returns exactly the target once it is within one
                                // step, so the exact zero-distance test below is reached.
                                transform.position = Vector3.MoveTowards(transform.position, phase2Center, phase2MoveToCenterSpeed * Time.deltaTime);

                                if((transform.position - phase2Center).magnitude == 0)
                                {
                                    p2State = P2TransitionState.WaitForBurst;
                                }
                                break;
                            case P2TransitionState.WaitForBurst:
                                phase2BurstTime -= Time.deltaTime;
                                if(phase2BurstTime < 0)
                                {
                                    p2State = P2TransitionState.Burst;
                                }
                                break;
                            case P2TransitionState.Burst:
                                // Swaps the wraith for the slug and slides up to phase2StartPos;
                                // slug colliders and the spawn sound wait until it arrives.
                                wraith.SetActive(false);
                                slug.SetActive(true);

                                transform.position = Vector3.MoveTowards(transform.position, phase2StartPos, phase2BurstSpeed * Time.deltaTime);

                                if ((transform.position - phase2StartPos).magnitude == 0)
                                {
                                    foreach (BoxCollider2D collider in slugColliders)
                                    {
                                        collider.enabled = true;
                                    }
                                    audioSource.PlayOneShot(slugSpawnSound, UI_Manager.soundEffectsVolume);
                                    p2State = P2TransitionState.StartPhase;
                                }
                                break;
                            case P2TransitionState.StartPhase:
                                // Short pause after the burst; clearing isTransitioning here lets
                                // takeDamage spawn orbs again.
                                phase2BeginTime -= Time.deltaTime;

                                if (phase2BeginTime < 0)
                                {
                                    isTransitioning = false;
                                    state = State.Phase2;
                                }
                                break;
                        }

                        break;
                    case State.Phase2:
                        attackTime -= Time.deltaTime;

                        // Shifting the start time back by 3π/2 makes the first offset cos(3π/2) =
                        // 0 and sin(3π) = 0, so the figure-eight begins exactly where the burst
                        // ended.
                        if (!phase2Begin)
                        {
                            phase2StartTime = Time.time - ((3 * Mathf.PI) / 2);
                            phase2StartPos = transform.position;
                            phase2Begin = true;

                            // Spawns orbs at phase start along with the shorter first-attack
                            // delay.
                            orbSpawner.SpawnOrbs();
                            attackTime = 1.5f;
                        }

                        // With maxHealth 30 this fires at health 10, since 10/30 ≈ 0.333.
                        if (((float)health / maxHealth) <= 0.34)
                        {
                            if (Game_Flow.trueWraithMode)
                            {
                                if (UI_Manager.achievement[4] == 0)
                                {
                                    PlayerPrefs.SetInt("Achievement 4", 1);
                                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                                }
                            }
                            else
                            {
                                if (UI_Manager.achievement[1] == 0)
                                {
                                    PlayerPrefs.SetInt("Achievement 1", 1);
                                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                                }
                            }
                            // Stops a phase 2 meteor loop that may still be repeating before the
                            // queen's entrance begins.
                            CancelInvoke("MeteorV2Attack");
                            audioSource.PlayOneShot(slugDeathSound, UI_Manager.soundEffectsVolume);
                            state = State.Phase3Transition;
                        }

                        if ((((float)health - 1) / maxHealth) <= 0.34)
                        {
                            isTransitioning = true;
                        }

                        if (attackTime < 0)
                        {
                            // The range ends at attacksPerPhase - 1 to match the smaller
                            // possibleAttacksP2 index range.
                            while (previousAttack == attackNumber)
                            {
                                attackNumber = Random.Range(0, attacksPerPhase-1);
                            }

                            if (attackNumber >= (attacksPerPhase-1))
                            {
                                attackNumber = (attacksPerPhase - 2);
                            }

                            Phase2AttackSelector(possibleAttacksP2[attackNumber]);
                            previousAttack = attackNumber;
                            attackTime = timeUntilNextAttack;
                        }

                        // Cosine on x and half-height sine at double rate on y trace a
                        // figure-eight of width 2·phase2XScale around phase2StartPos.
                        transform.position = phase2StartPos + new Vector3(phase2XScale * Mathf.Cos(Time.time - phase2StartTime),
                        phase2YScale * Mathf.Sin(2 * (Time.time - phase2StartTime)) / 2, 0);
                        
                        CheckToFlipBoss();
                        break;
                    case State.Phase3Transition:
                        switch (p3State)
                        {
                            // Slug colliders go off and its death animation plays until
                            // phase3DieTime runs out.
                            case P3TransitionState.Die:
                                foreach (BoxCollider2D collider in slugColliders)
                                {
                                    collider.enabled = false;
                                }
                                phase3DieTime -= Time.deltaTime;
                                slugAnimator.Play("Slug_Die");

                                if (phase3DieTime < 0)
                                {
                                    p3State = P3TransitionState.MoveIntoStage;
                                }
                                break;
                            case P3TransitionState.MoveIntoStage:
                                // Sinks toward phase3Stage; on arrival the slug is hidden and the
                                // stage starts to crumble.
                                transform.position = Vector3.MoveTowards(transform.position, phase3Stage, phase3MoveIntoStageSpeed * Time.deltaTime);

                                if ((transform.position - phase3Stage).magnitude == 0)
                                {
                                    slug.SetActive(false);
                                    stageAnimator.Play("Stage_Crumble");
                                    p3State = P3TransitionState.StageShake;
                                   
                                }
                                break;
                            case P3TransitionState.StageShake:
                                phase3StageShakeTime -= Time.deltaTime;

                                if (phase3StageShakeTime < 0)
                                {
                                    p3State = P3TransitionState.Explode;
                                }
                                break;
                            case P3TransitionState.Explode:
                                // When the explode countdown ends, the queen appears with its
                                // spawn sound.
                                phase3ExplodeTime -= Time.deltaTime;

                                if (phase3ExplodeTime < 0)
                                {
                                    queen.SetActive(true);
                                    audioSource.PlayOneShot(queenSpawnSound, UI_Manager.soundEffectsVolume);
                                    p3State = P3TransitionState.StartPhase;
                                }
                                break;
                            case P3TransitionState.StartPhase:
                                // Drifts toward the origin at 5 units per second until the
                                // countdown ends. Then it enables the queen's colliders, removes
                                // the stage, enlarges the tendril collider and saves the resting
                                // point as the path centre.
                                phase3BeginTime -= Time.deltaTime;
                                transform.position = Vector3.MoveTowards(transform.position, new Vector3(0, 0, 0), 5 * Time.deltaTime);
                                if (phase3BeginTime < 0)
                                {
                                    foreach (BoxCollider2D collider in queenColliders)
                                    {
                                        collider.enabled = true;
                                    }

                                    stage.SetActive(false);

                                    tendrilsCol.size = new Vector2(425, 300);
                                    tendrilsCol.offset = new Vector2(0, -10);

                                    phase3StartPos = transform.position;
                                    isTransitioning = false;
                                    state = State.Phase3;
                                }
                                break;

                        }

                        break;

                    case State.Phase3:
                        attackTime -= Time.deltaTime;

                        // phase3StartPos is already set when the transition ends; here it is set
                        // again, along with the orbs and the 1.5 s first-attack delay.
                        if (!phase3Begin)
                        {
                            phase3StartTime = Time.time;
                            phase3StartPos = transform.position;
                            phase3Begin = true;

                            orbSpawner.SpawnOrbs();
                            attackTime = 1.5f;
                        }

                        // At 1 health the next hit is the last, so that hit spawns no orbs.
                        if ((health-1) == 0)
                        {
                            isTransitioning = true;
                        }

                        // On defeat the queen's colliders go off and its outro plays. The attack
                        // pick below can still fire on this same frame.
                        if (health <= 0)
                        {
                            if (Game_Flow.trueWraithMode)
                            {
                                if (UI_Manager.achievement[5] == 0)
                                {
                                    PlayerPrefs.SetInt("Achievement 5", 1);
                                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                                }
                            }
                            else
                            {
                                if (UI_Manager.achievement[2] == 0)
                                {
                                    PlayerPrefs.SetInt("Achievement 2", 1);
                                    PlayerPrefs.SetInt("Achievement Unlocked", 1);
                                }
                            }

                            foreach (BoxCollider2D collider in queenColliders)
                            {
                                collider.enabled = false;
                            }

                            queenAnimator.Play("Queen_Outro");
                            state = State.Dead;
                        }

                        if (attackTime < 0)
                        {
                            while (previousAttack == attackNumber)
                            {
                                attackNumber = Random.Range(0, attacksPerPhase);
                            }

                            if (attackNumber >= attacksPerPhase)
                            {
                                attackNumber = (attacksPerPhase - 1);
                            }

                            Phase3AttackSelector(possibleAttacks[attackNumber]);
                            previousAttack = attackNumber;
                            attackTime = timeUntilNextAttack;
                        }

                        // Sines at 2× and 3× the speed trace a looping curve around
                        // phase3StartPos; at elapsed 0 both terms are 0, so the path starts with
                        // no jump.
                        transform.position = phase3StartPos + new Vector3(phase3XScale * Mathf.Sin(phase3MoveSpeed * 2 * (Time.time - phase3StartTime)),
                        phase3YScale * Mathf.Sin(phase3MoveSpeed * 3 * (Time.time - phase3StartTime)), 0);
                        
                        CheckToFlipBoss();
                        break;

                    case State.Dead:
                        // Runs for one frame only, since it ends by switching to Victory, so the
                        // text, sound and saves below happen once.
                        dbg.SendMessage("SetColor", 6);
                        deathParticle.SetActive(true);
                        // Measured from the phase 1 start, so the transitions count toward the
                        // clear time.
                        bossDefeatedTime = Time.time - phase1StartTime;

                        minutes = Mathf.Floor(bossDefeatedTime / 60f).ToString("00");
                        seconds = Mathf.Floor(bossDefeatedTime % 60f).ToString("00");
                        // For example, 75.25 s gives minutes "01", seconds "15" and (7525 % 100)
                        // → "25", shown as "01:15:25".
                        hundredths = Mathf.Floor((bossDefeatedTime * 100f) % 100).ToString("00");

                        // Appended to the text already on the victory label.
                        victoryTimerText.text += minutes + ":" + seconds + ":" + hundredths;         
                        audioSource.PlayOneShot(deathSound, UI_Manager.soundEffectsVolume);
                        deathParticles.SetActive(true);
                        gameScript.enabled = false;


                        //Unlock Endless
                        if (PlayerPrefs.GetInt("Endless", 0) == 0)
                        {
                            PlayerPrefs.SetInt("Endless", 1);
                        }

                        if (Game_Flow.trueWraithMode)
                        {
                            // A stored 0 means no record yet, so the first clear always saves;
                            // after that, only a faster time replaces it.
                            if ((PlayerPrefs.GetFloat("FastestTimeTW", 0) == 0) || (bossDefeatedTime < PlayerPrefs.GetFloat("FastestTimeTW", 0)))
                            {
                                PlayerPrefs.SetFloat("FastestTimeTW", bossDefeatedTime);
                                PlayerPrefs.SetString("FastestTimeStringTW", minutes + ":" + seconds + ":" + hundredths);
                            }

                            victoryTimerText.text += ("\nHighScore: " + PlayerPrefs.GetString("FastestTimeStringTW", "00:00:00"));
                        }
                        else
                        {
                            if ((PlayerPrefs.GetFloat("FastestTime", 0) == 0) || (bossDefeatedTime < PlayerPrefs.GetFloat("FastestTime", 0)))
                            {
                                PlayerPrefs.SetFloat("FastestTime", bossDefeatedTime);
                                PlayerPrefs.SetString("FastestTimeString", minutes + ":" + seconds + ":" + hundredths);
                            }

                            victoryTimerText.text += ("\nHighScore: " + PlayerPrefs.GetString("FastestTimeString", "00:00:00"));
                        }

                        state = State.Victory;
                        break;

                    case State.Victory:
                        // Waits for canRestart, then reloads "Scene1" when Submit is pressed.
                        if (canRestart)
                        {
                            if (Input.GetButtonDown("Submit"))
                            {

                                SceneManager.LoadScene("Scene1");
                            }
                        }
                        break;

                }
                #endregion
            }
            else
            {
                #region Endless Mode
                // Endless mode has no health checks or defeat; the queen attacks until the scene
                // ends some other way.
                switch (state)
                {
                    case State.Start:
                        if (gameFlow.gameStarted)
                        {
                            // Skips straight to the queen's entrance and speeds up the wraith,
                            // queen and stage animators to match the faster countdowns below.
                            state = State.Phase3Transition;
                            wraithAnimator.speed = 2.3f;
                            queenAnimator.speed = 1.5f;
                            stageAnimator.speed = 1.75f;
                            wraithAnimator.Play("Wraith1_Death");     
                        }
                        break;

                    case State.Phase3Transition:
                        switch (p3State)
                        {
                            case P3TransitionState.Die:
                                foreach (BoxCollider2D collider in wraithColliders)
                                {
                                    collider.enabled = false;
                                }

                                // Countdowns here drain faster; for example, 2.58× turns a 2.58 s
                                // die time into about 1 s.
                                phase3DieTime -= Time.deltaTime * 2.58f;

                                if (phase3DieTime < 0)
                                {
                                    // The wraith is hidden here, because endless mode never shows
                                    // the slug.
                                    wraith.SetActive(false);
                                    p3State = P3TransitionState.MoveIntoStage;
                                }
                                break;
                            case P3TransitionState.MoveIntoStage:
                                transform.position = Vector3.MoveTowards(transform.position, phase3Stage, phase3MoveIntoStageSpeed * 2.0f * Time.deltaTime);

                                if ((transform.position - phase3Stage).magnitude == 0)
                                {
                                    // The stage crumbles on arrival, with no slug to hide.
                                    stageAnimator.Play("Stage_Crumble");
                                    p3State = P3TransitionState.StageShake;
                                }
                                break;
                            case P3TransitionState.StageShake:
                                phase3StageShakeTime -= Time.deltaTime * 3f;

                                if (phase3StageShakeTime < 0)
                                {
                                    p3State = P3TransitionState.Explode;
                                }
                                break;
                            case P3TransitionState.Explode:
                                phase3ExplodeTime -= Time.deltaTime * 2.5f;

                                if (phase3ExplodeTime < 0)
                                {
                                    queen.SetActive(true);
                                    audioSource.PlayOneShot(queenSpawnSound, UI_Manager.soundEffectsVolume);
                                    p3State = P3TransitionState.StartPhase;
                                }
                                break;
                            case P3TransitionState.StartPhase:
                                phase3BeginTime -= Time.deltaTime * 1.35f;
                                transform.position = Vector3.MoveTowards(transform.position, new Vector3(0, 0, 0), 5 * Time.deltaTime);
                                if (phase3BeginTime < 0)
                                {
                                    foreach (BoxCollider2D collider in queenColliders)
                                    {
                                        collider.enabled = true;
                                    }
                                    // Animator speeds go back to 1 once the queen takes over.
                                    wraithAnimator.speed = 1.0f;
                                    queenAnimator.speed = 1.0f;
                                    stageAnimator.speed = 1.0f;

                                    stage.SetActive(false);

                                    tendrilsCol.size = new Vector2(425, 300);
                                    tendrilsCol.offset = new Vector2(0, -10);

                                    phase3StartPos = transform.position;
                                    isTransitioning = false;
                                    state = State.Phase3;
                                }
                                break;

                        }

                        break;

                    case State.Phase3:
                        attackTime -= Time.deltaTime;

                        if (!phase3Begin)
                        {
                            phase3StartTime = Time.time;
                            phase3StartPos = transform.position;
                            phase3Begin = true;

                            orbSpawner.SpawnOrbs();
                            attackTime = 1.5f;
                        }

                        if (attackTime < 0)
                        {
                            while (previousAttack == attackNumber)
                            {
                                // Draws from the whole endless list, again rerolling until the
                                // index differs from the last one.
                                attackNumber = Random.Range(0, allAttacks.Count);
                            }

                            if (attackNumber >= allAttacks.Count)
                            {
                                attackNumber = (allAttacks.Count - 1);
                            }

                            EndlessAttackSelector(allAttacks[attackNumber]);
                            previousAttack = attackNumber;

                            // The selector has already raised attackCounter, so the long pause
                            // follows the 5th, 10th, 15th and later multiples of five.
                            if(attackCounter % 5 == 0)
                            {
                                attackTime = endlessBreakAttackTime;
                            }
                            else
                            {
                                attackTime = timeUntilNextAttack;
                            }
                        }

                        transform.position = phase3StartPos + new Vector3(phase3XScale * Mathf.Sin(phase3MoveSpeed * 2 * (Time.time - phase3StartTime)),
                        phase3YScale * Mathf.Sin(phase3MoveSpeed * 3 * (Time.time - phase3StartTime)), 0);
                        
                        CheckToFlipBoss();
                        break;
                }

                #endregion
            }
        }
    }

    /// <summary>
    /// Maps a phase 1 id to its attack. attackCounter rises on every call, even for an id with no
    /// case.
    /// </summary>
    private void Phase1AttackSelector(int attackNum)
    {
        attackCounter++;
        switch (attackNum) {
            case 1:
                SmallSpikeballAttackCall();
                break;
            case 2:
                MeteorAttackCall();
                break;
            case 3:
                SwordAttack();
                break;
            case 4:
                WallBeamAttackCall();
                break;
            case 5:
                SineWaveAttack();
                break;
            case 6:
                LaserBeamAttack();
                break;
        }
    }

    /// <summary>
    /// Maps a phase 2 id to its attack; ids come from possibleAttacksP2.
    /// </summary>
    private void Phase2AttackSelector(int attackNum)
    {
        attackCounter++;
        switch (attackNum)
        {
            case 1:
                LargeMeteorAttack();
                break;
            case 2:
                GridLaserAttack();
                break;
            case 3:
                SpikeballAttack();
                break;
            case 4:
                MeteorV2AttackCall();
                break;          
            case 5:
                BoomerangAttack();
                break;
            case 6:
                BombAttack();
                break;
        }
    }

    /// <summary>
    /// Uses the same id pool as phase 1 but maps each id to a queen attack.
    /// </summary>
    private void Phase3AttackSelector(int attackNum)
    {
        attackCounter++;
        switch (attackNum)
        {
            case 1:
                BouncyBallAttack();
                break;
            case 2:
                LargeLaserAttack();
                break;
            case 3:
                BlackHoleAttack();
                break;
            case 4:
                RadialExplosivesAttack();
                break;
            case 5:
                CrusherAttackCall();
                break;
            case 6:
                EyeballAttack();
                break;
        }
    }

    /// <summary>
    /// Maps ids from allAttacks to every attack in the fight.
    /// </summary>
    private void EndlessAttackSelector(int attackNum)
    {
        attackCounter++;
        switch (attackNum)
        {
            case 1:
                SmallSpikeballAttackCall();
                break;
            case 2:
                MeteorAttackCall();
                break;
            case 3:
                SwordAttack();
                break;
            case 4:
                WallBeamAttackCall();
                break;
            case 5:
                SineWaveAttack();
                break;
            case 6:
                LaserBeamAttack();
                break;
            case 7:
                LargeMeteorAttack();
                break;
            case 8:
                GridLaserAttack();
                break;
            case 9:
                EyeballAttack();
                break;
            case 10:
                MeteorV2AttackCall();
                break;
            case 11:
                BoomerangAttack();
                break;
            case 12:
                SpikeballAttack();
                break;
            case 13:
                BouncyBallAttack();
                break;
            case 14:
                LargeLaserAttack();
                break;
            case 15:
                BlackHoleAttack();
                break;
            case 16:
                RadialExplosivesAttack();
                break;
            case 17:
                CrusherAttackCall();
                break;
            case 18:
                BombAttack();
                break;
        }
    }

    /// <summary>
    /// Picks a radius d and a height y in [0, d], then sets x = √(d² − y²), so (x, y) lies on the
    /// circle. For d = 5 and y = 3, x = 4, and the four spawns land at (4,3), (−3,4), (3,−4) and
    /// (−4,−3) around the boss, each a quarter turn from the last.
    /// </summary>
    private void SpikeballAttack()
    {
        spikeballSpawnDistance = Random.Range(minSpikeballDistance, maxSpikeballDistance);
        spikeballYPosition = Random.Range(0, spikeballSpawnDistance);
        spikeballXPosition = Mathf.Sqrt(Mathf.Pow(spikeballSpawnDistance, 2) - Mathf.Pow(spikeballYPosition, 2));

        // Spawned as children of the boss, so they move with it.
        Instantiate(spikeball, new Vector3(spikeballXPosition + transform.position.x, spikeballYPosition + transform.position.y, 0), Quaternion.identity, transform);
        Instantiate(spikeball, new Vector3(-spikeballYPosition + transform.position.x, spikeballXPosition + transform.position.y, 0), Quaternion.identity, transform);
        Instantiate(spikeball, new Vector3(spikeballYPosition + transform.position.x, -spikeballXPosition + transform.position.y, 0), Quaternion.identity, transform);
        Instantiate(spikeball, new Vector3(-spikeballXPosition + transform.position.x, -spikeballYPosition + transform.position.y, 0), Quaternion.identity, transform);
    }

    /// <summary>
    /// Two swords at mirrored heights ±swordSpawnYPos, each at its own random x.
    /// </summary>
    private void SwordAttack()
    {
        audioSource.PlayOneShot(swordSound, UI_Manager.soundEffectsVolume);
        Instantiate(sword, new Vector3(Random.Range(minMeteorSpawnXPos, maxMeteorSpawnXPos), swordSpawnYPos, 0), Quaternion.identity);
        Instantiate(sword, new Vector3(Random.Range(minMeteorSpawnXPos, maxMeteorSpawnXPos), -swordSpawnYPos, 0), Quaternion.identity);
    }

    /// <summary>
    /// Starts the attack animation, sets the beam count and repeats WallBeamAttack. A first delay
    /// of 0 makes the first beam appear at once; a count of 3 gives beams at 0, T and 2T before the
    /// loop cancels.
    /// </summary>
    private void WallBeamAttackCall()
    {
        wraithAnimator.StopPlayback();
        wraithAnimator.Play("Wraith1_Attack1");

        if(Game_Flow.trueWraithMode)
        {
            wallBeamHolder = wallBeamsToSpawnTW;
            InvokeRepeating("WallBeamAttack", 0, timeBetweenWallBeamsTW);
        }
        else
        {
            wallBeamHolder = wallBeamsToSpawn;
            InvokeRepeating("WallBeamAttack", 0, timeBetweenWallBeams);
        }
    }

    private void WallBeamAttack()
    {
        // Rerolls until the node differs from the previous beam's node, so at least two nodes are
        // needed.
        wallBeamNodeIndex = Random.Range(0, wallBeamSpawnNodes.Length);
        while(wallBeamNodeIndex == previousWallBeamNodeIndex)
        {
            wallBeamNodeIndex = Random.Range(0, wallBeamSpawnNodes.Length);
        }

        audioSource.PlayOneShot(wallSound, UI_Manager.soundEffectsVolume);
        // Coin flip between the short and long beam prefab.
        if (Random.value <= 0.5)
        {
            Instantiate(wallBeamShort, wallBeamSpawnNodes[wallBeamNodeIndex].position, Quaternion.identity);

        }
        else
        {
            Instantiate(wallBeamLong, wallBeamSpawnNodes[wallBeamNodeIndex].position, Quaternion.identity);

        }

        previousWallBeamNodeIndex = wallBeamNodeIndex;
        wallBeamHolder--;

        // After the last beam the loop cancels itself and the wraith goes back to idle.
        if (wallBeamHolder < 1)
        {
            CancelInvoke("WallBeamAttack");
            wraithAnimator.Play("Wraith1_Idle");
        }
    }

    /// <summary>
    /// Same counted-repeat pattern as the wall beams: the vomit animation and sound play once, then
    /// one small spikeball spawns per interval from vomitSpawnNode.
    /// </summary>
    private void SmallSpikeballAttackCall()
    {
        wraithAnimator.StopPlayback();
        wraithAnimator.Play("Wraith1_Attack2");
        audioSource.PlayOneShot(vomitSound, UI_Manager.soundEffectsVolume);

        if (Game_Flow.trueWraithMode)
        {
            smallSpikeballHolder = smallSpikeballsToSpawnTW;
            InvokeRepeating("SmallSpikeballAttack", 0, timeBetweenSmallSpikeballsTW);
        }
        else
        {
            smallSpikeballHolder = smallSpikeballsToSpawn;
            InvokeRepeating("SmallSpikeballAttack", 0, timeBetweenSmallSpikeballs);
        }
    }

    private void SmallSpikeballAttack()
    {
        Instantiate(smallSpikeball, vomitSpawnNode.position, Quaternion.identity);
        smallSpikeballHolder--;

        if (smallSpikeballHolder < 1)
        {
            CancelInvoke("SmallSpikeballAttack");
            wraithAnimator.Play("Wraith1_Idle");
        }
    }

    /// <summary>
    /// Sets the meteor count and repeats MeteorAttack, starting at once, with no animation change.
    /// </summary>
    private void MeteorAttackCall()
    {
        if (Game_Flow.trueWraithMode)
        {
            meteorHolder = meteorsToSpawnTW;
            InvokeRepeating("MeteorAttack", 0, timeBetweenMeteorsTW);
        }
        else
        {
            meteorHolder = meteorsToSpawn;
            InvokeRepeating("MeteorAttack", 0, timeBetweenMeteors);
        }
    }

    /// <summary>
    /// Each meteor falls from meteorSpawnYPos at a random x; the loop cancels after the last one.
    /// </summary>
    private void MeteorAttack()
    {
        audioSource.PlayOneShot(meteorSound, UI_Manager.soundEffectsVolume);
        Instantiate(meteor, new Vector3(Random.Range(minMeteorSpawnXPos, maxMeteorSpawnXPos), meteorSpawnYPos, 0), Quaternion.identity);
        meteorHolder--;

        if (meteorHolder < 1)
        {
            CancelInvoke("MeteorAttack");
        }
    }

    /// <summary>
    /// Same counted-repeat pattern for the phase 2 meteor variant.
    /// </summary>
    private void MeteorV2AttackCall()
    {
        if (Game_Flow.trueWraithMode)
        {
            meteorV2Holder = meteorsV2ToSpawnTW;
            InvokeRepeating("MeteorV2Attack", 0, timeBetweenMeteorsV2TW);
        }
        else
        {
            meteorV2Holder = meteorsV2ToSpawn;
            InvokeRepeating("MeteorV2Attack", 0, timeBetweenMeteorsV2);
        }

    }

    private void MeteorV2Attack()
    {
        audioSource.PlayOneShot(meteorSound, UI_Manager.soundEffectsVolume);

        // In true-wraith mode each meteor spawns at either height with equal odds; otherwise it
        // always uses meteorV2SpawnYPos.
        if (Game_Flow.trueWraithMode)
        {
            if(Random.value < 0.5f)
            {
                Instantiate(meteor, new Vector3(Random.Range(minMeteorSpawnXPos, maxMeteorSpawnXPos), meteorSpawnYPos, 0), Quaternion.identity);
            }
            else
            {
                Instantiate(meteor, new Vector3(Random.Range(minMeteorSpawnXPos, maxMeteorSpawnXPos), meteorV2SpawnYPos, 0), Quaternion.identity);
            }
        }
        else
        {
            Instantiate(meteor, new Vector3(Random.Range(minMeteorSpawnXPos, maxMeteorSpawnXPos), meteorV2SpawnYPos, 0), Quaternion.identity);
        }

        meteorV2Holder--;

        if (meteorV2Holder < 1)
        {
            CancelInvoke("MeteorV2Attack");
        }
    }

    /// <summary>
    /// One large meteor at a random x in its own range.
    /// </summary>
    private void LargeMeteorAttack()
    {
        Instantiate(largeMeteor, new Vector3(Random.Range(minLargeMeteorSpawnXPos, maxLargeMeteorSpawnXPos), largeMeteorSpawnYPos, 0), Quaternion.identity);
    }

    /// <summary>
    /// Spawns the whole batch at the boss's position with no rotation.
    /// </summary>
    private void RadialExplosivesAttack()
    {
        if (Game_Flow.trueWraithMode)
        {
            for (int i = 0; i < numRadialExplosivesTW; i++)
            {
                Instantiate(radialExplosive, transform.position, Quaternion.identity);
            }
        }
        else
        {
            for (int i = 0; i < numRadialExplosives; i++)
            {
                Instantiate(radialExplosive, transform.position, Quaternion.identity);
            }
        }
    }

    /// <summary>
    /// One eyeball at its spawn node, with a sound.
    /// </summary>
    private void EyeballAttack()
    {
        audioSource.PlayOneShot(eyeballSound, UI_Manager.soundEffectsVolume);
        Instantiate(eyeball, eyeballSpawnNode.position, Quaternion.identity);
    }

    /// <summary>
    /// The new spawn point must differ from the previous placement.
    /// </summary>
    private void LaserBeamAttack()
    {
        laserBeamNodeIndex = Random.Range(0, laserBeamUnitSpawnPoints.Length);
        if(Game_Flow.trueWraithMode)
        {
            // True-wraith mode places two lasers; the second must differ from the first, because
            // previousLaserBeamNodeIndex is updated between them.
            for (int i = 0; i < 2; i++)
            {
                while (laserBeamNodeIndex == previousLaserBeamNodeIndex)
                {
                    laserBeamNodeIndex = Random.Range(0, laserBeamUnitSpawnPoints.Length);
                }

                previousLaserBeamNodeIndex = laserBeamNodeIndex;
                Instantiate(laserBeamUnit, laserBeamUnitSpawnPoints[laserBeamNodeIndex], Quaternion.identity);

            }
        }
        else
        {
            while (laserBeamNodeIndex == previousLaserBeamNodeIndex)
            {
                laserBeamNodeIndex = Random.Range(0, laserBeamUnitSpawnPoints.Length);
            }

            previousLaserBeamNodeIndex = laserBeamNodeIndex;
            Instantiate(laserBeamUnit, laserBeamUnitSpawnPoints[laserBeamNodeIndex], Quaternion.identity);
        }
    }

    /// <summary>
    /// Picks a side that differs from the last sine wave attack, then lines up several waves from
    /// that spawn point.
    /// </summary>
    private void SineWaveAttack()
    {
        // The first draw is limited to 0–3 and rerolls draw across the whole array; any pick other
        // than 0 or 2 takes the vertical branch.
        sineWaveIndex = Random.Range(0, 4);

        while (sineWaveIndex == previousSineWaveIndex)
        {
            sineWaveIndex = Random.Range(0, sineWaveSpawnPoints.Length);
        }

        previousSineWaveIndex = sineWaveIndex;

        //X direction sine waves
        if (sineWaveIndex == 0 || sineWaveIndex == 2)
        {
            if (Game_Flow.trueWraithMode)
            {
                for (int j = 0; j < numSineWavesXTW; j++)
                {
                    if (sineWaveIndex == 0)
                    {
                        // Each wave is offset along x by the running step. With a step of 2 and 3
                        // waves, the offsets are 0, 2 and 4. Side 0 passes direction code 1, and
                        // side 2 passes code 3.
                        sineObj = Instantiate(sineWaveProjectile, sineWaveSpawnPoints[sineWaveIndex] + new Vector3(sineWaveStep, 0, 0), Quaternion.identity);
                        sineObj.GetComponent<Sine_Wave_Behavior>().ChooseDirection(1);
                        sineWaveStep += xSineWaveStepTW;
                    }
                    else
                    {
                        sineObj = Instantiate(sineWaveProjectile, sineWaveSpawnPoints[sineWaveIndex] + new Vector3(sineWaveStep, 0, 0), Quaternion.identity);
                        sineObj.GetComponent<Sine_Wave_Behavior>().ChooseDirection(3);
                        sineWaveStep += xSineWaveStepTW;
                    }
                }
            }
            else 
            {
                for (int j = 0; j < numSineWavesX; j++)
                {
                    if (sineWaveIndex == 0)
                    {
                        sineObj = Instantiate(sineWaveProjectile, sineWaveSpawnPoints[sineWaveIndex] + new Vector3(sineWaveStep, 0, 0), Quaternion.identity);
                        sineObj.GetComponent<Sine_Wave_Behavior>().ChooseDirection(1);
                        sineWaveStep += xSineWaveStep;
                    }
                    else
                    {
                        sineObj = Instantiate(sineWaveProjectile, sineWaveSpawnPoints[sineWaveIndex] + new Vector3(sineWaveStep, 0, 0), Quaternion.identity);
                        sineObj.GetComponent<Sine_Wave_Behavior>().ChooseDirection(3);
                        sineWaveStep += xSineWaveStep;
                    }
                }
            }
        }

        //Y direction sine waves
        else
        {
            if (Game_Flow.trueWraithMode)
            {
                for (int j = 0; j < numSineWavesYTW; j++)
                {
                    if (sineWaveIndex == 1)
                    {
                        // Vertical waves stack downward by the running step. Side 1 passes
                        // direction code 2, and other sides pass code 4.
                        sineObj = Instantiate(sineWaveProjectile, sineWaveSpawnPoints[sineWaveIndex] + new Vector3(0, -sineWaveStep, 0), Quaternion.identity);
                        sineObj.GetComponent<Sine_Wave_Behavior>().ChooseDirection(2);
                        sineWaveStep += ySineWaveStepTW;
                    }
                    else
                    {
                        sineObj = Instantiate(sineWaveProjectile, sineWaveSpawnPoints[sineWaveIndex] + new Vector3(0, -sineWaveStep, 0), Quaternion.identity);
                        sineObj.GetComponent<Sine_Wave_Behavior>().ChooseDirection(4);
                        sineWaveStep += ySineWaveStepTW;
                    }
                }
            }
            else
            {
                for (int j = 0; j < numSineWavesY; j++)
                {
                    if (sineWaveIndex == 1)
                    {
                        sineObj = Instantiate(sineWaveProjectile, sineWaveSpawnPoints[sineWaveIndex] + new Vector3(0, -sineWaveStep, 0), Quaternion.identity);
                        sineObj.GetComponent<Sine_Wave_Behavior>().ChooseDirection(2);
                        sineWaveStep += ySineWaveStep;
                    }
                    else
                    {
                        sineObj = Instantiate(sineWaveProjectile, sineWaveSpawnPoints[sineWaveIndex] + new Vector3(0, -sineWaveStep, 0), Quaternion.identity);
                        sineObj.GetComponent<Sine_Wave_Behavior>().ChooseDirection(4);
                        sineWaveStep += ySineWaveStep;
                    }
                }
            }
        }


        // Resets the running offset so the next attack starts at its spawn point.
        sineWaveStep = 0;
    }

    /// <summary>
    /// Picks a spawn point different from the last large laser, with the first draw limited to 0–3.
    /// </summary>
    private void LargeLaserAttack()
    {
        largeLaserIndex = Random.Range(0, 4);

        while (largeLaserIndex == previousLargeLaserIndex)
        {
            largeLaserIndex = Random.Range(0, largeLaserSpawnPoints.Length);
        }

        previousLargeLaserIndex = largeLaserIndex;

        // Every branch spawns one large laser at largeLaserSpawnPoints[largeLaserIndex], whatever
        // the last sine wave index was.
        if (sineWaveIndex == 0) //corresponds to sine wave attacks
        {
            Instantiate(largeLaser, largeLaserSpawnPoints[largeLaserIndex], Quaternion.identity);
        }
        else if (sineWaveIndex == 1)
        {
            Instantiate(largeLaser, largeLaserSpawnPoints[largeLaserIndex], Quaternion.identity);
        }
        else if (sineWaveIndex == 2)
        {
            Instantiate(largeLaser, largeLaserSpawnPoints[largeLaserIndex], Quaternion.identity);
        }
        else
        {
            Instantiate(largeLaser, largeLaserSpawnPoints[largeLaserIndex], Quaternion.identity);
        }
    }

    /// <summary>
    /// Places bombs by rejection sampling: random points inside the stage, kept only if they do not
    /// overlap bombs already placed in this call.
    /// </summary>
    private void BombAttack()
    {
        int bombSpawnLength = bombSpawn.Count;
        float lowerXLimit;
        float lowerYLimit;
        float upperXLimit;
        float upperYLimit;
        Vector2 position;
        bool eligible = true;
        float distance;

        // Limits are pulled in by the radius so a whole bomb stays inside the stage. With
        // stageMaxX 10 and bombRadius 1, x ranges over [−9, 9].
        lowerXLimit = bombRadius - stageMaxX;
        lowerYLimit = bombRadius - stageMaxY;
        upperXLimit = stageMaxX - bombRadius;
        upperYLimit = stageMaxY - bombRadius;

        for (int i = 0; i < numBombs; i++)
        {
            bombSpawnLength = bombSpawn.Count;
            bombXSpawn = Random.Range(lowerXLimit, upperXLimit);
            bombYSpawn = Random.Range(lowerYLimit, upperYLimit);
            position = new Vector2(bombXSpawn, bombYSpawn);

            // Two centres closer than 2·bombRadius would overlap, so the point is rejected.
            for (int j = 0; j < bombSpawnLength; j++)
            {
                distance = (position - bombSpawn[j]).magnitude;

                if (distance < 2 * bombRadius)
                {
                    eligible = false;
                    break;
                }
            }

            if (eligible)
            {
                Instantiate(bomb, position, Quaternion.identity);
                bombSpawn.Add(position);
            }
            else
            {
                // A rejected try lowers i, so the same bomb slot is attempted again.
                eligible = true;
                i--;
            }
            // Every try counts. With bombLoopBreak 20 the loop stops after 21 tries, even if fewer
            // than numBombs were placed.
            bombBreakLoopCounter++;
            if(bombBreakLoopCounter > bombLoopBreak)
            {
                break;
            }
        }

        // Reset so the next call starts with no placed centres and a fresh attempt count.
        bombBreakLoopCounter = 0;
        bombSpawn.Clear();
    }

    /// <summary>
    /// One black hole at a random point, kept blackHoleRadius inside every edge of the stage.
    /// </summary>
    private void BlackHoleAttack()
    {
        float lowerXLimit;
        float lowerYLimit;
        float upperXLimit;
        float upperYLimit;

        lowerXLimit = blackHoleRadius - stageMaxX;
        lowerYLimit = blackHoleRadius - stageMaxY;
        upperXLimit = stageMaxX - blackHoleRadius;
        upperYLimit = stageMaxY - blackHoleRadius;

        Instantiate(blackHole, new Vector2(Random.Range(lowerXLimit, upperXLimit), Random.Range(lowerYLimit, upperYLimit)), Quaternion.identity);

    }

    /// <summary>
    /// One bouncy ball at the boss's position.
    /// </summary>
    private void BouncyBallAttack()
    {
        Instantiate(bouncyBall, transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Spawns numGridLasers cross lasers at random points, kept gridLaserDistance inside every edge
    /// of the stage.
    /// </summary>
    private void GridLaserAttack()
    {
        float lowerXLimit;
        float lowerYLimit;
        float upperXLimit;
        float upperYLimit;

        lowerXLimit = gridLaserDistance - stageMaxX;
        lowerYLimit = gridLaserDistance - stageMaxY;
        upperXLimit = stageMaxX - gridLaserDistance;
        upperYLimit = stageMaxY - gridLaserDistance;
        // A single coin flip for the whole volley, so all lasers are either axis-aligned or all
        // rotated 45°.
        float randNum = Random.value;

        for (int i = 0; i < numGridLasers; i++)
        {
            if (randNum < 0.5)
            {
                Instantiate(crossGridLaser, new Vector2(Random.Range(lowerXLimit, upperXLimit), Random.Range(lowerYLimit, upperYLimit)), Quaternion.identity);
            }
            else
            {
                var g = Instantiate(crossGridLaser, new Vector2(Random.Range(lowerXLimit, upperXLimit), Random.Range(lowerYLimit, upperYLimit)), Quaternion.identity);
                g.transform.eulerAngles = new Vector3(0, 0, 45);
            }
        }
    }

    /// <summary>
    /// Spreads boomerangs evenly around a full turn from the boss's position.
    /// </summary>
    private void BoomerangAttack()
    {
        GameObject boomerangObject;
        // Integer division: with 7 boomerangs the step is 51°, giving angles 0 to 306. This line
        // runs before the mode check, so numBoomerangs must be nonzero even in true-wraith mode.
        float angleOffset = (360 / numBoomerangs);
        float currAngle = 0;
        if (Game_Flow.trueWraithMode)
        {
            angleOffset = (360 / numBoomerangsTW);
            for (int i = 0; i < numBoomerangsTW; i++)
            {
                boomerangObject = Instantiate(boomerang, transform.position, Quaternion.identity);
                boomerangObject.transform.eulerAngles = new Vector3(0, 0, currAngle);
                currAngle += angleOffset;
            }
        }
        else
        {

            for (int i = 0; i < numBoomerangs; i++)
            {
                boomerangObject = Instantiate(boomerang, transform.position, Quaternion.identity);
                boomerangObject.transform.eulerAngles = new Vector3(0, 0, currAngle);
                currAngle += angleOffset;
            }
        }
    }

    /// <summary>
    /// If a crusher run is still going, no second coroutine starts and the call only resets the
    /// pick state.
    /// </summary>
    private void CrusherAttackCall()
    {
        if (crushersActive)
        {
            previousAttack = attackNumber;
            attackTime = -1;
        }
        else
        {
            crushersActive = true;
            crusherAttackCoroutine = StartCoroutine(CrusherAttack());
        }
    }

    /// <summary>
    /// Drops numCrushers crushers one at a time, waiting crusherWaitTime between them, and walks
    /// the crusherXSpawns positions in one random direction.
    /// </summary>
    private IEnumerator CrusherAttack()
    {
        int length = crusherXSpawns.Length;
        bool goLeft = false;
        if (Random.value < 0.5)
        {
            goLeft = true;
        }
        else
        {
            goLeft = false;
        }

        // The integer range end is exclusive, so the first index falls in 0 to length − 2.
        int index = Random.Range(0, length - 1);

        for (int i = 0; i < numCrushers; i++)
        {
            // Stops early once the boss has no health left.
            if (health <= 0)
            {
                break;
            }

            if (goLeft)
            {
                // Wraps below 0 to the last entry. With 4 positions going left from 2, the
                // crushers land at 2, 1, 0, 3, 2 and onward.
                if (index < 0)
                {
                    index = length - 1;
                }

                Instantiate(crusher, new Vector3(crusherXSpawns[index], 0, 0), Quaternion.identity);
                index--;
            }
            else
            {
                if (index >= length)
                {
                    index = 0;
                }

                Instantiate(crusher, new Vector3(crusherXSpawns[index], 0, 0), Quaternion.identity);
                index++;
            }

            yield return new WaitForSeconds(crusherWaitTime);
        }

        // Clears the flag so a later crusher pick can start a new run.
        crushersActive = false;
        StopCoroutine(crusherAttackCoroutine);
    }

    /// <summary>
    /// Mirrors child 0 on x to face the player when gameScript.CheckRelativePos returns 1 or −1;
    /// any other result leaves the scale as it is.
    /// </summary>
    private void CheckToFlipBoss()
    {
        if (gameScript.CheckRelativePos(transform, playerPosition, bossWidth) == 1)
        {
            transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
        }
        else if (gameScript.CheckRelativePos(transform, playerPosition, bossWidth) == -1)
        {
            transform.GetChild(0).localScale = new Vector3(-1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Called from outside the boss for each hit. The slash sound always plays, but during the
    /// tutorial health, the background colour and orbs are left alone.
    /// </summary>
    public void takeDamage()
    {
        audioSource.PlayOneShot(slashSound, UI_Manager.soundEffectsVolume);

        if (!Tutorial.tutorial)
        {
            dbg.ChangeColor();

            health--;

            if (!isTransitioning)
            {
                // Orbs spawn after each hit except while isTransitioning is set.
                orbSpawner.SpawnOrbs();
            }
        }
    }

    /// <summary>
    /// Lowers the music volume by musicVolumeDecreaseRate every musicFadeOutTime seconds until it
    /// reaches 0. For example, a rate of 0.1 and 0.2 s steps take about 2 s to fade from full
    /// volume.
    /// </summary>
    IEnumerator FadeMusic()
    {
        while (music.volume > 0)
        {
            music.volume -= musicVolumeDecreaseRate;
            yield return new WaitForSeconds(musicFadeOutTime);
        }
    }
}
