/*
 * Keeps one scene-wide instance holding the enemy prefab chosen for spawning and its spawn
 * position offset, with a prefab and offset for each of the three minion types set in the
 * Inspector.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    //Singleton
    [HideInInspector]
    public static EnemyManager instance;

    private GameObject enemyToSpawn;
    private Vector3 enemySpawnPositionOffset;

    [Header("Minion Attributes")]

    public GameObject soldier;
    public Vector3 soldierPositionOffset;

    public GameObject fighter;
    public Vector3 fighterPositionOffset;

    public GameObject airForce;
    public Vector3 airForcePositionOffset;

    private void Awake()
    {
        // The first instance stays the singleton; a later one only logs and returns.
        if (instance != null)
        {
            Debug.Log("More than 1 Build Manager.cs appear on this Scene");
            return;
        }

        instance = this;
    }

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void SetEnemyToSpawn(GameObject enemy)
    {
        enemyToSpawn = enemy;
    }

    public GameObject GetEnemyToSpawn()
    {
        return enemyToSpawn;
    }

    public void SetEnemySpawnPosition(Vector3 offset)
    {
        enemySpawnPositionOffset = offset;
    }

    public Vector3 GetEnemySpawnPosition()
    {
        return enemySpawnPositionOffset;
    }
}
