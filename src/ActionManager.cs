/*
 * Runs the single action panel for the tower or empty node the player has selected. Other code
 * first stores the selection through the setters (instance id, tower type, position, level,
 * element sockets, mutate UI name) and a Statue, then calls PromptOutUI(true). The panel's buttons
 * call BuildTower, UpgradeTower, EnhanceTower, MutateTower or DestroyTower. Except for
 * UpgradeTower, each hides this panel, opens another manager's panel and sets a matching flag. The
 * next PromptOutUI call uses those flags to close the panels that are still open. The panel is
 * shown and hidden by moving its transform by an offset scaled to the screen height.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionManager : MonoBehaviour
{
    /// <summary>
    /// Read from Tutorial.instance in Start. EnhanceTower and MutateTower check it for null, so
    /// those paths still run when no tutorial exists.
    /// </summary>
    private Tutorial tutorial;

    /// <summary>
    /// A text object that shows the upgrade cost. PromptOutUI checks it for null before writing to
    /// it.
    /// </summary>
    public GameObject upgradePrice;

    [Header("UI Setting")]
    public GameObject actionNotification;
    public GameObject currencyNotification;
    [HideInInspector]
    public static ActionManager instance;

    /// <summary>
    /// ControlPanel moves the panel by offset / resolutionOffset.y * Screen.height. For example, an
    /// offset of (0, 300, 0) with resolutionOffset.y 1080 on a 720-pixel screen moves it by (0,
    /// 200, 0).
    /// </summary>
    public Vector3 offset;
    public Vector2 resolutionOffset;

    /// <summary>
    /// True while the offset is applied. ControlPanel moves the panel only when this changes, so
    /// repeated calls never stack the offset.
    /// </summary>
    private bool isShowing;

    private Statue statue;

    /// <summary>
    /// Chosen by the caller through SetStatue and read by PromptOutUI(true): ModifyTower shows this
    /// panel and ModifyNode opens the build shop directly. Hiding the panel sets it back to None.
    /// </summary>
    public enum Statue
    {
        None,
        ModifyNode,
        ModifyTower,
    }

    /// <summary>
    /// The selected instance id, which MutateTower and DestroyTower pass on to the mutate and
    /// confirmation managers.
    /// </summary>
    private int currPerformingObjectInstance;
    /// <summary>
    /// The selected tower type. It decides the upgrade price and which child buttons PromptOutUI
    /// leaves active.
    /// </summary>
    private TowerManager.Tower currPerformingObjectIndex;
    private Vector3 currPerformingObjectPosition;

    private ShopManager shopManager;

    private bool isBuilding;
    private TowerManager towerManager;
    /// <summary>
    /// Set through SetLevel and raised by one on each successful upgrade. Nothing here resets it,
    /// so SetLevel must run for each newly selected tower.
    /// </summary>
    private int level;

    private bool isUpgrading;

    private EnhanceManager enhanceManager;

    /// <summary>
    /// Handed as is to the enhance manager in EnhanceTower.
    /// </summary>
    private int[] elementSocket;
    private bool isEnhancing;


    private MutateManager mutateManager;

    private string mutateTowerUIName;
    private bool isMutating;

    private Confirmation confirmationManager;
    private bool isDestroying;

    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than 1 Action Manager.cs appear on this Scene");
        }
        else
        {
            instance = this;
        }
    }

    /// <summary>
    /// Caches the other singletons in Start, after their Awake has set each instance. Every manager
    /// except the tutorial must exist, or the action calls throw on the missing reference.
    /// </summary>
    void Start()
    {
        tutorial = Tutorial.instance;
        shopManager = ShopManager.instance;
        towerManager = TowerManager.instance;

        enhanceManager = EnhanceManager.instance;

        mutateManager = MutateManager.instance;

        confirmationManager = Confirmation.instance;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void BuildTower()
    {
        ControlPanel(false);

        shopManager.SetStatue(ShopManager.Statue.Building);
        shopManager.PromptOutUI(true);

        isBuilding = true;
    }

    /// <summary>
    /// Base towers cost their own price to upgrade. Combined towers cost the sum of two bases:
    /// machine gun is arrow plus cannon, inferno is cannon plus laser, aura is arrow plus laser.
    /// With arrow 50 and cannon 70, a machine gun costs 120, so 100 gold fails and nothing is
    /// deducted. Tower.None matches no case and does nothing.
    /// </summary>
    public void UpgradeTower()
    {
        // Strictly below maxLevel, so a tower at maxLevel - 1 can still take one more upgrade.
        if (level < towerManager.maxLevel) {
            switch (currPerformingObjectIndex)
            {
                case TowerManager.Tower.TowerArrow:
                    // The check uses >=, so exact funds are enough and leave 0 currency.
                    if (PlayerStatue.currency >= towerManager.towerArrowPrice)
                    {
                        level += 1;

                        PlayerStatue.currency -= towerManager.towerArrowPrice;

                        PromptOutNotification("Upgrade Successful", true, towerManager.towerArrowPrice);

                        // Stays true until SetTowerUpgradeStatue(false). Other code can read it
                        // through GetTowerUpgradeStatue.
                        isUpgrading = true;
                    }
                    else
                    {
                        PromptOutNotification("No Enough Gold To Upgrade", false, towerManager.towerArrowPrice);
                    }
                    break;
                case TowerManager.Tower.TowerCannon:
                    if (PlayerStatue.currency >= towerManager.towerCannonPrice)
                    {
                        level += 1;

                        PlayerStatue.currency -= towerManager.towerCannonPrice;

                        PromptOutNotification("Upgrade Successful", true, towerManager.towerCannonPrice);

                        isUpgrading = true;
                    }
                    else
                    {
                        PromptOutNotification("No Enough Gold To Upgrade", false, towerManager.towerCannonPrice);
                    }
                    break;
                case TowerManager.Tower.TowerLaser:
                    if (PlayerStatue.currency >= towerManager.towerLaserPrice)
                    {
                        level += 1;

                        PlayerStatue.currency -= towerManager.towerLaserPrice;

                        PromptOutNotification("Upgrade Successful", true, towerManager.towerLaserPrice);

                        isUpgrading = true;
                    }
                    else
                    {
                        PromptOutNotification("No Enough Gold To Upgrade", false, towerManager.towerLaserPrice);
                    }
                    break;
                case TowerManager.Tower.TowerMachineGun:
                    if (PlayerStatue.currency >= towerManager.towerArrowPrice + towerManager.towerCannonPrice)
                    {
                        level += 1;

                        PlayerStatue.currency -= towerManager.towerArrowPrice + towerManager.towerCannonPrice;

                        PromptOutNotification("Upgrade Successful", true, towerManager.towerArrowPrice + towerManager.towerCannonPrice);

                        isUpgrading = true;
                    }
                    else
                    {
                        PromptOutNotification("No Enough Gold To Upgrade", false, towerManager.towerArrowPrice + towerManager.towerCannonPrice);
                    }
                    break;
                case TowerManager.Tower.TowerInferno:
                    if (PlayerStatue.currency >= towerManager.towerCannonPrice + towerManager.towerLaserPrice)
                    {
                        level += 1;

                        PlayerStatue.currency -= towerManager.towerCannonPrice + towerManager.towerLaserPrice;

                        PromptOutNotification("Upgrade Successful", true, towerManager.towerCannonPrice + towerManager.towerLaserPrice);

                        isUpgrading = true;
                    }
                    else
                    {
                        PromptOutNotification("No Enough Gold To Upgrade", false, towerManager.towerCannonPrice + towerManager.towerLaserPrice);
                    }
                    break;
                case TowerManager.Tower.TowerAura:
                    if (PlayerStatue.currency >= towerManager.towerArrowPrice + towerManager.towerLaserPrice)
                    {
                        level += 1;

                        PlayerStatue.currency -= towerManager.towerArrowPrice + towerManager.towerLaserPrice;

                        PromptOutNotification("Upgrade Successful", true, towerManager.towerArrowPrice + towerManager.towerLaserPrice);

                        isUpgrading = true;
                    }
                    else
                    {
                        PromptOutNotification("No Enough Gold To Upgrade", false, towerManager.towerArrowPrice + towerManager.towerLaserPrice);
                    }
                    break;
            }
        }
        else
        {
            // The 0 price is never shown, because reduceMoney is false.
            PromptOutNotification("Tower Has Reach Max Level!", false, 0f);
        }
    }

    public void EnhanceTower()
    {
        ControlPanel(false);

        enhanceManager.SetElementSocketStatue(elementSocket);
        enhanceManager.ControlPanel(true);

        isEnhancing = true;

        if (tutorial != null) {
            tutorial.SetEnhance(true);
        }
    }

    /// <summary>
    /// Loads the selected tower into the mutate manager as tower one, together with its level,
    /// before opening its panel.
    /// </summary>
    public void MutateTower()
    {
        ControlPanel(false);

        mutateManager.SetMutateTower(currPerformingObjectIndex, currPerformingObjectInstance, mutateTowerUIName);
        mutateManager.SetTowerOneLevel(level);
        mutateManager.SetTowerOneSelected(true);

        // While the mutate manager reports this status as true, PromptOutUI leaves the mutate
        // panel open.
        mutateManager.SetMutateStatue(true);
        mutateManager.ControlPanel(true);

        isMutating = true;

        if (tutorial != null) {
            tutorial.SetMutate(true);
        }
    }

    /// <summary>
    /// Only opens the prompt and records which instance it concerns. isDestroying stays true until
    /// SetTowerDestroyStatue(false), because PromptOutUI does not clear it.
    /// </summary>
    public void DestroyTower()
    {
        ControlPanel(false);

        confirmationManager.message.text = "Confirm Destroy Tower?";
        confirmationManager.SetInstance(currPerformingObjectInstance);
        confirmationManager.PromptOutUI(true);
        isDestroying = true;
    }

    /// <summary>
    /// First closes each sub-panel whose flag is set, then shows or hides this panel according to
    /// showUI and statue.
    /// </summary>
    public void PromptOutUI(bool showUI)
    {
        if (isBuilding)
        {
            shopManager.SetStatue(ShopManager.Statue.None);
            shopManager.PromptOutUI(false);

            isBuilding = false;
        }

        if (isEnhancing)
        {
            // Closing enhancement also hides the shop panel.
            shopManager.PromptOutUI(false);
            enhanceManager.ControlPanel(false);

            isEnhancing = false;
        }

        if (isMutating && !mutateManager.GetMutateStatue())
        {
            mutateManager.SetTowerOneSelected(false);
            mutateManager.SetTowerTwoSelected(false);

            // Clears the mutate selection so a stale tower is not carried into the next mutation.
            mutateManager.SetMutateTower(TowerManager.Tower.None, 0, null);

            mutateManager.ControlPanel(false);
            isMutating = false;
        }

        if (isDestroying) {
            confirmationManager.PromptOutUI(false);
        }

        if (showUI)
        {
            if (statue == Statue.ModifyTower)
            {
                // All children are switched on first and then filtered, so the child order in the
                // hierarchy matters. The abandoned tower (Tower.None) keeps only the last child.
                // Machine gun, inferno and aura hide child index 2.
                for (int i = 0; i < this.transform.childCount; i++)
                {
                    this.transform.GetChild(i).gameObject.SetActive(true);

                    if (currPerformingObjectIndex == TowerManager.Tower.None && i < this.transform.childCount - 1)
                    {
                        this.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    else if (TowerManager.Tower.TowerMachineGun == currPerformingObjectIndex || TowerManager.Tower.TowerInferno == currPerformingObjectIndex || TowerManager.Tower.TowerAura == currPerformingObjectIndex)
                    {
                        if (i == 2)
                        {
                            this.transform.GetChild(i).gameObject.SetActive(false);
                        }
                    }
                }

                // Clears any Confirm or Cancel left in the confirmation manager before the panel
                // reappears.
                confirmationManager.SetAction(Confirmation.Action.None);

                // Hiding and then showing places the panel at exactly one offset from its rest
                // position, whether or not it was already visible.
                ControlPanel(false);
                ControlPanel(true);

                // The label follows the same price table as UpgradeTower. Any other type,
                // including None, shows "$ 0".
                if (upgradePrice != null)
                {
                    switch (currPerformingObjectIndex)
                    {
                        case TowerManager.Tower.TowerArrow:
                            upgradePrice.GetComponent<Text>().text = "$ " + towerManager.towerArrowPrice;
                            break;
                        case TowerManager.Tower.TowerCannon:
                            upgradePrice.GetComponent<Text>().text = "$ " + towerManager.towerCannonPrice;
                            break;
                        case TowerManager.Tower.TowerLaser:
                            upgradePrice.GetComponent<Text>().text = "$ " + towerManager.towerLaserPrice;
                            break;
                        case TowerManager.Tower.TowerMachineGun:
                            upgradePrice.GetComponent<Text>().text = "$ " + (towerManager.towerArrowPrice + towerManager.towerCannonPrice);
                            break;
                        case TowerManager.Tower.TowerInferno:
                            upgradePrice.GetComponent<Text>().text = "$ " + (towerManager.towerLaserPrice + towerManager.towerCannonPrice);
                            break;
                        case TowerManager.Tower.TowerAura:
                            upgradePrice.GetComponent<Text>().text = "$ " + (towerManager.towerArrowPrice + towerManager.towerLaserPrice);
                            break;
                        default:
                            upgradePrice.GetComponent<Text>().text = "$ " + 0;
                            break;
                    }
                }
            }
            else if (statue == Statue.ModifyNode)
            {
                // For an empty node this panel is never shown, because BuildTower hides it and
                // opens the shop.
                BuildTower();
            }
        }
        else
        {
            // After a hide, statue is None, so PromptOutUI(true) shows nothing until SetStatue is
            // called again.
            statue = Statue.None;
            ControlPanel(false);
        }
    }

    /// <summary>
    /// The currency line appears only when reduceMoney is true, in red as "- 120", for example. The
    /// action line always appears in white at speed 2. Each object must carry a Notification
    /// component.
    /// </summary>
    private void PromptOutNotification(string notice, bool reduceMoney, float currency)
    {
        if (currencyNotification != null && reduceMoney)
        {
            currencyNotification.GetComponent<Notification>().SetText("- " + currency);
            currencyNotification.GetComponent<Notification>().SetColor(1f, 0f, 0f);
        }

        if (actionNotification != null)
        {
            actionNotification.GetComponent<Notification>().SetText(notice);
            actionNotification.GetComponent<Notification>().SetColor(1f, 1f, 1f);
            actionNotification.GetComponent<Notification>().SetSpeed(2f);
        }
    }

    public bool ShowingUI()
    {
        return isShowing;
    }

    public void SetPerformingObjectInstance(int instance)
    {
        currPerformingObjectInstance = instance;
    }

    public int GetPerformingObjectInstance()
    {
        return currPerformingObjectInstance;
    }

    public void SetPerformingTowerIndex(TowerManager.Tower index)
    {
        currPerformingObjectIndex = index;
    }

    public TowerManager.Tower GetPerformingTowerIndex()
    {
        return currPerformingObjectIndex;
    }

    public void SetPerformingObjectPosition(Vector3 position)
    {
        currPerformingObjectPosition = position;
    }

    public Vector3 GetPerformingObjectPosition()
    {
        return currPerformingObjectPosition;
    }

    public void SetStatue(Statue statue)
    {
        this.statue = statue;
    }

    public Statue GetStatue()
    {
        return statue;
    }

    /// <summary>
    /// The upgrade and mutate paths use this value, so it must match the selected tower.
    /// </summary>
    public void SetLevel(int level) {
        this.level = level;
    }    

    public bool EnhancingTower() {
        return isEnhancing;
    }

    public void SetElementSocket(int[] socket) {
        elementSocket = socket;
    }

    public void SetMutateTowerUIName(string name)
    {
        mutateTowerUIName = name;
    }

    public bool GetTowerBuildStatue() {
        return isBuilding;
    }

    /// <summary>
    /// The only way in the code shown to clear isUpgrading.
    /// </summary>
    public void SetTowerUpgradeStatue(bool upgrade) {
        isUpgrading = upgrade;
    }

    public bool GetTowerUpgradeStatue() {
        return isUpgrading;
    }
    public bool GetTowerEnhanceStatue()
    {
        return isEnhancing;
    }

    public bool GetTowerMutateStatue()
    {
        return isMutating;
    }

    /// <summary>
    /// The only way in the code shown to clear isDestroying.
    /// </summary>
    public void SetTowerDestroyStatue(bool destroy)
    {
        isDestroying = destroy;
    }

    public bool GetTowerDestroyStatue()
    {
        return isDestroying;
    }

    /// <summary>
    /// The two moves are exact opposites, so a show followed by a hide returns the panel to where
    /// it started. A call that would not change the state does nothing.
    /// </summary>
    private void ControlPanel(bool show)
    {
        if (isShowing && !show)
        {
            transform.position -= offset / resolutionOffset.y * Screen.height;
            isShowing = false;
        }
        else if(!isShowing && show)
        {
            transform.position += offset / resolutionOffset.y * Screen.height;
            isShowing = true;
        }
    }
}
