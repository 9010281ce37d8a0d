/*
 * Turns shop button presses into build or enhance selections, and moves the shop panel on and off
 * screen. Each Purchase method compares PlayerStatue.currency with the item's price. On success it
 * hands the prefab, enum value, offset and price to TowerManager or ElementManager through their
 * setters, then raises that manager's building or enhancing flag. The Create methods do the same
 * with price 0 and no gold check. Other code sets the statue field through SetStatue, and it
 * decides which child panels PromptOutUI hides. Methods here write confirm and isPurchasing, and
 * other code reads them back through the getters.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first ShopManager to wake; a later duplicate leaves it pointing at the first one.
    /// </summary>
    public static ShopManager instance;
    /// <summary>
    /// These manager references are cached once in Start from each class's static instance and are
    /// never refreshed afterwards.
    /// </summary>
    ActionManager actionManager;
    TowerManager towerManager;
    ElementManager elementManager;
    SoundManager soundManager;
    Tutorial tutorial;

    // Notification
    public float notificationTimer = 3;
    /// <summary>
    /// When this is null, a purchase still goes through but shows no message, and the no-gold sound
    /// is not played either, because the sound sits inside the same null check.
    /// </summary>
    public GameObject notification;

    // Sound
    private AudioSource audioSource;

    [Header("UI Setting")]
    private Statue statue = Statue.None;
    /// <summary>
    /// After each show this reads None until CancelAction or ConfirmAction runs.
    /// </summary>
    private Confirm confirm = Confirm.None;
    /// <summary>
    /// Panel shift in reference-resolution units; ControlPanel scales it by Screen.height /
    /// resolutionOffset.y before applying it.
    /// </summary>
    public Vector3 offset;
    public Vector2 resolutionOffset;
    /// <summary>
    /// True while the panel sits in its shown position; it guards ControlPanel so the shift is
    /// never applied twice in the same direction.
    /// </summary>
    private bool isShowing = false;
    /// <summary>
    /// Set true only by a successful arrow, cannon or laser purchase; nothing in this class sets it
    /// back, so other code resets it through SetPurchasing.
    /// </summary>
    private bool isPurchasing = false;

    public enum Statue 
    {
        None,

        Building,
        Enhancing
    }

    /// <summary>
    /// Answer recorded by CancelAction or ConfirmAction and read back through GetConfirm.
    /// </summary>
    public enum Confirm 
    {
        None,

        Confirm,
        Cancel
    }

    // Mono Start Here

    void Awake()
    {   // Instance
        // A second copy logs and returns without replacing instance, but it stays in the scene as
        // a working component.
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
        // Unity runs Awake on every object active at scene load before any Start, so the other
        // managers have registered their instances by this point.
        actionManager = ActionManager.instance;
        towerManager = TowerManager.instance;
        elementManager = ElementManager.instance;
        soundManager = SoundManager.instance;
        tutorial = Tutorial.instance;

        // Sound
        audioSource = GetComponent<AudioSource>();
        // The clip is fixed once here, so every audioSource.Play in this class plays the no-gold
        // sound, at the volume read from SoundManager at that moment.
        audioSource.clip = soundManager.noGoldPerformFunction;
    }

    // Update is called once per frame
    void Update()
    {
    }

    // Mono Finish Here

    public void CancelAction() 
    {
        // Both answers close the prompt the same way; only the recorded confirm value differs.
        confirm = Confirm.Cancel;

        towerManager.SetTowerIsBuilding(false);
        actionManager.PromptOutUI(false);
    }

    public void ConfirmAction() 
    {
        confirm = Confirm.Confirm;

        towerManager.SetTowerIsBuilding(false);
        actionManager.PromptOutUI(false);
    }

    /// <summary>
    /// Sets the default tower at no price and with no gold check, and leaves isPurchasing unchanged.
    /// </summary>
    public void CreateAbandonedTower() 
    {   // Default State
        towerManager.SetTowerToBuild(towerManager.towerAbandoned);
        towerManager.SetTowerToBuildIndex(TowerManager.Tower.None);
        towerManager.SetTowerOffset(towerManager.towerAbandonedOffset);
        towerManager.SetTowerPrice(0);

        towerManager.SetTowerIsBuilding(true);
    }

    public void PurchaseArrowTower() 
    {
        // The test uses >=, so a player holding exactly the price, for example 50 gold for a 50
        // gold tower, may buy it. No gold is taken here; the price only travels to TowerManager
        // through SetTowerPrice.
        if (PlayerStatue.currency >= towerManager.towerArrowPrice)
        {
            towerManager.SetTowerToBuild(towerManager.towerArrow);
            towerManager.SetTowerToBuildIndex(TowerManager.Tower.TowerArrow);
            towerManager.SetTowerOffset(towerManager.towerArrowOffset);
            towerManager.SetTowerPrice(towerManager.towerArrowPrice);

            // Raised last, once the prefab, index, offset and price are all in place for
            // TowerManager.
            towerManager.SetTowerIsBuilding(true);

            if (notification != null)
            {
                // GetComponent is looked up again on each of these calls; the Notification
                // component must sit on the same GameObject as the notification field.
                notification.GetComponent<Notification>().SetText("Arrow Tower Selected");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);
            }

            // Only the success branch marks a purchase in progress; a failed attempt leaves the
            // previous value as it was.
            isPurchasing = true;
        }
        else 
        {
            // Post Notification
            if (notification != null) 
            {
                notification.GetComponent<Notification>().SetText("No Enought Gold To Purchase");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);

                // Sound
                audioSource.volume = soundManager.GetSoundVolume();
                // Volume is read again on every failed attempt, so a change made in the settings
                // menu applies to the next play.
                audioSource.Play();
            }
        }
    }

    public void PurchaseCannonTower()
    {
        // Same flow as PurchaseArrowTower, using the cannon's prefab, offset and price.
        if (PlayerStatue.currency >= towerManager.towerCannonPrice)
        {
            towerManager.SetTowerToBuild(towerManager.towerCannon);
            towerManager.SetTowerToBuildIndex(TowerManager.Tower.TowerCannon);
            towerManager.SetTowerOffset(towerManager.towerCannonOffset);
            towerManager.SetTowerPrice(towerManager.towerCannonPrice);

            towerManager.SetTowerIsBuilding(true);

            if (notification != null) 
            {
                notification.GetComponent<Notification>().SetText("Cannon Tower Selected");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);
            }

            isPurchasing = true;
        }
        else
        {
            // Post Notification
            if (notification != null)
            {
                notification.GetComponent<Notification>().SetText("No Enought Gold To Purchase");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);

                // Sound
                audioSource.volume = soundManager.GetSoundVolume();
                audioSource.Play();
            }
        }
    }

    public void PurchaseLaserTower()
    {
        // Same flow as PurchaseArrowTower, using the laser's prefab, offset and price.
        if (PlayerStatue.currency >= towerManager.towerLaserPrice)
        {
            towerManager.SetTowerToBuild(towerManager.towerLaser);
            towerManager.SetTowerToBuildIndex(TowerManager.Tower.TowerLaser);
            towerManager.SetTowerOffset(towerManager.towerLaserOffset);
            towerManager.SetTowerPrice(towerManager.towerLaserPrice);

            towerManager.SetTowerIsBuilding(true);

            if (notification != null) 
            {
                notification.GetComponent<Notification>().SetText("Laser Tower Selected");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);
            }

            isPurchasing = true;
        }
        else
        {
            // Post Notification
            if (notification != null)
            {
                notification.GetComponent<Notification>().SetText("No Enought Gold To Purchase");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);

                // Sound
                audioSource.volume = soundManager.GetSoundVolume();
                audioSource.Play();
            }
        }
    }

    /// <summary>
    /// Unlike the Purchase methods, the Create methods skip the gold check, set price 0, post no
    /// notification and leave isPurchasing alone.
    /// </summary>
    public void CreateMachineGunTower() 
    {
        towerManager.SetTowerToBuild(towerManager.towerMachineGun);
        towerManager.SetTowerToBuildIndex(TowerManager.Tower.TowerMachineGun);
        towerManager.SetTowerOffset(towerManager.towerMachineGunOffset);
        towerManager.SetTowerPrice(0);

        towerManager.SetTowerIsBuilding(true);
    }

    public void CreateInfernoTower()
    {
        towerManager.SetTowerToBuild(towerManager.towerInferno);
        towerManager.SetTowerToBuildIndex(TowerManager.Tower.TowerInferno);
        towerManager.SetTowerOffset(towerManager.towerInfernoOffset);
        towerManager.SetTowerPrice(0);

        towerManager.SetTowerIsBuilding(true);
    }

    public void CreateAuraTower()
    {
        towerManager.SetTowerToBuild(towerManager.towerAura);
        towerManager.SetTowerToBuildIndex(TowerManager.Tower.TowerAura);
        towerManager.SetTowerOffset(towerManager.towerAuraOffset);
        towerManager.SetTowerPrice(0);

        towerManager.SetTowerIsBuilding(true);
    }

    public void PurchaseNoneElement()
    {
        // Selects no element: a null element with index None. It still raises the enhancing flag,
        // with no gold check.
        elementManager.SetElementToEnhance(null);
        elementManager.SetElementToEnhanceIndex(ElementManager.Element.None);

        elementManager.SetElementIsEnhancing(true);
    }

    public void PurchaseFireElement()
    {
        // Same >= gold test as the towers, against elementFirePrice; element purchases never touch
        // isPurchasing.
        if (PlayerStatue.currency >= elementManager.elementFirePrice)
        {
            elementManager.SetElementToEnhance(elementManager.elementFire);
            elementManager.SetElementToEnhanceIndex(ElementManager.Element.Fire);

            elementManager.SetElementIsEnhancing(true);

            // Post Notification
            if (notification != null)
            {
                notification.GetComponent<Notification>().SetText("Fire Element Selected");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);
            }

            if (tutorial != null) 
            {
                // The tutorial is optional; when present it is told an enhancement was selected,
                // and only from the success branch.
                tutorial.SetEnhance(true);
            }
        }
        else
        {
            // Post Notification
            if (notification != null)
            {
                notification.GetComponent<Notification>().SetText("No Enought Gold To Purchase");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);

                // Sound
                audioSource.volume = soundManager.GetSoundVolume();
                audioSource.Play();
            }
        }
    }

    public void PurchaseWaterElement()
    {
        // Same flow as PurchaseFireElement, using the water element and its price.
        if (PlayerStatue.currency >= elementManager.elementWaterPrice)
        {
            elementManager.SetElementToEnhance(elementManager.elementWater);
            elementManager.SetElementToEnhanceIndex(ElementManager.Element.Water);

            elementManager.SetElementIsEnhancing(true);

            // Post Notification
            if (notification != null)
            {
                notification.GetComponent<Notification>().SetText("Water Element Selected");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);
            }

            if (tutorial != null)
            {
                tutorial.SetEnhance(true);
            }
        }
        else
        {
            // Post Notification
            if (notification != null)
            {
                notification.GetComponent<Notification>().SetText("No Enought Gold To Purchase");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);

                // Sound
                audioSource.volume = soundManager.GetSoundVolume();
                audioSource.Play();
            }
        }
    }

    public void PurchaseLightningElement()
    {
        // Same flow as PurchaseFireElement, using the lightning element and its price.
        if (PlayerStatue.currency >= elementManager.elementLightningPrice)
        {
            elementManager.SetElementToEnhance(elementManager.elementLightning);
            elementManager.SetElementToEnhanceIndex(ElementManager.Element.Lightning);

            elementManager.SetElementIsEnhancing(true);

            // Post Notification
            if (notification != null)
            {
                notification.GetComponent<Notification>().SetText("Lightning Element Selected");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);
            }

            if (tutorial != null)
            {
                tutorial.SetEnhance(true);
            }
        }
        else
        {
            // Post Notification
            if (notification != null)
            {
                notification.GetComponent<Notification>().SetText("No Enought Gold To Purchase");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);

                // Sound
                audioSource.volume = soundManager.GetSoundVolume();
                audioSource.Play();
            }
        }
    }

    public void PurchaseEarthElement()
    {
        // Same flow as PurchaseFireElement, using the earth element and its price.
        if (PlayerStatue.currency >= elementManager.elementEarthPrice)
        {
            elementManager.SetElementToEnhance(elementManager.elementEarth);
            elementManager.SetElementToEnhanceIndex(ElementManager.Element.Earth);

            elementManager.SetElementIsEnhancing(true);

            // Post Notification
            if (notification != null)
            {
                notification.GetComponent<Notification>().SetText("Earth Element Selected");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);
            }

            if (tutorial != null)
            {
                tutorial.SetEnhance(true);
            }
        }
        else
        {
            // Post Notification
            if (notification != null)
            {
                notification.GetComponent<Notification>().SetText("No Enought Gold To Purchase");
                notification.GetComponent<Notification>().SetColor(1, 1, 1);
                notification.GetComponent<Notification>().SetSpeed(notificationTimer);

                // Sound
                audioSource.volume = soundManager.GetSoundVolume();
                audioSource.Play();
            }
        }
    }

    // Setter And Getter

    public void PromptOutUI(bool showUI)
    {
        // Showing rebuilds the visible children from scratch. Every child is switched on first so
        // panels hidden under an earlier statue come back, then the ones matching the current
        // statue are switched off.
        if (showUI)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                //Get the Child GameObejct attached to this 
                transform.GetChild(i).gameObject.SetActive(true);
                //Disable the Child GameObject 
                if(statue == Statue.Building && transform.GetChild(i).gameObject.layer == 22) 
                { 
                    transform.GetChild(i).gameObject.SetActive(false);
                } 
                else if(statue == Statue.Enhancing && transform.GetChild(i).gameObject.layer == 21) 
                { 
                    transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            confirm = Confirm.None;
            // The hide-then-show pair leaves the panel shifted exactly once, whatever isShowing
            // was. If the panel is already shown, the two moves cancel; if it is hidden, only the
            // second one moves it.
            ControlPanel(false);
            ControlPanel(true);
        }
        else
        {
            // Clearing the mode means a later show without a new SetStatue displays every child.
            statue = Statue.None;
            ControlPanel(false);
        }
    }

    private void ControlPanel(bool show)
    {
        // Worked example: offset (0, 300, 0), resolutionOffset.y 1080 and a 720-pixel screen give
        // a shift of (0, 200, 0). The hide branch subtracts the same expression, computed with the
        // current Screen.height.
        if (isShowing && !show)
        {
            transform.position -= offset / resolutionOffset.y * Screen.height;

            isShowing = false;
        }
        else if (!isShowing && show)
        {
            transform.position += offset / resolutionOffset.y * Screen.height;

            isShowing = true;
        }
    }

    public void SetStatue(Statue statue) { this.statue = statue; }

    public Statue GetStatue() {  return statue; }

    public void SetConfirm(Confirm confirm) { this.confirm = confirm; }

    public Confirm GetConfirm() { return confirm; }

    public void SetPurchasing(bool isPurchasing) { this.isPurchasing = isPurchasing; }

    public bool GetPurchasing() { return isPurchasing; }
}
