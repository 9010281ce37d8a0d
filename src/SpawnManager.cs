/*
 * Runs the stage's enemy waves from one coroutine started in Start, and shows its countdown on
 * screen. Each wave counts countDown down with on-screen warnings, then spawns rounds of enemies,
 * one per spawn point per round, at spawnRate intervals. It then polls until no object tagged
 * _Minion is left, pays the wave bonus and grows the next wave; after totalWaves it sets
 * PlayerStatue.stageCondition. NextMinionToSpawn rotates soldier, fighter and air force groups by
 * writing the chosen prefab and offset into EnemyManager, and the spawn loop reads them back. The
 * coroutine, Update and the setters all share countDown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpawnManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first SpawnManager to wake; a duplicate still runs its own Awake lookups and, in
    /// Start, its own wave coroutine.
    /// </summary>
    [HideInInspector] public static SpawnManager instance;

    // Media Setting
    private SoundManager soundManager;

    // Tutorial Setting
    private Tutorial tutorial;

    // Notification
    private Notification notification;
    /// <summary>
    /// A separate notification, used only for the gold bonus paid at the end of a wave.
    /// </summary>
    private Notification currency_notification;

    // List For Enemies Spawn Point
    private List<Transform> spawnPoint;
    /// <summary>
    /// Rounds spawned in the current enemy group; NextMinionToSpawn compares it with the group
    /// sizes and resets it on each switch.
    /// </summary>
    private int currSpawnNumber;

    // For Modifying Which Enemies Can Be Spawn After A Level Reach    
    public enum Level {
        None,
        One,
        Two,
        Three,
        Four,
        Five
    }

    // Which Enemies Will Be Spawn On That Level
    [Header("Enemies Spawn Detail")]
    public Level levelToSpawnNewEnemies;
    /// <summary>
    /// At most one of the first three flags is true; DefaultSetting resets them at each wave start,
    /// while isSpawningMegaMinion stays true once it is set.
    /// </summary>
    private bool isSpawningSoldier = false;
    private bool isSpawningFighter = false;
    private bool isSpawningAirForce = false;
    private bool isSpawningMegaMinion = false;

    // Text For Wave Display
    public Text waveNumber;

    // Count Down Between Waves
    public RawImage countDownTimerImg;
    public Text countDownTimer;

    // Sound
    [Header("Sound Setting")]
    public AudioClip waveStartSound;

    private AudioSource audioSource;

    // Manager
    private EnemyManager enemyManager;

    // Prefab To Spawn
    private GameObject enemy;

    // Default Level
    private float countDown;
    /// <summary>
    /// Zero-based index of the wave in progress; the wave text and the level tests use currWave +
    /// 1.
    /// </summary>
    private int currWave;
    /// <summary>
    /// Counts spawn rounds in the current wave, not enemies: one round spawns an enemy at every
    /// spawn point.
    /// </summary>
    private int currNumber;

    // Public Member
    [Header("Spawner Attributes")]
    public float countDownStartWave = 20;
    /// <summary>
    /// Rounds per wave; it grows by spawnNumberIncreaseEveryWave after each wave, so with the
    /// defaults it runs 10, 15, 20, 25, 30.
    /// </summary>
    public int spawnWaveNumber = 10;
    public float spawnRate = 1;
    public int totalWaves = 5;
    public int spawnNumberIncreaseEveryWave = 5;

    // How Long Between Each Wave
    public float timesBetweenWaves = 10;

    // How Many Enemies Will Be Spawn Simultaneously
    public int soldierSpawnNumber = 12;
    /// <summary>
    /// Group sizes are counted in rounds too, so with two spawn points a soldier group of 12 rounds
    /// yields 24 soldiers.
    /// </summary>
    public int fighterSpawnNumber = 8;
    public int airForceMinionSpawnNumber = 5;
    public int megaMinionNumber = 1;
    [Range(0, 1)]
    public float chanceToSpawnMegaMinion = 0.01f;
    /// <summary>
    /// chanceToSpawnMegaMinion and megaMinionNumber are changed at runtime, so their inspector
    /// values are only starting points.
    /// </summary>
    public int waveToSpawnMegaMinion = 5;

    // Delay Before Count Down Hide
    [Header("UI Setting")]
    [Range(0, 1)]
    public float timeDelay = 0.8f;
    private bool isCountDown = true;

    // Mono Start Here

    void Awake()
    {
        spawnPoint = new List<Transform>();

        // Find Notificatin On Pop Out UI
        notification = GameObject.FindGameObjectWithTag("Action_Complete_Notification").GetComponent<Notification>();
        // Both lookups run before the singleton check and expect objects with these tags to exist
        // in the scene.
        currency_notification = GameObject.FindGameObjectWithTag("Currency_Notification").GetComponent<Notification>();

        // Sound
        audioSource = GetComponent<AudioSource>();

        // Instance
        if (instance != null)
        {
            Debug.Log("More than 1 Build Manager.cs appear on this Scene");

            return;
        }
        else
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        soundManager = SoundManager.instance;
        tutorial = Tutorial.instance;
        enemyManager = EnemyManager.instance;

        // Sound
        audioSource.clip = waveStartSound;
        
        // Replaces the empty list made in Awake with a reference to WayPoint's list, so later
        // changes to that list are seen here.
        spawnPoint = WayPoint.spawnPoints;

        countDown = countDownStartWave;
        // All wave flow lives in this coroutine, starting from countDownStartWave.
        StartCoroutine(SpawnObject());
    }

    // Update is called once per frame
    void Update()
    {
        // While the game is paused, the timer UI is left as it was.
        if (!PlayerStatue.isPausing)
        {
            // Count Down
            if (countDown <= timeDelay)
            {
                // The timer hides once countDown drops to timeDelay, near the threshold that ends
                // the coroutine's countdown loop.
                countDownTimerImg.enabled = false;
                countDownTimer.enabled = false;

                isCountDown = false;
            }
            else
            {
                countDownTimerImg.enabled = true;
                countDownTimer.enabled = true;

                isCountDown = true;
            }

            // Floor The Value To Be Integer
            if (isCountDown)
            {
                // Floor turns 7.6 into 7, so the shown digit changes only when a whole second has
                // passed.
                countDownTimer.text = Mathf.Floor(countDown).ToString();
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 11) 
        {
            Debug.Log("Collide With Tower");
        }
    }

    // Mono Finish Here

    IEnumerator SpawnObject()
    {
        // While Current Wave Lower Than Total Wave
        while (currWave < totalWaves)
        {
            // Count Down While Countdown More Than Delay Time
            while (countDown >= timeDelay)
            {
                // While Is Not Pausing
                if (!PlayerStatue.isPausing)
                {
                    // Set Countdown Down With Lapse Time
                    countDown -= Time.deltaTime;

                    // Notification Of Next Wave
                    if (countDown < 1)
                    {
                        // Messages step by whole seconds: countDown 3.4 shows the 3 message, 1.5
                        // shows the 1 message, and below 1 the wave is announced until the loop
                        // ends at timeDelay.
                        notification.SetText("Wave Incoming!");
                        notification.SetColor(1, 1, 1);
                        notification.SetSpeed(2f);
                    }
                    else if (countDown < 2) 
                    {
                        // Play Sound once, not again on each frame of this second
                        if (!audioSource.isPlaying)
                        {
                            audioSource.clip = waveStartSound;
                            audioSource.volume = soundManager.GetSoundVolume();
                            audioSource.Play();
                        }

                        // Notification
                        notification.SetText("Wave Coming in 1!");
                        notification.SetColor(1, 1, 1);
                        notification.SetSpeed(2f);
                    }
                    else if (countDown < 3)
                    {
                        notification.SetText("Wave Coming in 2!");
                        notification.SetColor(1, 1, 1);
                        notification.SetSpeed(2f);
                    }
                    else if (countDown < 4) 
                    {
                        notification.SetText("Wave Coming in 3!");
                        notification.SetColor(1, 1, 1);
                        notification.SetSpeed(2f);
                    }
                }

                // Waiting Time.deltaTime seconds resumes about once per frame; during a pause
                // countDown is frozen, but the loop keeps yielding.
                yield return new WaitForSeconds(Time.deltaTime);
            }

            // From wave number waveToSpawnMegaMinion on (the fifth wave with the default of 5),
            // mega rolls are enabled, and nothing turns the flag off afterwards.
            if (currWave + 1 >= waveToSpawnMegaMinion) 
            {
                isSpawningMegaMinion = true;
            }

            // Every wave starts with a soldier group and both counters at zero.
            DefaultSetting();

            waveNumber.text = "Wave  " + (currWave + 1).ToString() + " / " + totalWaves.ToString();

            // While Current Number Of Spawn Lower Than Max Spawn Number
            while (currNumber < spawnWaveNumber)
            {
                // While Is Not Pausing
                if (!PlayerStatue.isPausing)
                {
                    // NextMinionToSpawn runs for each spawn point, but currSpawnNumber only
                    // advances after this loop, so a switch normally happens at a round's first
                    // point and the other points spawn the same new type.
                    for (int i = 0; i < spawnPoint.Count; i++) { 

                        // Spawn Enemies
                        NextMinionToSpawn();

                        // Get Position Offset
                        GameObject enemyToSpawn = enemyManager.GetEnemyToSpawn();
                        Vector3 positionOffset = enemyManager.GetEnemySpawnPosition();

                        // Spawn The Object
                        enemy = Instantiate(enemyToSpawn, spawnPoint[i].position + positionOffset, spawnPoint[i].rotation);
                        enemy.GetComponent<Enemy>().SetOffset(positionOffset);

                        // CalculatePath leaves its result in the static WayPoint.path, so it is
                        // read right away, before the next spawn point's path replaces it.
                        WayPoint.CalculatePath(spawnPoint[i]);

                        // Determine The Next Path
                        enemy.GetComponent<Enemy>().SetPath(WayPoint.path);

                        // No mega rolls happen while an air force group is spawning.
                        if (isSpawningMegaMinion && megaMinionNumber > 0 && !isSpawningAirForce)
                        {
                            // Each miss raises the chance by 1 / spawnWaveNumber: with 10 rounds,
                            // 0.01 becomes 0.11, then 0.21, and so on. A hit drops the chance to 0
                            // and uses up one of megaMinionNumber.
                            if (chanceToSpawnMegaMinion >= UnityEngine.Random.Range(0.0f, 1.0f))
                            {
                                enemy.GetComponent<Enemy>().SetMega();
                                megaMinionNumber--;
                                chanceToSpawnMegaMinion = 0.0f;
                            }
                            else 
                            {
                                chanceToSpawnMegaMinion += 1.0f / spawnWaveNumber;
                            }
                        }
                    }

                    // Increment
                    currNumber++;
                    currSpawnNumber++;
                }

                // Wait For Seconds
                yield return new WaitForSeconds(spawnRate);
            }

            // A wave ends only when no object tagged _Minion remains; the search is repeated about
            // once per frame until then.
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("_Minion");

            while (enemies.Length > 0)
            {
                enemies = GameObject.FindGameObjectsWithTag("_Minion");

                yield return new WaitForSeconds(Time.deltaTime);
            }

            // Notificatin Of End Wave
            notification.SetText("This Wave is End");
            notification.SetColor(1, 1, 1);
            notification.SetSpeed(1.5f);

            // Give Bonus Gold To Player After Complete Wave
            PlayerStatue.currency += PlayerStatue.waveBonusCurrency;

            currency_notification.SetText("+ " + PlayerStatue.waveBonusCurrency);
            currency_notification.SetColor(1, 1, 0);

            // Increment  And Exception
            currWave++;
            spawnWaveNumber += spawnNumberIncreaseEveryWave;

            // Timer
            isCountDown = true;
            // Later waves count down from timesBetweenWaves instead of countDownStartWave.
            countDown = timesBetweenWaves;

            if (tutorial != null) 
            {
                tutorial.SetWaveEnd(true);
            }
        }

        // Reached only after all of the final wave's enemies are gone.
        PlayerStatue.stageCondition = true;
    }

    // Determine What Will Be Spawned
    private void NextMinionToSpawn()
    {
        // Soldiers hand over only once currWave + 1 exceeds the Level value. With level One, wave
        // 1 is soldiers throughout, wave 2 alternates soldiers and fighters, and from wave 3 on,
        // fighters lead to air force. Until the level is reached, currSpawnNumber keeps climbing
        // without a reset.
        if (isSpawningSoldier && currSpawnNumber >= soldierSpawnNumber)
        {
            if (currWave + 1 > (int)levelToSpawnNewEnemies)
            {
                isSpawningSoldier = false;
                currSpawnNumber = 0;

                if (fighterSpawnNumber > 0)
                {
                    // If both the fighter and air force sizes are 0, no flag is raised and no
                    // later branch matches, so EnemyManager keeps the soldier selected for the
                    // rest of the wave.
                    isSpawningFighter = true;
                    ChooseFighterToSpawn();
                }
                else if (airForceMinionSpawnNumber > 0)
                {
                    isSpawningAirForce = true;
                    ChooseAirForceToSpawn();
                }
            }
        }
        else if (currSpawnNumber >= fighterSpawnNumber && isSpawningFighter)
        {
            // In the first wave, a fighter group always goes on to air force.
            if (currWave + 1 > (int)levelToSpawnNewEnemies + 1 || currWave == 0)
            {
                isSpawningFighter = false;
                currSpawnNumber = 0;
                isSpawningAirForce = true;
                ChooseAirForceToSpawn();
            }
            else
            {
                isSpawningFighter = false;
                currSpawnNumber = 0;
                isSpawningSoldier = true;
                ChooseSoldierToSpawn();
            }
        }
        else if (currSpawnNumber >= airForceMinionSpawnNumber && isSpawningAirForce)
        {
            isSpawningAirForce = false;
            isSpawningSoldier = true;
            currSpawnNumber = 0;
            ChooseSoldierToSpawn();
        }
    }

    private void ChooseSoldierToSpawn() 
    {
        enemyManager.SetEnemyToSpawn(enemyManager.soldier);
        enemyManager.SetEnemySpawnPosition(enemyManager.soldierPositionOffset);
    }

    private void ChooseFighterToSpawn()
    {
        enemyManager.SetEnemyToSpawn(enemyManager.fighter);
        enemyManager.SetEnemySpawnPosition(enemyManager.fighterPositionOffset);
    }

    private void ChooseAirForceToSpawn()
    {
        enemyManager.SetEnemyToSpawn(enemyManager.airForce);
        enemyManager.SetEnemySpawnPosition(enemyManager.airForcePositionOffset);
    }

    private void DefaultSetting() 
    {
        ChooseSoldierToSpawn();

        isSpawningSoldier = true;
        isSpawningFighter = false;
        isSpawningAirForce = false;

        currSpawnNumber = 0;
        currNumber = 0;
    }

    /// <summary>
    /// Spawns a test soldier at the first spawn point to ask whether an enemy can find a path, then
    /// discards it; with no spawn points it returns false.
    /// </summary>
    public bool DeterminePath()
    {
        if (spawnPoint.Count > 0)
        {
            // The soldier is read directly, so the group that a wave is spawning keeps its type.
            GameObject enemyToSpawn = enemyManager.soldier;
            Vector3 positionOffset = enemyManager.soldierPositionOffset;

            enemy = Instantiate(enemyToSpawn, spawnPoint[0].position + positionOffset, Quaternion.identity);
            enemy.GetComponent<Enemy>().SetOffset(positionOffset);

            enemy.GetComponent<Enemy>().SetUseForTest(true);

            bool pathFound = enemy.GetComponent<Enemy>().DetermineNewPath();

            // Unity destroys the object at the end of the frame, after DetermineNewPath has
            // already given its answer.
            Destroy(enemy);

            return pathFound;
        }

        return false;
    }

    public void SetStartWaveInstant() 
    {
        // With 2, the sound and the 1-second message fire on the next tick, and spawning begins
        // about 1.2 seconds later with the default timeDelay of 0.8. It only matters during a
        // countdown, because countDown is overwritten at the end of each wave.
        countDown = 2;
    }

    // Setter And Getter

    public void SetCountDown(float countDown) { this.countDown = countDown; }

    public float GetCountDown() {  return countDown; }

    /// <summary>
    /// Lets other code test countDown against the same threshold that hides the timer.
    /// </summary>
    public float GetTimeDelay() {  return timeDelay; }
}
