/*
 * Runs the level selection screen. It shows one of three maps at a time with its picture, title
 * and description, and shows the level buttons that the stored progress unlocks for that map. It
 * then loads the chosen level scene asynchronously behind a loading screen with fading hints. Map
 * changes only set a dirty flag that Update consumes once, and the chooser methods record the map
 * and level with DataManager before the load coroutine starts. The static Menu.carriedMusic object
 * is shared with the main menu: this scene adopts it when going back and destroys it when a level
 * loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelection : MonoBehaviour
{
    private DataManager dataManager;

    /// <summary>
    /// Set by the first instance's Awake; a later instance logs and returns without replacing it.
    /// </summary>
    public static LevelSelection instance;

    public GameObject mapSelection;
    public GameObject mapTitle;
    public GameObject mapDescription;
    public GameObject levelSelectionUI;
    public GameObject levelSelection;
    public GameObject loadingScreen;
    public GameObject hintMenu;
    public GameObject exitMenu;
    public GameObject backGroundMusic;

    enum Map
    {
        Kingdom = 0, LostCity, Underground
    }

    enum Level
    {
        One = 0, Two, Three, Four, Five
    }

    /// <summary>
    /// Indexed as [map][level], with map following the Map enum order; a value of 1 shows that
    /// level's button, and anything else hides it.
    /// </summary>
    private int[][] playerProgress;
    /// <summary>
    /// Dirty flag: the map display and level buttons are rebuilt on the next Update only when this
    /// is true, and then it is cleared.
    /// </summary>
    private bool updateUI;

    [Header("UI Setting")]
    public Sprite kingdom;
    public Sprite lostCity;
    public Sprite underground;

    private bool isLoading;
    private bool isChangingColor;
    /// <summary>
    /// Alpha of the hint text while loading, kept between 0 and 1 by Update.
    /// </summary>
    private float colorTimer = 1;

    private List<string> hintList;
    private int hintIndex;

    /// <summary>
    /// Defaults to Kingdom, the zero value, so the first refresh shows that map.
    /// </summary>
    private Map currDisplayMap;
    /// <summary>
    /// title and description are indexed by the Map value, so MapDescription must add entries in
    /// Kingdom, LostCity, Underground order.
    /// </summary>
    private List<string> title;
    private List<string> description;

    private void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than 1 Build Manager.cs appear on this Scene");

            return;
        }

        instance = this;
    }

    void Start()
    {
        // Relies on DataManager.instance already being assigned when this Start runs;
        // playerProgress below is read through it.
        dataManager = DataManager.instance;
        
        isLoading = false;
        isChangingColor = false;

        colorTimer = 1;

        hintList = new List<string>();
        HintDescription();
        // Unity's integer Random.Range excludes its upper bound, so with four hints the start
        // index is 0, 1 or 2. The first hint shown is the one after it, because Update increments
        // the index before reading it.
        hintIndex = Random.Range(0, hintList.Count - 1);
        
        playerProgress = dataManager.GetPlayerProgress();

        if (levelSelectionUI != null)
        {
            levelSelectionUI.SetActive(false);
        }

        if (loadingScreen != null) 
        {
            loadingScreen.SetActive(false);
        }

        if (exitMenu != null)
        {
            exitMenu.SetActive(false);
        }

        // Forces the first Update to draw the current map and its unlocked level buttons.
        updateUI = true;

        title = new List<string>();
        description = new List<string>();

        MapDescription();

        // Menu.carriedMusic holds the music object carried over from the main menu; when it exists,
        // this scene's own music is stopped so two tracks do not play.
        if (Menu.carriedMusic != null && backGroundMusic != null)
        {
            backGroundMusic.GetComponent<AudioSource>().Stop();
        }
    }
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PromptOutExitMenu();
        }

        if (updateUI)
        {
            if (mapSelection != null)
            {
                switch (currDisplayMap)
                {
                    case Map.Kingdom:
                        mapSelection.GetComponent<Image>().sprite = kingdom;
                        mapTitle.GetComponent<Text>().text = title[(int)currDisplayMap];
                        mapDescription.GetComponent<Text>().text = description[(int)currDisplayMap];
                        break;
                    case Map.LostCity:
                        mapSelection.GetComponent<Image>().sprite = lostCity;
                        mapTitle.GetComponent<Text>().text = title[(int)currDisplayMap];
                        mapDescription.GetComponent<Text>().text = description[(int)currDisplayMap];
                        break;
                    case Map.Underground:
                        mapSelection.GetComponent<Image>().sprite = underground;
                        mapTitle.GetComponent<Text>().text = title[(int)currDisplayMap];
                        mapDescription.GetComponent<Text>().text = description[(int)currDisplayMap];
                        break;
                    default:
                        break;
                }
            }
            
            // levelSelection needs at least as many children as this map has progress entries,
            // with child i matching progress entry i.
            for (int i = 0; i < playerProgress[(int)currDisplayMap].Length; i++)
            {
                if (playerProgress[(int)currDisplayMap][i] == 1)
                {
                    levelSelection.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    levelSelection.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            updateUI = false;
        }

        // Hints only fade once LoadNewScene has set isLoading.
        if (hintMenu != null && isLoading)
        {
            if (!isChangingColor)
            {
                // At half a unit per second, a fade from 1 to 0 takes two seconds and the fade
                // back in takes two more, so each hint is visible for about four seconds.
                colorTimer -= (Time.deltaTime / 2);
            }
            else
            {
                colorTimer += (Time.deltaTime / 2);
            }
            
            if (colorTimer >= 1)
            {
                colorTimer = 1;
                isChangingColor = false;
            }
            else if (colorTimer <= 0)
            {
                // The hint text is only swapped at alpha 0, while it is invisible; after the last
                // hint (index 3), the index wraps to 0.
                colorTimer = 0;
                isChangingColor = true;

                if (++hintIndex >= hintList.Count)
                {
                    hintIndex = 0;
                }

                hintMenu.GetComponent<Text>().text = hintList[hintIndex];
            }
            // Applies the timer as alpha on each loading frame while keeping the text's RGB.
            hintMenu.GetComponent<Text>().color = new Color(hintMenu.GetComponent<Text>().color.r, hintMenu.GetComponent<Text>().color.g, hintMenu.GetComponent<Text>().color.b, colorTimer);
        }
    }

    private void HintDescription()
    {
        hintList.Add("Hint: Tower can upgrade to Max 5 levels");
        hintList.Add("Hint: Level 3 's tower can insert 1 element,\nLevel 5 's tower can insert 2 elements");
        hintList.Add("Hint: Abandoned tower cannot attack enemies");
        hintList.Add("Hint: Buffed Tower Shows Yellow Aura");
    }

    /// <summary>
    /// Toggles the exit dialog; Update calls this on Escape, so Escape both opens and closes it.
    /// </summary>
    public void PromptOutExitMenu()
    {
        if (exitMenu != null)
        {
            if (!exitMenu.activeInHierarchy)
            {
                exitMenu.SetActive(true);
            }
            else
            {
                exitMenu.SetActive(false);
            }
        }
    }

    public void GoBackMainMenu()
    {
        // Only adopts this scene's music when nothing is carried yet. DontDestroyOnLoad keeps it
        // playing through the switch to Main_Menu, where Menu uses it instead of its own.
        if (Menu.carriedMusic == null)
        {
            Menu.carriedMusic = backGroundMusic;
            DontDestroyOnLoad(Menu.carriedMusic);
        }
        
        SceneManager.LoadScene("Main_Menu");
    }

    public void PromptOutLevelSelection()
    {
        if (levelSelectionUI != null)
        {
            if (!levelSelectionUI.activeInHierarchy)
            {
                levelSelectionUI.SetActive(true);
            }
            else
            {
                levelSelectionUI.SetActive(false);
            }
        }
    }

    public void MapShiftLeft()
    {
        // Decrementing the enum from Kingdom yields -1, which the check below wraps to
        // Underground.
        currDisplayMap--;

        if ((int)currDisplayMap < 0)
        {
            currDisplayMap = Map.Underground;
        }

        updateUI = true;
    }

    public void MapShiftRight()
    {
        currDisplayMap++;

        // Incrementing past Underground gives 3, which wraps back to Kingdom.
        if (currDisplayMap > Map.Underground)
        {
            currDisplayMap = Map.Kingdom;
        }

        updateUI = true;
    }

    private void MapDescription()
    {
        title.Add("Map - Kingdom");
        description.Add("Aliens are attacking the kingdom now. We need you to defeat them out of the kingdom!");

        title.Add("Map - Lost City");
        description.Add("My Saviour, please save those citizens who stays at the fallen city! They need your helps!");

        title.Add("Map - Underground");
        description.Add("There was horrible voices from the underground. citizen feel terrible! Saviour, please investigate the reason!");
    }

    public void chooseLevelOne()
    {
        // Each chooser passes DataManager the map index (0 Kingdom, 1 LostCity, 2 Underground,
        // matching the Map values) and a level number, then starts the load; each case has its own
        // scene name.
        switch (currDisplayMap)
        {
            case LevelSelection.Map.Kingdom:
                dataManager.SetNextLevelToUnlock(0, 1);
                StartCoroutine(LoadNewScene("Kingdom_Level1"));
                break;
            case LevelSelection.Map.LostCity:
                dataManager.SetNextLevelToUnlock(1, 1);
                StartCoroutine(LoadNewScene("LostCity_Level1"));
                break;
            case LevelSelection.Map.Underground:
                dataManager.SetNextLevelToUnlock(2, 1);
                StartCoroutine(LoadNewScene("UnderGround_Level1"));
                break;
            default:
                break;
        }
    }

    public void chooseLevelTwo()
    {
        switch (currDisplayMap)
        {
            case LevelSelection.Map.Kingdom:
                dataManager.SetNextLevelToUnlock(0, 2);
                StartCoroutine(LoadNewScene("Kingdom_Level2"));
                break;
            case LevelSelection.Map.LostCity:
                dataManager.SetNextLevelToUnlock(1, 2);
                StartCoroutine(LoadNewScene("LostCity_Level2"));
                break;
            case LevelSelection.Map.Underground:
                dataManager.SetNextLevelToUnlock(2, 2);
                StartCoroutine(LoadNewScene("UnderGround_Level2"));
                break;
            default:
                break;
        }
    }

    public void chooseLevelThree()
    {
        switch (currDisplayMap)
        {
            case LevelSelection.Map.Kingdom:
                dataManager.SetNextLevelToUnlock(0, 3);
                StartCoroutine(LoadNewScene("Kingdom_Level3"));
                break;
            case LevelSelection.Map.LostCity:
                dataManager.SetNextLevelToUnlock(1, 3);
                StartCoroutine(LoadNewScene("LostCity_Level3"));
                break;
            case LevelSelection.Map.Underground:
                dataManager.SetNextLevelToUnlock(2, 3);
                StartCoroutine(LoadNewScene("UnderGround_Level3"));
                break;
            default:
                break;
        }
    }

    public void chooseLevelFour()
    {
        switch (currDisplayMap)
        {
            case LevelSelection.Map.Kingdom:
                dataManager.SetNextLevelToUnlock(0, 4);
                StartCoroutine(LoadNewScene("Kingdom_Level4"));
                break;
            case LevelSelection.Map.LostCity:
                dataManager.SetNextLevelToUnlock(1, 4);
                StartCoroutine(LoadNewScene("LostCity_Level4"));
                break;
            case LevelSelection.Map.Underground:
                dataManager.SetNextLevelToUnlock(2, 4);
                StartCoroutine(LoadNewScene("UnderGround_Level4"));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The last level on each map has no following level, so it records itself and a win unlocks
    /// nothing else.
    /// </summary>
    public void chooseLevelFive()
    {
        switch (currDisplayMap)
        {
            case LevelSelection.Map.Kingdom:
                dataManager.SetNextLevelToUnlock(0, 4);
                StartCoroutine(LoadNewScene("Kingdom_Level5"));
                break;
            case LevelSelection.Map.LostCity:
                dataManager.SetNextLevelToUnlock(1, 4);
                StartCoroutine(LoadNewScene("LostCity_Level5"));
                break;
            case LevelSelection.Map.Underground:
                dataManager.SetNextLevelToUnlock(2, 4);
                StartCoroutine(LoadNewScene("UnderGround_Level5"));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Started by the chooser methods; setting isLoading here is what turns on the hint fade in
    /// Update.
    /// </summary>
    IEnumerator LoadNewScene(string levelName)
    {
        isLoading = true;

        if (loadingScreen != null)
        {
            loadingScreen.SetActive(true);
        }

        // The short wait lets the loading screen render before the scene load begins.
        yield return new WaitForSeconds(0.1f);

        // The carried menu music is destroyed so it does not continue into the level. The static
        // is nulled so the next menu scene adopts its own music again.
        Destroy(Menu.carriedMusic);
        Menu.carriedMusic = null;

        AsyncOperation async = SceneManager.LoadSceneAsync(levelName);

        // Polls each frame until the load finishes; loadingScreen's child 0 must hold a Text and
        // child 1 a Slider.
        while(async.isDone == false)
        {
            if (loadingScreen != null)
            {
                Text loadText = loadingScreen.transform.GetChild(0).GetComponent<Text>();
                Slider loadSlider = loadingScreen.transform.GetChild(1).GetComponent<Slider>();

                // Example: a progress of 0.5 gives "Loading ...   50.00%" and a slider value of
                // 0.5.
                loadText.text = "Loading ...   " + string.Format("{0:0.00}", async.progress * 100) + "%";
                loadSlider.value = async.progress;
            }

            yield return null;
        }
    }
}
