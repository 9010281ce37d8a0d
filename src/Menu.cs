/*
 * Controls the main menu. It hides its panels at start, toggles the instruction, settings, credit
 * and exit panels, and opens the Instruction gallery in tower or element mode. The static
 * carriedMusic is shared with LevelSelection and survives scene loads, so one music object can
 * play across the menu scenes. Update sets whichever music object is current to SoundManager's
 * music volume every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Null until a menu scene hands over its music with DontDestroyOnLoad; LevelSelection's
    /// LoadNewScene destroys it and resets it to null.
    /// </summary>
    public static GameObject carriedMusic;
    private SoundManager soundManager;

    public GameObject instruction;
    public GameObject towerInstruction;
    public GameObject settingMenu;
    public GameObject backGroundMusic;
    public GameObject creditMenu;
    public GameObject exitMenu;

    void Start()
    {
        // Relies on SoundManager.instance being assigned by the time Start runs, since Update
        // reads the volume from it.
        soundManager = SoundManager.instance;

        if (instruction != null)
        {
            instruction.SetActive(false);
        }

        if (towerInstruction != null)
        {
            towerInstruction.SetActive(false);
        }

        if (settingMenu != null)
        {
            settingMenu.SetActive(false);
        }

        if (creditMenu != null)
        {
            creditMenu.SetActive(false);
        }

        if (exitMenu != null)
        {
            exitMenu.SetActive(false);
        }

        // A carried-over music object already plays, so this scene's own source is stopped to
        // avoid a second track, and the volume setting then follows the carried one.
        if (carriedMusic != null) 
        {
            backGroundMusic.GetComponent<AudioSource>().Stop();
            backGroundMusic = carriedMusic;
        }
    }

    void Update()
    {
        if (backGroundMusic != null)
        {
            // Reapplied every frame, so a volume change in SoundManager reaches the playing source
            // on the next frame.
            backGroundMusic.GetComponent<AudioSource>().volume = soundManager.GetMusicVolume();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PromptOutExitMenu();
        }
    }

    public void StartNextScene()
    {
        // The music is only handed over if nothing is carried yet, so returning from level
        // selection keeps the same object instead of adding another persistent one.
        if (carriedMusic == null)
        {
            carriedMusic = backGroundMusic;
            DontDestroyOnLoad(carriedMusic);
        }
        
        SceneManager.LoadScene("Level_Selection");
    }

    public void PromptOutInstruction()
    {
        if (instruction != null)
        {
            if (!instruction.activeInHierarchy)
            {
                instruction.SetActive(true);
            }
            else
            {
                instruction.SetActive(false);
            }
        }
    }

    public void PromptOutTowerInstruction()
    {
        if (instruction != null)
        {
            instruction.SetActive(false);
        }

        if (towerInstruction != null)
        {
            // The mode is set before activation, and enabling tower mode also resets the gallery
            // to its first page; Instruction.ReturnInstruction clears the mode again when the
            // gallery closes.
            towerInstruction.GetComponent<Instruction>().SetTowerInstruction(true);
            towerInstruction.SetActive(true);
        }
    }

    public void PromptOutElementInstruction()
    {
        if (instruction != null)
        {
            instruction.SetActive(false);
        }

        if (towerInstruction != null)
        {
            towerInstruction.GetComponent<Instruction>().SetElementInstruction(true);
            towerInstruction.SetActive(true);
        }
    }

    public void PromptOutSettingMenu()
    {
        if (settingMenu != null)
        {
            if (settingMenu.activeInHierarchy)
            {
                settingMenu.SetActive(false);
            }
            else
            {
                settingMenu.SetActive(true);
            }
        }
    }

    public void PromptOutCredit()
    {
        if (creditMenu != null)
        {
            if (creditMenu.activeInHierarchy)
            {
                creditMenu.SetActive(false);
            }
            else
            {
                creditMenu.SetActive(true);
            }
        }
    }

    public void PromptOutExitMenu()
    {
        if (exitMenu != null)
        {
            if (exitMenu.activeInHierarchy)
            {
                exitMenu.SetActive(false);
            }
            else
            {
                exitMenu.SetActive(true);
            }
        }
    }

    public void ExitGame()
    {
        // Application.Quit has no effect when running in the Unity editor.
        Application.Quit();
    }
}
