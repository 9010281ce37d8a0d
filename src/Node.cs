/*
 * Runs one buildable grid node and the tower placed on it, through a place, confirm, path-check
 * and pay sequence that goes through shared singleton managers. A click in build mode, or a shop
 * purchase, makes this node ActionManager's performing object and spawns a preview tower with its
 * NavMeshObstacle switched off. Update then watches the shop's confirm state and switches the
 * obstacle on; on the following Update it asks SpawnManager whether a path still exists before it
 * charges currency or destroys the tower. Every handler does nothing while the static
 * PlayerStatue.isPausing flag is set. Other code can also ask the node for a replacement tower
 * through SetTowerIndex and SetMutateTower.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.AI;

/// <summary>
/// Both components are added automatically with this script; the AudioSource plays the purchase and
/// failure clips.
/// </summary>
[RequireComponent(typeof(NavMeshObstacle))]
[RequireComponent (typeof(AudioSource))]
public class Node : MonoBehaviour {
    
    //Variable Inside
    private TowerManager towerManager;
    private ActionManager actionManager;
    private ShopManager shopManager;
    private SpawnManager spawnPointManager;
    private SoundManager soundManager;
    private Tutorial tutorial;
    /// <summary>
    /// Both notification objects are looked up by tag once in Awake and may be null when the scene
    /// lacks them, so each use checks for null first.
    /// </summary>
    private GameObject currencyNotification;
    private GameObject actionNotification;

    //Node 
    [HideInInspector] private int myInstance;
    /// <summary>
    /// Highlight shown while this node is selected, while it holds the active build preview, or
    /// while its tower is performing.
    /// </summary>
    [Header("Node Attributes")] public Color hoverColor;
    private Renderer currRend;
    private Color defaultColor;

    //Sound 
    private AudioSource audioSource;
    
    //Tower
    [HideInInspector] private GameObject tower;
    /// <summary>
    /// Set once a tower has passed the path check and been paid for. While it is false, Update
    /// destroys the tower as soon as another node becomes the performing object, so unpaid previews
    /// vanish when the selection moves. It is reset to false whenever the tower is gone.
    /// </summary>
    private bool confirmBuild;
    /// <summary>
    /// One-shot flag raised by the confirm step and consumed by the path check on the next Update,
    /// because that check runs earlier in the method.
    /// </summary>
    private bool testBuild;
    /// <summary>
    /// mutateTower and towerIndex are written from outside through the setters; Update spawns the
    /// matching prefab once and then clears the flag.
    /// </summary>
    private bool mutateTower;
    private TowerManager.Tower towerIndex;
    
    void Awake() {
        currencyNotification = GameObject.FindGameObjectWithTag("Currency_Notification");
        actionNotification = GameObject.FindGameObjectWithTag("Action_Complete_Notification");
    }
    
    void Start() {
        towerManager = TowerManager.instance;
        actionManager = ActionManager.instance;
        shopManager = ShopManager.instance;
        spawnPointManager = SpawnManager.instance;
        soundManager = SoundManager.instance;
        tutorial = Tutorial.instance;
        currRend = GetComponent<Renderer>();
        defaultColor = currRend.material.color;
        // This ID identifies the node to ActionManager; comparing it with
        // GetPerformingObjectInstance decides which node owns the current action.
        myInstance = transform.GetInstanceID();
        audioSource = GetComponent<AudioSource>();
    }
    
    void Update() {
        // All per-frame work is skipped while paused, so a pending path check or mutation waits
        // until play resumes.
        if (!PlayerStatue.isPausing) {
            if (actionManager.GetPerformingObjectInstance() == myInstance) {
                currRend.material.color = hoverColor;
            }
            else {
                if (actionManager.GetStatue() == ActionManager.Statue.None) {
                    currRend.material.color = defaultColor;
                }
                else {
                    currRend.material.color = defaultColor;
                }
            }

            if (tower != null) {
                // With a tower present, this assignment overrides the color set above in the same
                // frame.
                if (tower.GetComponent<Tower>().GetPerformStatue() ||
                    (actionManager.GetTowerBuildStatue() && towerManager.GetTowerIsBuilding() && actionManager.GetPerformingObjectInstance() == myInstance)) {
                    currRend.material.color = hoverColor;
                }
                else {
                    currRend.material.color = defaultColor;
                }

                // A preview whose obstacle is still off is removed when build mode is active but
                // another node has become the performing object, for example after the player
                // clicks a second node.
                if (actionManager.GetTowerBuildStatue() && towerManager.GetTowerIsBuilding() && actionManager.GetPerformingObjectInstance() != myInstance && !tower.GetComponent<NavMeshObstacle>().enabled) {
                    Destroy(tower);
                }
                // Any tower that has not been paid for is dropped once this node stops being the
                // performing object.
                if (!confirmBuild && actionManager.GetPerformingObjectInstance() != myInstance) {
                    Destroy(tower);
                }
            }
            else {
                confirmBuild = false;
            }
            
            // A shop purchase builds a preview on the currently selected node, except on the AI
            // start or destination nodes. An existing tower is destroyed first, so a repeated
            // purchase replaces the previous preview.
            if (actionManager.GetPerformingObjectInstance() == myInstance && shopManager.GetPurchasing()
            && !transform.CompareTag("AI_Start_Point") && !transform.CompareTag("AI_Destination_Point")) {
                if (tower != null) {
                    Destroy(tower);
                }
                GameObject towerToBuild = towerManager.GetTowerToBuild();
                Vector3 offset = towerManager.GetTowerOffset();
                tower = Instantiate(towerToBuild, transform.position + offset, Quaternion.identity);
                tower.GetComponent<Tower>().SetTowerIndex(towerManager.GetTowerToBuildIndex());
                // The obstacle stays off during the preview so the tower does not carve the
                // NavMesh before the path check; children tagged Building_Effect stay hidden until
                // the build is confirmed.
                NavMeshObstacle navMeshObstacle = tower.GetComponent<NavMeshObstacle>();
                navMeshObstacle.enabled = false;
                for (int i = 0; i < tower.transform.childCount; i++) {
                    Transform currSubObject = tower.transform.GetChild(i);
                    if (currSubObject.CompareTag("Building_Effect")) {
                        currSubObject.gameObject.SetActive(false);
                    }
                }
                actionManager.SetPerformingObjectInstance(myInstance);
                // Clearing the purchase flag keeps this block from respawning the preview on every
                // frame.
                shopManager.SetPurchasing(false);
            }

            if (testBuild) {
                // The obstacle was enabled on the previous Update, so the path is tested with the
                // tower in place. On success the confirm and action states reset, the price is
                // deducted once, and confirmBuild protects the tower from the cleanup above.
                bool isBuildable = spawnPointManager.DeterminePath();
                if (isBuildable) {
                    shopManager.SetConfirm(ShopManager.Confirm.None);
                    actionManager.SetStatue(ActionManager.Statue.None);
                    PlayerStatue.currency -= towerManager.GetTowerPrice();
                    tower.GetComponent<Tower>().lineRenderer.enabled = false;
                    if (currencyNotification != null) {
                        currencyNotification.GetComponent<Notification>().SetText("- " + towerManager.GetTowerPrice());
                        currencyNotification.GetComponent<Notification>().SetColor(1f, 0f, 0f);
                    }

                    audioSource.clip = soundManager.purchaseCompleted;
                    audioSource.volume = soundManager.GetSoundVolume();
                    audioSource.Play();
                    
                    confirmBuild = true;
                    if (tutorial != null) {
                        tutorial.SetBuild(true);
                    }
                }
                else {
                    shopManager.SetConfirm(ShopManager.Confirm.None);
                    // On failure the tower is destroyed and no currency is taken; the failure
                    // sound plays only when the action notification exists.
                    Destroy(tower);
                    if (actionNotification != null) {
                        actionNotification.GetComponent<Notification>().SetText("Tower is Unable to Build on This Node");
                        actionNotification.GetComponent<Notification>().SetColor(1f, 1f, 1f);
                        audioSource.clip = soundManager.unableToBuild;
                        audioSource.volume = soundManager.GetSoundVolume();
                        audioSource.Play();
                    }
                }
                // Cleared in both outcomes, so the path check runs once for each confirmation.
                testBuild = false;
                currRend.material.color = defaultColor;
            }

            // On Confirm, attack and the obstacle are switched on and build mode ends. The path
            // test waits for the next Update, and there it resets the shop's confirm state to None
            // before this branch is reached, so the branch fires only once.
            if (actionManager.GetPerformingObjectInstance() == myInstance) {
                if (shopManager.GetConfirm() == ShopManager.Confirm.Confirm && tower != null) {
                    tower.GetComponent<Tower>().SetTowerCanAttack(true);
                    tower.GetComponent<NavMeshObstacle>().enabled = true;

                    for (int i = 0; i < tower.transform.childCount; i++) {
                        Transform currSubObject = tower.transform.GetChild(i);
                        if (currSubObject.CompareTag("Building_Effect")) {
                            currSubObject.gameObject.SetActive(true);
                        }
                    }
                    
                    towerManager.SetTowerIsBuilding(false);
                    testBuild = true;
                }
                else if (shopManager.GetConfirm() == ShopManager.Confirm.Cancel) {
                    currRend.material.color = defaultColor;
                    Destroy(tower);
                }
            }

            if (mutateTower) {
                GameObject towerToBuild;
                Vector3 offset;
                // Any index not listed, including None, falls back to the abandoned-tower prefab.
                switch (towerIndex) {
                    case TowerManager.Tower.TowerMachineGun:
                        towerToBuild = towerManager.towerMachineGun;
                        offset = towerManager.towerMachineGunOffset;
                        break;
                    case TowerManager.Tower.TowerInferno:
                        towerToBuild = towerManager.towerInferno;
                        offset = towerManager.towerInfernoOffset;
                        break;
                    case TowerManager.Tower.TowerAura:
                        towerToBuild = towerManager.towerAura;
                        offset = towerManager.towerAuraOffset;
                        break;
                    default:
                        towerToBuild = towerManager.towerAbandoned;
                        offset = towerManager.towerAbandonedOffset;
                        break;
                }

                // The new tower can attack at once and its line renderer is hidden. Build mode and
                // the action UI are then closed, and the flag is cleared so only one tower is
                // spawned for each request.
                tower = Instantiate(towerToBuild, transform.position + offset, Quaternion.identity);
                tower.GetComponent<Tower>().SetTowerIndex(towerIndex);
                tower.GetComponent<Tower>().SetTowerCanAttack(true);
                tower.GetComponent<LineRenderer>().enabled = false;
                towerManager.SetTowerIsBuilding(false);
                actionManager.PromptOutUI(false);
                mutateTower = false;
            }
        }
    }

    void OnMouseEnter () {
        if (!PlayerStatue.isPausing) {
            // The highlight appears only while a tower is being placed.
            if (towerManager.GetTowerIsBuilding()) {
                currRend.material.color = hoverColor;
            }
        }
    }

    void OnMouseDown () {
        if (!PlayerStatue.isPausing) {
            // Clicks that land on UI, from the mouse or from any active touch, are ignored. Clicks
            // are also ignored on a node that already holds a tower, during enhance or mutate
            // actions, and on the AI start or destination nodes.
            if (EventSystem.current.IsPointerOverGameObject()) {
                return;
            }
            
            foreach (Touch touch in Input.touches) {
                if (IsPointerOverUIObject(touch)) {
                    return;
                }
            }
            
            if (tower != null) {
                return;
            }

            if (actionManager.GetTowerEnhanceStatue() || actionManager.GetTowerMutateStatue()) {
                return;
            }

            if (gameObject.CompareTag("AI_Start_Point") || gameObject.CompareTag("AI_Destination_Point")) {
                return;
            }
        
            // In build mode the click spawns a preview with its obstacle off, exactly as the
            // shop-purchase branch in Update does, and takes over the performing-object slot.
            if (actionManager.GetTowerBuildStatue() && towerManager.GetTowerIsBuilding()) {
                if (!transform.CompareTag("AI_Start_Point") && !transform.CompareTag("AI_Destination_Point")) {
                    GameObject towerToBuild = towerManager.GetTowerToBuild();
                    Vector3 offset = towerManager.GetTowerOffset();
                    tower = Instantiate(towerToBuild, transform.position + offset, Quaternion.identity);
                    tower.GetComponent<Tower>().SetTowerIndex(towerManager.GetTowerToBuildIndex());

                    NavMeshObstacle navMeshObstacle = tower.GetComponent<NavMeshObstacle>();
                    navMeshObstacle.enabled = false;
                    for (int i = 0; i < tower.transform.childCount; i++) {
                        Transform currSubObject = tower.transform.GetChild(i);
                        if (currSubObject.CompareTag("Building_Effect")) {
                            currSubObject.gameObject.SetActive(false);
                        }
                    }
                    actionManager.SetPerformingObjectInstance(myInstance);
                    shopManager.SetPurchasing(false);
                }
                else {
                    Debug.Log("Unable to build tower on this node");
                    return;
                }
            }
            else {
                // Otherwise the click selects this empty node for modification: no tower index is
                // set, destroy mode is turned off, and the action UI opens.
                currRend.material.color = hoverColor;
                actionManager.SetPerformingObjectInstance(myInstance);
                actionManager.SetPerformingTowerIndex(TowerManager.Tower.None);
                actionManager.SetStatue(ActionManager.Statue.ModifyNode);
                actionManager.SetTowerDestroyStatue(false);
                actionManager.PromptOutUI(true);
            }
        }
    }

    void OnMouseExit () {
        if (!PlayerStatue.isPausing) {
            currRend.material.color = defaultColor;
        }
    }
    
    /// <summary>
    /// Casts through every raycaster registered with the current EventSystem at the touch position;
    /// any hit at all counts as being over UI.
    /// </summary>
    private bool IsPointerOverUIObject(Touch touch) {
        List<RaycastResult> results = new List<RaycastResult>();
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2(touch.position.x, touch.position.y);
        EventSystem.current.RaycastAll(eventData, results);
        return results.Count > 0;
    }

    public GameObject GetTower() {
        return tower;
    }

    public void SetMutateTower(bool mutate) {
        this.mutateTower = mutate;
    }

    public bool GetMutateTower() {
        return mutateTower;
    }

    public void SetTowerIndex(TowerManager.Tower index) {
        this.towerIndex = index;
    }
}
