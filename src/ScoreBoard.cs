/*
 * Shows the end-of-level result panel, plays a win or lose clip once, awards one star for each
 * goal met, and saves progress through DataManager. ActiveScoreBoard pauses the game, fills in the
 * title and details, calls DataManager.UnlockLevel on a win, and activates the panel. Update then
 * picks the clip and plays it. Other scripts reach this class through the static instance and
 * check GetScoreBoardStatue to block pausing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScoreBoard : MonoBehaviour {

    private DataManager dataManager;
    private SoundManager soundManager;
    public static ScoreBoard instance;

    private int starCount;
    private bool scoreboardStatue;
    private bool condition;
    private bool playSound;
    
    //UI
    [Header("UI Setting")] 
    public Texture star;
    private RawImage[] starGroup;
    private Text resultTitle;
    private Text resultDetails;

    //Sound Setting    
    AudioSource audioSource;
    [Header("Sound Setting")] 
    public AudioClip winSound;
    public AudioClip loseSound;
    
    //Goal Requirement
    [Header("Goal Requirement")] 
    public float remainingHP = 20f;
    public float remainingGold = 200f;
    public float timeSpent = 1000f;

    void Awake() {
        // Only the first instance registers; a later one logs a message and leaves instance
        // unchanged.
        if (instance != null) {
            Debug.Log("More than 1 Build Manager.cs appear on this Scene");
            return;
        }

        instance = this;
    }
    
    void Start() {
        dataManager = DataManager.instance;
        soundManager = SoundManager.instance;
        // Star images are the children of the object tagged Score_Star_Group, in child order. The
        // title and details come from child positions 0 and 2 under this object's first child.
        starGroup = new RawImage[GameObject.FindGameObjectWithTag("Score_Star_Group").transform.childCount];
        for (int i = 0; i < starGroup.Length; i++) {
            starGroup[i] = GameObject.FindGameObjectWithTag("Score_Star_Group").transform.GetChild(i).GetComponent<RawImage>();
        }
        resultTitle = transform.GetChild(0).GetChild(0).GetComponent<Text>();
        resultDetails = transform.GetChild(0).GetChild(2).GetComponent<Text>();
        audioSource = GetComponent<AudioSource>();
        scoreboardStatue = false;
        playSound = true;
        starCount = 0;
        // Hidden until ActiveScoreBoard activates it.
        gameObject.SetActive(false);
    }

    void Update() {
        if (scoreboardStatue) {
            switch (condition) {
                case false:
                    audioSource.clip = loseSound;
                    break;
                case true:
                    audioSource.clip = winSound;
                    break;
            }
            
            // playSound limits the clip to one play per board, and the play waits while another
            // clip is still playing.
            if (playSound && !audioSource.isPlaying) {
                playSound = false;
                audioSource.volume = soundManager.GetSoundVolume();
                audioSource.Play();
            }
        }
    }

    /// <summary>
    /// Progress is also saved when the application quits.
    /// </summary>
    private void OnApplicationQuit() {
        dataManager.SavePlayerProgress();
    }

    public void ActiveScoreBoard(float hp, float gold, float time, bool condition) {
        PlayerStatue.isPausing = true;
        scoreboardStatue = true;
        this.condition = condition;
        switch (condition) {
            case false:
                resultTitle.text = "You Lose!";
                break;
            case true: {
                resultTitle.text = "You Win!";
                dataManager.UnlockLevel();
                break;
            }
        }
        if (condition) {
            CalculateScore(hp, gold, time);
        }
        // Time arrives in seconds and is shown in minutes with two decimals; for example, 750
        // seconds shows as 12.50.
        resultDetails.text = "HP Remaining            : " + hp + "\nGolds Remaining       : " + gold + "\nTime Used (Minutes)  : " + string.Format("{0:0.00}", time/60);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Each goal met adds a star. With the default goals, hp 20, gold 150 and time 800 give 2
    /// stars; the loop lights starGroup[0] and starGroup[1] and stops when the post-decremented
    /// count reaches 0.
    /// </summary>
    private void CalculateScore(float hp, float gold, float time) {
        if (hp >= remainingHP) {
            ++starCount;
        }

        if (gold >= remainingGold) {
            ++starCount;
        }

        if (time <= timeSpent) {
            ++starCount;
        }

        for (int i = 0; i < starGroup.Length; i++) {
            if (starCount-- > 0) {
                starGroup[i].texture = star;
            }
            else {
                break;
            }
        }
    }

    public bool GetScoreBoardStatue() {
        return scoreboardStatue;
    }

    public void ReturnMenu() {
        dataManager.SavePlayerProgress();
        SceneManager.LoadScene("Level_Selection");
    }
}
