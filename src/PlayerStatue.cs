/*
 * Holds the player's lives, currency, wave bonus and pause flag as static fields that other
 * scripts share, and drives the pause, settings and instruction panels. Start resets these values
 * from the inspector defaults and hides the panels it finds by tag. Update copies lives and
 * currency into text each frame, counts unpaused play time, and opens the ScoreBoard as a loss
 * when lives reach zero or as a win while stageCondition is true. The pause and instruction
 * buttons toggle the same isPausing flag, and both are ignored once the scoreboard is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerStatue : MonoBehaviour {

    //Another class variable
    private Tutorial tutorial;
    private ScoreBoard scoreManager;
    private GameObject pauseMenu;
    private GameObject instruction;
    private GameObject towerInstruction;

    //Game Flowing Control
    [Header("Game Flowing Control")] public static bool isPausing = false;
    public static bool stageCondition;

    //Player
    [Header("Player Attributes")] [HideInInspector] public static float lives;
    [HideInInspector] public static float currency;
    [HideInInspector] public static float waveBonusCurrency;
    private float playingTime;

    //UI
    [Header("UI Setting")] 
    public GameObject settingMenu;
    public Text livesText;
    public Text currencyText;
    public float startLives = 20;
    public float startCurrency = 50;
    public float endWaveCurrency = 100;

    // Start is called before the first frame update
    void Start() {
        scoreManager = ScoreBoard.instance;
        tutorial = Tutorial.instance;
        // When a Tutorial instance exists, the flag keeps whatever value it already had.
        if (tutorial == null) {
            isPausing = false;
        }
        
        pauseMenu = GameObject.FindGameObjectWithTag("Pause_Menu");
        if (pauseMenu != null) {
            pauseMenu.SetActive(false);
        }

        instruction = GameObject.FindGameObjectWithTag("Instruction_Menu");
        if (instruction != null) {
            instruction.SetActive(false);
        }
        
        towerInstruction = GameObject.FindGameObjectWithTag("Tower_Instruction");
        if (towerInstruction != null) {
            towerInstruction.SetActive(false);
        }

        // Statics persist across scene loads, so they are reset here; with the default startLives,
        // a reload after a loss at 0 lives restores 20.
        lives = startLives;
        currency = startCurrency;
        waveBonusCurrency = endWaveCurrency;
        playingTime = 0;
        stageCondition = false;
        Debug.Log("Player Setting Done");
    }

    // Update is called once per frame
    void Update() {
        PhoneKeyFunction();
        livesText.text = lives.ToString();
        currencyText.text = currency.ToString();
        if (!isPausing) {
            // Time stops while paused, and ActiveScoreBoard sets the pause flag, so the time
            // reported ends when the board opens.
            playingTime += Time.deltaTime;
        }
        //Prompt Out ScoreBoard when Game End
        if (lives <= 0) {
            PromptOutScoreBoard(false);
        }

        if (stageCondition) {
            PromptOutScoreBoard(true);
        }
    }

    /// <summary>
    /// Only the pause event is handled; the game stays paused after the app resumes until the
    /// player resumes it.
    /// </summary>
    void OnApplicationPause(bool pause) {
        if (pause) {
            isPausing = true;
            if (pauseMenu != null) {
                pauseMenu.SetActive(true);
            }
        }
    }

    private void PhoneKeyFunction() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            PauseResumeScreen();
        }
    }

    public void PauseResumeScreen() {
        // Ignored once the scoreboard is up. If no pause menu was found, the flag still toggles
        // but no panel is touched.
        if (!scoreManager.GetScoreBoardStatue()) {
            isPausing = !isPausing;
            if (pauseMenu != null) {
                // The menu follows the new pause state, and the setting and instruction panels are
                // closed either way.
                switch(isPausing) {
                    case false:
                        pauseMenu.SetActive(false);
                        break;
                    case true:
                        pauseMenu.SetActive(true);
                        break;
                }
                if (settingMenu != null) {
                    settingMenu.SetActive(false);
                }
                if (instruction != null) {
                    instruction.SetActive(false);
                }
                if (towerInstruction != null) {
                    towerInstruction.GetComponent<Instruction>().SetTowerInstruction(false);
                    towerInstruction.GetComponent<Instruction>().SetElementInstruction(false);
                    towerInstruction.SetActive(false);
                }
            }
        }
    }

    //Button Response
    public void ForwardToSettingMenu() {
        // Unlike the toggles, this uses pauseMenu without a null check, so the pause menu must
        // exist in the scene.
        pauseMenu.SetActive(false);
        if (settingMenu != null) {
            settingMenu.SetActive(true);
        }
    }

    public void QuitScene() {
        SceneManager.LoadScene("Level_Selection");
    }

    public void ReturnToPauseMenu() {
        pauseMenu.SetActive(true);
    }

    /// <summary>
    /// This shares isPausing with the pause menu: opening the instructions pauses the game and
    /// closing them resumes it. The pause menu and tower panels are closed either way.
    /// </summary>
    public void PromptOutInstruction() {
        if (!scoreManager.GetScoreBoardStatue()) {
            isPausing = !isPausing;
            if (instruction != null) {
                switch(isPausing) {
                    case false:
                        instruction.SetActive(false);
                        break;
                    case true:
                        instruction.SetActive(true);
                        break;
                }
                if (pauseMenu != null) {
                    pauseMenu.SetActive(false);
                }
                if (towerInstruction != null) {
                    towerInstruction.GetComponent<Instruction>().SetTowerInstruction(false);
                    towerInstruction.GetComponent<Instruction>().SetElementInstruction(false);
                    towerInstruction.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Swaps the general instructions for the tower panel without changing the pause flag; the
    /// element version below works the same way.
    /// </summary>
    public void PromptOutTowerInstruction() {
        if (instruction != null) {
            instruction.SetActive(false);
        }
        if (towerInstruction != null) {
            towerInstruction.GetComponent<Instruction>().SetTowerInstruction(true);
            towerInstruction.SetActive(true);
        }
    }

    public void PromptOutElementInstruction() {
        if (instruction != null) {
            instruction.SetActive(false);
        }
        if (towerInstruction != null) {
            towerInstruction.GetComponent<Instruction>().SetElementInstruction(true);
            towerInstruction.SetActive(true);
        }
    }

    /// <summary>
    /// Passes the current lives, currency and play time in seconds; true marks a win.
    /// </summary>
    private void PromptOutScoreBoard(bool condition) {
        scoreManager.ActiveScoreBoard(lives, currency, playingTime, condition);
    }
}
