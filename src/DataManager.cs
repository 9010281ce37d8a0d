/*
 * Keeps unlock flags for each map and level, with 1 for unlocked and 0 for locked, in a jagged
 * array sized map × level. Awake builds the array, clears it if resetPlayerProgress is set, then
 * loads saved values from PlayerPrefs. Progress is written back when the object is destroyed or
 * the application quits. A pending unlock is stored in PlayerPrefs by SetNextLevelToUnlock and
 * applied by UnlockLevel.
 */
using UnityEngine;

public class DataManager : MonoBehaviour
{
    public static DataManager instance;

    public bool resetPlayerProgress;

    private int[][] playerProgress;
    public int map = 3;
    public int level = 5;

    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than 1 Build Manager.cs appear on this Scene");
        }
        else
        {
            instance = this;
        }

        // Built in Awake before any load, using the inspector values of map and level.
        playerProgress = new int[map][];
        for (int i = 0; i < playerProgress.Length; i++)
        {
            playerProgress[i] = new int[level];
        }

        // The reset runs before the load and saves first, so the load then reads the cleared
        // values.
        if (resetPlayerProgress)
        {
            ClearPlayerProgress();
        }

        LoadPlayerProgress();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    void OnDestroy()
    {
        SavePlayerProgress();
    }

    void OnApplicationQuit()
    {
        SavePlayerProgress();
    }

    private void LoadPlayerProgress()
    {
        for (int i = 0; i < playerProgress.Length; i++)
        {
            for (int j = 0; j < playerProgress[i].Length; j++)
            {
                // The key is the one-based map and level joined together, so map 2, level 3 is
                // "player_progress_23".
                if (PlayerPrefs.HasKey("player_progress_" + (i + 1).ToString() + (j + 1).ToString()))
                {
                    playerProgress[i][j] = PlayerPrefs.GetInt("player_progress_" + (i + 1).ToString() + (j + 1).ToString());
                }
                else
                {
                    // A level with no saved key is unlocked only if it is the first of its map.
                    if (j == 0)
                    {
                        playerProgress[i][j] = 1;
                    }
                    else
                    {
                        playerProgress[i][j] = 0;
                    }
                }
            }
        }
    }

    public void SavePlayerProgress()
    {
        for (int i = 0; i < playerProgress.Length; i++)
        {
            for (int j = 0; j < playerProgress[i].Length; j++)
            {
                PlayerPrefs.SetInt("player_progress_" + (i + 1).ToString() + (j + 1).ToString(), playerProgress[i][j]);
            }
        }
    }

    private void ClearPlayerProgress()
    {
        for (int i = 0; i < playerProgress.Length; i++)
        {
            for (int j = 0; j < playerProgress[i].Length; j++)
            {
                // A reset leaves only the first level of each map unlocked, as on a fresh start.
                if (j == 0)
                {
                    playerProgress[i][j] = 1;
                }
                else
                {
                    playerProgress[i][j] = 0;
                }
            }
        }

        SavePlayerProgress();
    }

    public void SetNextLevelToUnlock(int map, int level)
    {
        // Kept in PlayerPrefs rather than in the array, so the pending unlock is still there when
        // UnlockLevel runs later.
        PlayerPrefs.SetInt("NextMapToUnlock", map);
        PlayerPrefs.SetInt("NextLevelToUnlock", level);
    }

    public void UnlockLevel()
    {
        if (PlayerPrefs.HasKey("NextMapToUnlock") && PlayerPrefs.HasKey("NextLevelToUnlock"))
        {
            int mapToUnlock = PlayerPrefs.GetInt("NextMapToUnlock");
            int levelToUnlock = PlayerPrefs.GetInt("NextLevelToUnlock");

            // The stored values are used directly as zero-based indices, so they must stay below
            // map and level. If either key is missing, nothing changes.
            playerProgress[mapToUnlock][levelToUnlock] = 1;
        }
    }

    public void SetPlayerProgress(int[][] playerProgress)
    {
        // Replaces the whole array. The new contents are written on the next SavePlayerProgress.
        this.playerProgress = playerProgress;
    }

    public int[][] GetPlayerProgress()
    {
        return playerProgress;
    }
}
