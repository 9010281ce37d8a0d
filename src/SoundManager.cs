using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    // Default Setting
    public static SoundManager instance;
    
    // Enemies Sound
    public AudioClip baseUnderAttack;

    // Gameplay Sound
    public AudioClip purchaseCompleted;
    public AudioClip unableToBuild;
    public AudioClip upgradeCompleted;
    public AudioClip maxLevelUpgrade;

    // Shop Sound
    public AudioClip enhanceCompleted;
    public AudioClip socketUpdated;
    public AudioClip socketLocked;
    public AudioClip elementCantRepeated;

    // Mutate
    public AudioClip mutateCompleted;

    // NA
    public AudioClip noEnoughTower;
    public AudioClip destroyCompleted;
    public AudioClip noGoldPerformFunction;

    // Setting Gameobject
    [Header("Setting")]
    public GameObject pauseMenu;
    public GameObject settingMenu;

    // Sound
    public GameObject music;
    public GameObject sound;
    private float musicVolume;
    private float soundVolume;

    // Special Sound
    [Header("Sound")]
    public float soundReplayCountDown = 8;

    // Mono Start Here

    void Awake()
    {
        // If The Player Prefs Has Key
        if (PlayerPrefs.HasKey("Music_Volume"))
        {
            // Set The Value Equal To The Player Prefs
            musicVolume = PlayerPrefs.GetFloat("Music_Volume");
        }
        else
        {
            // Otherwise Default
            musicVolume = 1;
        }

        // If The Player Prefs Has Key
        if (PlayerPrefs.HasKey("Sound_Volume"))
        {
            // Set The Value Equal To The Player Prefs
            soundVolume = PlayerPrefs.GetFloat("Sound_Volume");
        }
        else
        {
            // Otherwise Default
            soundVolume = 1;
        }

        // Instance
        if (instance != null)
        {
            // A duplicate is left active without being registered, and saves nothing.
            Debug.Log("More than 1 Action Manager.cs appear on this Scene");

            return;
        }
        else
        {
            instance = this;
        }
    }

    void Start()
    {
        // Update The Latest Volume
        if (music != null) 
        {
            // Sliders are filled in Start, after every Awake has loaded the saved values.
            music.GetComponent<Slider>().value = musicVolume;
        }

        if (sound != null)
        {
            sound.GetComponent<Slider>().value = soundVolume;
        }

        // Hide Setting On Start
        if (settingMenu != null) 
        {
            settingMenu.SetActive(false);
        }
    }

    void Update()
    {
    }

    // Mono Finish Here

    public void ReturnMenu() 
    {
        // While The Setting Menu Is Hide
        if (settingMenu != null) 
        {
            settingMenu.SetActive(false);

            // Show Pause Menu
            if (pauseMenu != null) 
            {
                pauseMenu.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The setters do not save or apply anything at once; shop and wave sounds read the value each
    /// time they play.
    /// </summary>
    public void SetMusicVolume(float volume) { musicVolume = volume; }

    public float GetMusicVolume() {  return musicVolume; }

    public void SetSoundVolume(float volume) { soundVolume = volume; }

    public float GetSoundVolume() { return soundVolume; }

    /// <summary>
    /// Volumes are saved on both destroy and quit, so a scene change keeps them as well as closing
    /// the game.
    /// </summary>
    private void OnDestroy()
    {
        // Update The Music Volume After Destroyed
        if (instance == this)
        {
            PlayerPrefs.SetFloat("Music_Volume", musicVolume);
            PlayerPrefs.SetFloat("Sound_Volume", soundVolume);
        }
    }

    private void OnApplicationQuit()
    {
        // Update The Music Volume After Quit
        if (instance == this)
        {
            PlayerPrefs.SetFloat("Music_Volume", musicVolume);
            PlayerPrefs.SetFloat("Sound_Volume", soundVolume);
        }
    }
}
