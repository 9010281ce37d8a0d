/*
 * Runs one placed tower in a Unity scene. Each frame it reads shared flags from ActionManager,
 * EnhanceManager, MutateManager and Confirmation to finish an upgrade, element enhancement,
 * mutation or sale, then attacks with bullets, a laser beam or a buff aura when allowed. Selection
 * starts in OnMouseDown, which writes this tower's instance id, level and sockets into
 * ActionManager; Update applies a manager's result only when the stored instance id matches its
 * own. The elementSocket array drives the bonuses: AvailableSocket counts filled slots,
 * CurrentElement turns them into range, rate or damage bonuses, and ElementEffect turns them into
 * enemy status effects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The NavMeshObstacle is required because its enabled flag decides whether a click selects the
/// tower and whether ModifyNode mode hides the circle. The LineRenderer on the tower draws the
/// range circle, while the laser gets its own renderer on a child object.
/// </summary>
[RequireComponent(typeof(UnityEngine.AI.NavMeshObstacle))]
[RequireComponent(typeof(LineRenderer))]
public class Tower : MonoBehaviour
{
    /* Elements Calculation
     * Fire(1) + Water(2) = Negative Push Back (Water Wall)
     * Lightning(3) + Earth(4) = Ignore Enemy Armor Befire Calculating Bullet Damange (Ice Ball)
     * Fire(1) + Earth(4) = Poisoning (Slow Damage Effect) (Fragment Bomb)
     * Water(2) + Earth(4) = HP Reduced By Enemy Current MaxHP (Fast Damage Effect) (Deep Ice Wall)
     * Single Earth(4) = Bonus Percentage of Damage
     * Lightning(3) + Water(2) = Magnetic: Speed Increase Bonus Percentage of Rate Of Fire
     * Lightning(3) + Fire(1) = Radiation: Range Increase Bonus Percentage of Fire Range
     */
    private TowerManager towerManager;
    private ElementManager elementManager;
    private ActionManager actionManager;
    private EnhanceManager enhanceManager;
    private MutateManager mutateManager;
    private SoundManager soundManager;
    private Tutorial tutorial;

    /// <summary>
    /// Shared by every tower. mutateCount counts towers that have finished their part of a
    /// cancelled or consumed mutation. When it reaches totalMutateTowerSelected, which this class
    /// reads but never sets, the tower that got there resets the mutation state and puts the count
    /// back to 0.
    /// </summary>
    public static int mutateCount = 0, totalMutateTowerSelected;

    private Confirmation confirmationManager;
    [HideInInspector]
    public LineRenderer lineRenderer;
    [HideInInspector]
    public GameObject laserRenderer;
    private AudioSource audioSource;

    public GameObject levelUpEffect;

    [Header("Tower Structure")]
    public bool partNeedToRotate;
    public Transform partToRotate;
    
    [Header("Tower Attributes")]
    public TargetNumber target;
    public float fireRange;
    public float circlePositionY;
    /// <summary>
    /// Running damage against the current laser target. Each tick adds that tick's damage and
    /// subtracts the whole sum from the enemy, so at 1.4 per tick the target loses 1.4, then 2.8,
    /// then 4.2. It goes back to 0 when the laser picks a new target.
    /// </summary>
    private float totalDamage;
    /// <summary>
    /// Damage bonus fraction written by nearby aura towers through SetBuffLevel. Update clears it
    /// at the end of every frame, so it lasts only while an aura keeps writing it.
    /// </summary>
    private float buff;
    /// <summary>
    /// Child count taken in Start. Element_Object-tagged children past this index are the element
    /// visuals that enhancement removes and re-creates.
    /// </summary>
    private int defaultChildCount;
    /// <summary>
    /// Transform instance id, compared with the ids stored in ActionManager and MutateManager to
    /// tell whether a shared result is meant for this tower.
    /// </summary>
    private int myInstance;
    private TowerManager.Tower myIndex;
    /// <summary>
    /// canAttack is set from outside through SetTowerCanAttack and gates all attacks. isPerforming
    /// marks the tower as selected or taking part in an action. isMutating keeps it selected during
    /// a mutation even when ActionManager stores another instance id.
    /// </summary>
    private bool canAttack, isPerforming, isMutating;

    [Header("Bullet Attributes")]
    public bool isUsingBullet;
    public Transform firePoint;
    public GameObject towerBullet;

    [Header("Inferno Attributes")]
    public bool isUsingInferno;
    public GameObject laserImpactEffect;

    [Header("Aura Attributes")]
    public bool isAura;
    public GameObject buffEffect;

    public float rotateSpeed = 20f;
    public float damage = 1f;
    public float bonusDamageByLevel = 0.2f;
    public float circlelineWidth = 0.1f;
    private int circleVertexCount = 50;

    [Range(0, 1)]
    public float returnGold = 0.1f;

    public float fireSpeed = 10f;
    public float fireRate = 1f;
    /// <summary>
    /// Seconds until the next shot or laser damage tick. It counts down only while the tower can
    /// attack, because only the attack methods decrease it.
    /// </summary>
    private float fireCountDown = 0.1f;

    public float laserWidth = 0.1f;
    private float particleLifeTime = 0.25f;

    [Range(0,1)]
    public float auraPercentage = 0.1f;

    public Vector3 elementOffset;
    /// <summary>
    /// One int per socket, sized in Start from the enhance manager's child count. -1 is a locked
    /// socket, 0 is an unlocked empty one (as set by UpdateSocket), and other values are element
    /// ids. Enhancement replaces this field with the array EnhanceManager returns.
    /// </summary>
    private int[] elementSocket;
    [Header("Element Attributes")]
    [Range(0,4)]
    public int socketNumber = 2;
    [Range(0, 1)]
    public float elementBonusDamagePercentage = 0.25f;
    [Range(0, 1)]
    public float elementBonusSpeedPercentage = 0.15f;
    public float elementBonusRangePercentage = 0.1f;
    
    /// <summary>
    /// Set for one laser tick by ElementEffect when the sockets hold a Lightning and Earth pair,
    /// and cleared at the end of that same tick in AttackLaser.
    /// </summary>
    private bool isIgnoreArmor;

    [Header("Enemy Attributes")]
    public LayerMask visibleEnemyMask;
    /// <summary>
    /// Refilled each frame by the attack and aura methods with the transforms found in range. The
    /// aura fills it with towers rather than enemies.
    /// </summary>
    private List<Transform> enemiesList = new List<Transform>();
    /// <summary>
    /// Kept while it is still among the colliders in range, otherwise replaced by the first one
    /// found. It is also the point the rotating part turns toward.
    /// </summary>
    private Transform prevTarget;

    [Header("Level UI")]
    public int totalLevel = 5;
    public Texture level1, level2, level3, level4, level5;
    /// <summary>
    /// Starts at 1. Upgrades raise it, and UpdateSocket unlocks socket 0 at level 3 and socket 1 at
    /// level 5.
    /// </summary>
    private int level = 1;
    private Transform level_Image;
    private GameObject notification;

    /// <summary>
    /// Builds both renderers before Start. SetupCircle runs here while elementSocket is still null,
    /// so AvailableSocket returns 0 and the circle is drawn at the base range.
    /// </summary>
    private void Awake()
    {
        lineRenderer = gameObject.GetComponent<LineRenderer>();

        laserRenderer = new GameObject();
        laserRenderer.name = "Laser";
        laserRenderer.transform.SetParent(transform);
        laserRenderer.AddComponent<LineRenderer>();

        // This must be a direct child with exactly this name, because Start and the upgrade code
        // set the level texture on its first child.
        level_Image = transform.Find("Tower_Level_UI");
        SetupCircle();
        SetupLaser();
    }

    /// <summary>
    /// Caches the manager singletons. A manager whose instance is still null at this point stays
    /// null for this tower; only Tutorial is checked for null before use.
    /// </summary>
    private void Start()
    {
        towerManager = TowerManager.instance;
        elementManager = ElementManager.instance;
        actionManager = ActionManager.instance;
        enhanceManager = EnhanceManager.instance;
        mutateManager = MutateManager.instance;
        confirmationManager = Confirmation.instance;
        soundManager = SoundManager.instance;
        tutorial = Tutorial.instance;
        notification = GameObject.FindGameObjectWithTag("Currency_Notification");

        myInstance = transform.GetInstanceID();
        defaultChildCount = transform.childCount;
        // The socket count follows the enhance manager's child count, and every socket starts
        // locked at -1, so AvailableSocket returns 0 until an upgrade or enhancement.
        elementSocket = new int[enhanceManager.transform.childCount];

        for (int i = 0; i < elementSocket.Length; i++)
        {
            elementSocket[i] = -1;
        }
        laserRenderer.SetActive(false);

        // myIndex is not None only if SetTowerIndex was called between Instantiate and this Start;
        // otherwise the level badge is left as it is.
        if (myIndex != TowerManager.Tower.None)
        {
            level_Image.gameObject.SetActive(true);
            level_Image.GetChild(0).GetComponent<RawImage>().texture = level1;
        }

        audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        // Nothing below runs while the game is paused, so fire countdowns and the buff reset stop
        // as well.
        if (!PlayerStatue.isPausing)
        {
            if (isPerforming)
            {
                // The upgrade flag is global. The instance check lets only the selected tower take
                // it, and clearing the flag right afterwards stops the level from rising again
                // next frame.
                if (actionManager.GetTowerUpgradeStatue() && actionManager.GetPerformingObjectInstance() == myInstance)
                {
                    // Level rises before UpdateSocket runs, so reaching 3 or 5 here unlocks a
                    // socket on the same frame.
                    level++;
                    UpdateSocket();
                    actionManager.SetTowerUpgradeStatue(false);

                    switch (level)
                    {
                        case 1:
                            level_Image.GetChild(0).GetComponent<RawImage>().texture = level1;
                            audioSource.clip = soundManager.upgradeCompleted;
                            audioSource.volume = soundManager.GetSoundVolume();
                            audioSource.Play();
                            break;
                        case 2:
                            level_Image.GetChild(0).GetComponent<RawImage>().texture = level2;
                            audioSource.clip = soundManager.upgradeCompleted;
                            audioSource.volume = soundManager.GetSoundVolume();
                            audioSource.Play();
                            break;
                        case 3:
                            level_Image.GetChild(0).GetComponent<RawImage>().texture = level3;
                            audioSource.clip = soundManager.upgradeCompleted;
                            audioSource.volume = soundManager.GetSoundVolume();
                            audioSource.Play();
                            if (tutorial != null)
                            {
                                tutorial.SetLevel(true);
                            }
                            break;
                        case 4:
                            level_Image.GetChild(0).GetComponent<RawImage>().texture = level4;
                            audioSource.clip = soundManager.upgradeCompleted;
                            audioSource.volume = soundManager.GetSoundVolume();
                            audioSource.Play();
                            break;
                        case 5:
                            level_Image.GetChild(0).GetComponent<RawImage>().texture = level5;
                            audioSource.clip = soundManager.upgradeCompleted;
                            audioSource.volume = soundManager.GetSoundVolume();
                            audioSource.Play();
                            break;
                    }

                    // The effect is lowered by half of (y - 1), so a tower at y = 3 gets it at y =
                    // 2. It is turned -90 degrees about x and removed after one second.
                    GameObject clone = Instantiate(levelUpEffect, transform.position, transform.rotation);
                    clone.transform.position -= new Vector3(0, (transform.position.y - 1) / 2, 0);
                    clone.transform.Rotate(new Vector3(-90f, 0, 0));
                    Destroy(clone, 1f);
                }

                // Enhancement is finished when EnhanceManager's flag is set and ActionManager no
                // longer reports enhancing. Every selected tower reaches this point, but only the
                // one whose id matches applies the sockets; the others just drop their selection.
                if (enhanceManager.GetEnhanceStatue() && !actionManager.EnhancingTower())
                {
                    if (actionManager.GetPerformingObjectInstance() == myInstance)
                    {
                        elementSocket = enhanceManager.GetElementSocketStatue();

                        // Setting child.parent to null lowers childCount at once, which ends the
                        // loop. Destroy alone only takes effect at the end of the frame, so the
                        // count would not drop.
                        while (transform.childCount > defaultChildCount)
                        {
                            Transform child = transform.GetChild(defaultChildCount);
                            if (child.CompareTag("Element_Object"))
                            {
                                child.parent = null;
                                Destroy(child.gameObject);
                            }
                        }

                        // While Current Tower Is Performing Enhance
                        for (int i = 0; i < elementSocket.Length; i++)
                        {
                            // Only sockets 0 and 1 get a visual: socket 0 at +elementOffset.z and
                            // socket 1 mirrored at -elementOffset.z. Empty or locked values match
                            // no case and show nothing.
                            switch (elementSocket[i])
                            {
                                case (int)ElementManager.Element.Fire:
                                    if (i == 0)
                                    {
                                        GameObject afire = Instantiate(elementManager.elementFire, new Vector3(transform.position.x + elementOffset.x, transform.position.y + elementOffset.y, transform.position.z + elementOffset.z), Quaternion.identity);
                                        afire.transform.parent = transform;
                                    }
                                    else if (i == 1)
                                    {
                                        GameObject bfire = Instantiate(elementManager.elementFire, new Vector3(transform.position.x + elementOffset.x, transform.position.y + elementOffset.y, transform.position.z - elementOffset.z), Quaternion.identity);
                                        bfire.transform.parent = transform;
                                    }
                                    break;
                                case (int)ElementManager.Element.Water:
                                    if (i == 0)
                                    {
                                        GameObject awater = Instantiate(elementManager.elementWater, new Vector3(transform.position.x + elementOffset.x, transform.position.y + elementOffset.y, transform.position.z + elementOffset.z), Quaternion.identity);
                                        awater.transform.parent = transform;
                                    }
                                    else if (i == 1)
                                    {
                                        GameObject bwater = Instantiate(elementManager.elementWater, new Vector3(transform.position.x + elementOffset.x, transform.position.y + elementOffset.y, transform.position.z - elementOffset.z), Quaternion.identity);
                                        bwater.transform.parent = transform;
                                    }
                                    break;
                                case (int)ElementManager.Element.Lightning:
                                    if (i == 0)
                                    {
                                        GameObject alightning = Instantiate(elementManager.elementLightning, new Vector3(transform.position.x + elementOffset.x, transform.position.y + elementOffset.y, transform.position.z + elementOffset.z), Quaternion.identity);
                                        alightning.transform.parent = transform;
                                    }
                                    else if (i == 1)
                                    {
                                        GameObject blightning = Instantiate(elementManager.elementLightning, new Vector3(transform.position.x + elementOffset.x, transform.position.y + elementOffset.y, transform.position.z - elementOffset.z), Quaternion.identity);
                                        blightning.transform.parent = transform;
                                    }
                                    break;
                                case (int)ElementManager.Element.Earth:
                                    if (i == 0)
                                    {
                                        GameObject aearth = Instantiate(elementManager.elementEarth, new Vector3(transform.position.x + elementOffset.x, transform.position.y + elementOffset.y, transform.position.z + elementOffset.z), Quaternion.identity);
                                        aearth.transform.parent = transform;
                                    }
                                    else if (i == 1)
                                    {
                                        GameObject bearth = Instantiate(elementManager.elementEarth, new Vector3(transform.position.x + elementOffset.x, transform.position.y + elementOffset.y, transform.position.z - elementOffset.z), Quaternion.identity);
                                        bearth.transform.parent = transform;
                                    }
                                    break;
                            }
                        }

                        // Clears the enhance flag and the shared selection so another tower can be
                        // chosen, then deselects this one.
                        enhanceManager.SetEnhanceStatue(false);
                        // Reset All Actions
                        actionManager.SetPerformingObjectInstance(0);
                        actionManager.SetPerformingTowerIndex(TowerManager.Tower.None);
                        actionManager.SetStatue(ActionManager.Statue.None);
                        isPerforming = false;


                        audioSource.clip = soundManager.enhanceCompleted;
                        audioSource.volume = soundManager.GetSoundVolume();
                        audioSource.Play();
                    }
                    else
                    {
                        // While Other Tower Is Performing Enhance
                        isPerforming = false;
                        Debug.Log(myInstance + " Not My Enhancement");
                    }
                }

                // A mutation is active, but this tower is neither of the two chosen towers, so it
                // leaves the action.
                if (actionManager.GetTowerMutateStatue() && mutateManager.GetTowerOneInstance() != myInstance
                    && mutateManager.GetTowerTwoInstance() != myInstance)
                {
                    Debug.Log("This Tower Mutation was Cancelled");
                    isPerforming = false;
                    isMutating = false;
                }
                else if (!mutateManager.GetMutateStatue() && actionManager.GetTowerMutateStatue())
                {
                    // The mutation was cancelled. Each tower taking part hides its circle and adds
                    // one to the shared mutateCount. The tower that brings the count to
                    // totalMutateTowerSelected resets MutateManager and ActionManager, so the
                    // reset happens once per cancel.
                    Debug.Log("Mutation Action is Cancalled");
                    isPerforming = false;
                    isMutating = false;
                    lineRenderer.enabled = false;
                    mutateCount++;
                    if (mutateCount >= totalMutateTowerSelected)
                    {
                        mutateManager.SetMutateStatue(false);
                        mutateCount = 0;

                        actionManager.SetPerformingObjectInstance(0);
                        actionManager.SetPerformingTowerIndex(TowerManager.Tower.None);
                        actionManager.SetStatue(ActionManager.Statue.None);
                        actionManager.PromptOutUI(false);
                    }
                }

                bool destroyedByMutation = false;
                // The destroy flag also marks the two chosen mutation towers for removal. Each one
                // destroys itself and counts toward mutateCount, and the last one clears the
                // mutate state. destroyedByMutation stops the deselect check below from running
                // for such a tower.
                if (actionManager.GetTowerDestroyStatue())
                {
                    if (mutateManager.GetTowerOneInstance() == myInstance || mutateManager.GetTowerTwoInstance() == myInstance)
                    {
                        Destroy(gameObject);
                        
                        isPerforming = false;
                        isMutating = false;
                        mutateCount++;
                        if (mutateCount >= totalMutateTowerSelected)
                        {
                            mutateManager.SetMutateStatue(false);
                            actionManager.PromptOutUI(false);
                            mutateCount = 0;
                        }

                        destroyedByMutation = true;
                    }
                }

                // When no mutation is active and ActionManager holds no selected instance, this
                // tower deselects.
                if (!destroyedByMutation && !actionManager.GetTowerMutateStatue() && actionManager.GetPerformingObjectInstance() == 0)
                {
                    isPerforming = false;
                    lineRenderer.enabled = false;
                }

                // The same destroy flag, once a confirmation answer exists, means selling. Confirm
                // plays the sound, refunds gold and destroys the tower; Cancel only hides the
                // circle. Both close the UI.
                if (actionManager.GetTowerDestroyStatue())
                {
                    if (confirmationManager.GetAction() == Confirmation.Action.Confirm || confirmationManager.GetAction() == Confirmation.Action.Cancel)
                    {
                        actionManager.PromptOutUI(false);
                        isPerforming = false;

                        if (confirmationManager.GetAction() == Confirmation.Action.Confirm)
                        {
                            audioSource.clip = soundManager.destroyCompleted;
                            audioSource.volume = soundManager.GetSoundVolume();
                            audioSource.Play();
                            ReturnGold();
                            Destroy(gameObject);
                        }
                        else
                        {
                            lineRenderer.enabled = false;
                        }
                    }
                }
            }

            // Only one attack mode runs, checked in this order: bullet, inferno, aura.
            if (canAttack)
            {
                if (isUsingBullet)
                {
                    BulletAttack();
                }
                else if (isUsingInferno)
                {
                    InfernoAttack();
                }
                else if (isAura)
                {
                    AuraBoost();
                }

                // prevTarget stays set after the target leaves range, so the part keeps facing it
                // until a new target is picked.
                if (prevTarget != null && partNeedToRotate)
                {
                    Vector3 dir = prevTarget.position - transform.position;
                    Quaternion lookRotation = Quaternion.LookRotation(dir);
                    // Lerp moves rotateSpeed * deltaTime of the way each frame (20 * 0.016 is
                    // about 0.32). Only the yaw is kept, so the part turns flat.
                    Vector3 rotation = Quaternion.Lerp(partToRotate.rotation, lookRotation, rotateSpeed * Time.deltaTime).eulerAngles;
                    partToRotate.rotation = Quaternion.Euler(0, rotation.y, 0);
                }
            }

            // Entering node-modify mode deselects every tower, but the circle is hidden only for
            // towers whose NavMeshObstacle is enabled.
            if (actionManager.GetStatue() == ActionManager.Statue.ModifyNode)
            {
                isPerforming = false;

                if (gameObject.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled == true)
                {
                    lineRenderer.enabled = false;
                }
            }

            // Another object is now selected, so this tower deselects unless it is holding a
            // mutation choice. Its circle is hidden only while the mode is ModifyTower.
            if (actionManager.GetPerformingObjectInstance() != myInstance && !isMutating)
            {
                isPerforming = false;
                if (actionManager.GetStatue() == ActionManager.Statue.ModifyTower)
                {
                    lineRenderer.enabled = false;
                }
            }

            // An idle screen hides every tower's range circle.
            if (CameraController.screenIdle)
            {
                lineRenderer.enabled = false;
            }

            // The buff visual reads buff before it is cleared below.
            if (buffEffect != null)
            {
                if (buff > 0 && !buffEffect.activeInHierarchy)
                {
                    buffEffect.SetActive(true);
                }
                else if (buff <= 0 && buffEffect.activeInHierarchy)
                {
                    buffEffect.SetActive(false);
                }
            }
            // Cleared every frame, then set again by an aura tower's next SetBuffLevel. Leaving an
            // aura's range therefore drops the bonus within a frame.
            buff  = 0f;
            // Rebuilt every frame so a newly gained radiation bonus shows on the circle at once.
            SetupCircle();
        }
    }

    /// <summary>
    /// PleaseChooseOne matches neither branch in BulletAttack, so a bullet tower left on it never
    /// fires.
    /// </summary>
    public enum TargetNumber { PleaseChooseOne, SingleTarget, MultiTarget };
    private void BulletAttack()
    {
        enemiesList.Clear();

        bool isRadiation = CurrentElement(false, false, true);
        // Radiation, a Lightning and Fire pair, widens the search: fireRange 10 with a 0.1 bonus
        // searches 11 units.
        float fireRangeBonus = fireRange;
        if (isRadiation)
        {
            fireRangeBonus += fireRange * elementBonusRangePercentage;
        }
        Collider[] enemies = Physics.OverlapSphere(transform.position, fireRangeBonus, visibleEnemyMask);
        foreach (Collider enemy in enemies)
        {
            enemiesList.Add(enemy.transform);
        }

        // Fires only when something is in range and the countdown has run out. Otherwise the
        // countdown at the end of the method keeps dropping.
        if (enemiesList.Count > 0 && fireCountDown <= 0f)
        {
            if (target == TargetNumber.SingleTarget)
            {
                bool isMagnetic = CurrentElement(false, true, false);
                bool containTarget = false;

                // Keeps the current target while it is still in the overlap result, so the tower
                // does not switch targets every frame.
                for (int i = 0; i < enemiesList.Count; i++)
                {
                    if (enemiesList[i] == prevTarget)
                    {
                        containTarget = true;
                        break;
                    }
                }

                if (!containTarget)
                {
                    prevTarget = enemiesList[0];
                }

                GameObject bullet = Instantiate(towerBullet, firePoint.position, firePoint.rotation);
                Bullet targetBullet = bullet.GetComponent<Bullet>();
                if (targetBullet != null)
                {
                    bool isEarth = CurrentElement(true, false, false);
                    float currentDamage = damage;
                    // Damage is the base, plus bonusDamageByLevel per level above 1, plus the aura
                    // buff, plus the Earth bonus, each scaled from the base. For example, damage
                    // 1, level 3, bonus 0.2, buff 0.1 and Earth 0.25 give 1 + 0.4 + 0.1 + 0.25 =
                    // 1.75.
                    currentDamage += damage * (level - 1) * bonusDamageByLevel;
                    currentDamage += damage * buff;
                    if (isEarth)
                    {
                        currentDamage += damage * elementBonusDamagePercentage;
                    }
                    // Set Bullet var
                    targetBullet.SetDamage(currentDamage);
                    targetBullet.SetSpeed(fireSpeed);
                    targetBullet.SetElements(elementSocket);
                    targetBullet.Chase(prevTarget);
                }

                float currentFireRate = fireRate;
                // The wait between shots shrinks with level. fireRate / (totalLevel / 1.5) is the
                // full cut, scaled by (level - 1) / (totalLevel - 1). With fireRate 1 and
                // totalLevel 5 the full cut is 0.3, so level 3 waits 0.85 s and level 5 waits 0.7
                // s. Magnetic takes off another fireRate * elementBonusSpeedPercentage.
                currentFireRate -= (fireRate / (totalLevel / 1.5f)) * (level - 1) / (totalLevel - 1);
                if (isMagnetic)
                {
                    currentFireRate -= fireRate * elementBonusSpeedPercentage;
                }
                fireCountDown = currentFireRate;
            }
            else if (target == TargetNumber.MultiTarget)
            {
                // Fires one bullet with the same damage at every collider found. prevTarget is
                // still updated here only so the rotating part has something to face.
                bool isMagnetic = CurrentElement(false, true, false);
                bool containTarget = false;

                for (int i = 0; i < enemiesList.Count; i++)
                {
                    if (enemiesList[i] == prevTarget)
                    {
                        containTarget = true;
                        break;
                    }
                }

                if (!containTarget)
                {
                    prevTarget = enemiesList[0];
                }

                for (int i = 0; i < enemiesList.Count; i++)
                {
                    GameObject bullet = Instantiate(towerBullet, firePoint.position, firePoint.rotation);
                    Bullet targetBullet = bullet.GetComponent<Bullet>();
                    if (targetBullet != null)
                    {
                        bool isEarth = CurrentElement(true, false, false);
                        float currentDamage = damage;
                        currentDamage += damage * (level - 1) * bonusDamageByLevel;
                        currentDamage += damage * buff;
                        if (isEarth)
                        {
                            currentDamage += damage * elementBonusDamagePercentage;
                        }
                        // Set Bullet var
                        targetBullet.SetDamage(currentDamage);
                        targetBullet.SetSpeed(fireSpeed);
                        targetBullet.SetElements(elementSocket);
                        targetBullet.Chase(enemiesList[i]);
                    }
                }

                float currentFireRate = fireRate;
                currentFireRate -= (fireRate / (totalLevel / 1.5f)) * (level - 1) / (totalLevel - 1);
                if (isMagnetic)
                {
                    currentFireRate -= fireRate * elementBonusSpeedPercentage;
                }
                fireCountDown = currentFireRate;
            }
        }

        if (fireCountDown > 0f)
        {
            fireCountDown -= Time.deltaTime;
        }
    }

    private void InfernoAttack()
    {
        enemiesList.Clear();
        bool isRadiation = CurrentElement(false, false, true);
        float fireRangeBonus = fireRange;
        if (isRadiation)
        {
            fireRangeBonus += fireRange * elementBonusRangePercentage;
        }
        Collider[] enemies = Physics.OverlapSphere(transform.position, fireRangeBonus, visibleEnemyMask);
        foreach (Collider enemy in enemies)
        {
            enemiesList.Add(enemy.transform);
        }

        if (enemiesList.Count > 0)
        {
            // The laser object is switched off, then back on after AttackLaser, on each frame that
            // has a target. It stays off when nothing is in range.
            laserRenderer.SetActive(false);

            bool containTarget = false;

            for (int i = 0; i < enemiesList.Count; i++)
            {
                if (enemiesList[i] == prevTarget)
                {
                    containTarget = true;
                    break;
                }
            }

            // A new target restarts the ramp: totalDamage goes back to 0, so the previous target's
            // build-up does not carry over.
            if (!containTarget)
            {
                prevTarget = enemiesList[0];
                totalDamage = 0;
            }

            AttackLaser(prevTarget);
            laserRenderer.SetActive(true);
        }
        else
        {
            laserRenderer.SetActive(false);
        }

        // The beam is drawn every frame, while this countdown only paces the damage ticks inside
        // AttackLaser.
        if (fireCountDown > 0f)
        {
            fireCountDown -= Time.deltaTime;
        }
    }

    private void AuraBoost()
    {
        enemiesList.Clear();
        bool isRadiation = CurrentElement(false, false, true);
        float fireRangeBonus = fireRange;
        if (isRadiation)
        {
            fireRangeBonus += fireRange * elementBonusRangePercentage;
        }
        // The aura uses the same mask search, so it reaches only towers whose collider layers are
        // in visibleEnemyMask.
        Collider[] enemies = Physics.OverlapSphere(transform.position, fireRangeBonus, visibleEnemyMask);
        foreach (Collider enemy in enemies)
        {
            enemiesList.Add(enemy.transform);
        }

        for (int i = 0; i < enemiesList.Count; i++)
        {
            if (enemiesList[i].GetComponent<Tower>() != null)
            {
                // Each tower found gets level * auraPercentage as its buff; for example, level 3
                // with 0.1 gives 0.3. SetBuffLevel overwrites the value, so with several auras in
                // range the last one to run wins.
                enemiesList[i].GetComponent<Tower>().SetBuffLevel(level * auraPercentage);
            }
        }
    }

    private void OnMouseDown()
    {
        if (!PlayerStatue.isPausing)
        {
            // Clicks that land on UI, whether by mouse or by any current touch, are ignored so a
            // button press does not also select the tower beneath it.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            foreach (Touch touch in Input.touches)
            {
                if (IsPointerOverUIObject(touch))
                {
                    return;
                }
            }

            // No selection change is allowed while a confirmation or an enhancement is open.
            if (confirmationManager.GetPerformingConfirmation())
            {
                Debug.Log("Someone is performing confirmation");
                return;
            }

            if (actionManager.GetTowerEnhanceStatue())
            {
                Debug.Log("Some tower is enhancing");
                return;
            }

            // During a mutation, a click on a tower not already taking part makes it the second
            // tower. isMutating keeps Update from deselecting it even though ActionManager stores
            // another instance id.
            if (actionManager.GetTowerMutateStatue())
            {
                if (isPerforming)
                {
                    return;
                }
                mutateManager.SetTowerTwoLevel(level);
                mutateManager.SetTowerTwoSelected(true);
                mutateManager.SetMutateTower(myIndex, myInstance, "Second_Mutate_Tower");

                isMutating = true;
                isPerforming = true;
            }
            else if (isPerforming && !actionManager.GetTowerBuildStatue() && !actionManager.GetTowerEnhanceStatue()
                && !actionManager.GetTowerMutateStatue() && !actionManager.GetTowerDestroyStatue())
            {
                // Clicking the selected tower again, with no action running, deselects it and
                // clears every selection field in ActionManager.
                lineRenderer.enabled = false;

                actionManager.SetLevel(0);
                actionManager.SetPerformingObjectInstance(0);
                actionManager.SetPerformingTowerIndex(TowerManager.Tower.None);
                actionManager.SetMutateTowerUIName(null);
                actionManager.SetElementSocket(null);
                actionManager.SetTowerDestroyStatue(false);
                actionManager.SetStatue(ActionManager.Statue.None);
                actionManager.PromptOutUI(false);
                isPerforming = false;
            }
            else
            {
                // Otherwise the click selects this tower, but only when its NavMeshObstacle is
                // enabled. It shows the circle and stores level, instance id, tower kind and
                // sockets in ActionManager for the tower UI and later actions.
                if (gameObject.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled == true)
                {
                    lineRenderer.enabled = true;

                    actionManager.SetLevel(level);
                    actionManager.SetPerformingObjectInstance(myInstance);
                    actionManager.SetPerformingTowerIndex(myIndex);
                    actionManager.SetMutateTowerUIName("First_Mutate_Tower");
                    actionManager.SetElementSocket(elementSocket);
                    actionManager.SetTowerDestroyStatue(false);
                    isPerforming = true;
                    actionManager.SetStatue(ActionManager.Statue.ModifyTower);
                    actionManager.PromptOutUI(true);

                    if (tutorial != null)
                    {
                        tutorial.SetTower(true);
                    }
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Removes the laser object created in Awake together with the tower.
        if (laserRenderer != null)
        {
            Destroy(laserRenderer);
        }
    }

    /// <summary>
    /// Raycasts through all EventSystem raycasters at the touch position. Any hit, of whatever
    /// kind, counts as being over UI.
    /// </summary>
    private bool IsPointerOverUIObject(Touch touch)
    {
        List<RaycastResult> raycastResults = new List<RaycastResult>();
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(touch.position.x, touch.position.y);

        EventSystem.current.RaycastAll(eventDataCurrentPosition, raycastResults);

        return raycastResults.Count > 0;
    }
    
    /// <summary>
    /// Runs right after the level rises. Level 3 unlocks socket 0 and level 5 unlocks socket 1 by
    /// writing 0, which AvailableSocket still counts as empty; other levels leave the sockets
    /// unchanged.
    /// </summary>
    private void UpdateSocket()
    {
        switch (level)
        {
            case 3:
                elementSocket[0] = 0;
                break;
            case 5:
                elementSocket[1] = 0;
                break;
        }
    }

    /// <summary>
    /// The refund is the build price times level times returnGold, so an arrow tower priced 100 at
    /// level 3 with 0.1 returns 30. The last three kinds use the sum of two base prices, and kinds
    /// not listed, such as None, refund nothing.
    /// </summary>
    private void ReturnGold()
    {
        switch(myIndex)
        {
            case TowerManager.Tower.TowerArrow:
                PlayerStatue.currency += towerManager.towerArrowPrice * level * returnGold;
                PromptOutCurrencyNotification(towerManager.towerArrowPrice);
                break;
            case TowerManager.Tower.TowerCannon:
                PlayerStatue.currency += towerManager.towerCannonPrice * level * returnGold;
                PromptOutCurrencyNotification(towerManager.towerCannonPrice);
                break;
            case TowerManager.Tower.TowerLaser:
                PlayerStatue.currency += towerManager.towerLaserPrice * level * returnGold;
                PromptOutCurrencyNotification(towerManager.towerLaserPrice);
                break;
            case TowerManager.Tower.TowerMachineGun:
                PlayerStatue.currency += (towerManager.towerArrowPrice + towerManager.towerCannonPrice) * level * returnGold;
                PromptOutCurrencyNotification(towerManager.towerArrowPrice + towerManager.towerCannonPrice);
                break;
            case TowerManager.Tower.TowerInferno:
                PlayerStatue.currency += (towerManager.towerCannonPrice + towerManager.towerLaserPrice) * level * returnGold;
                PromptOutCurrencyNotification(towerManager.towerCannonPrice + towerManager.towerLaserPrice);
                break;
            case TowerManager.Tower.TowerAura:
                PlayerStatue.currency += (towerManager.towerArrowPrice + towerManager.towerLaserPrice) * level * returnGold;
                PromptOutCurrencyNotification(towerManager.towerArrowPrice + towerManager.towerLaserPrice);
                break;
        }
    }

    /// <summary>
    /// Shows in green the same amount ReturnGold adds, recomputed from the price passed in.
    /// </summary>
    private void PromptOutCurrencyNotification(float currency)
    {
        if (notification != null)
        {
            notification.GetComponent<Notification>().SetText("+ " + (currency * level * returnGold).ToString());
            notification.GetComponent<Notification>().SetColor(0, 1, 0);
        }
    }

    /// <summary>
    /// Sets the level directly without calling UpdateSocket, so no socket is unlocked and no effect
    /// plays.
    /// </summary>
    public void SetLevel(int level)
    {
        this.level = level;
    }

    public int GetLevel()
    {
        return level;
    }

    /// <summary>
    /// Attacks and the fire countdown run only while this is true.
    /// </summary>
    public void SetTowerCanAttack(bool attack)
    {
        this.canAttack = attack;
    }

    /// <summary>
    /// Call this before Start for the level badge to appear. It also selects the price ReturnGold
    /// uses.
    /// </summary>
    public void SetTowerIndex(TowerManager.Tower index)
    {
        myIndex = index;
    }

    public bool GetPerformStatue()
    {
        return isPerforming;
    }

    public bool GetMutateStatue()
    {
        return isMutating;
    }

    /// <summary>
    /// Overwrites rather than adds, and this tower's Update clears the value every frame.
    /// </summary>
    public void SetBuffLevel(float percentage)
    {
        buff = percentage;
    }

    public float GetBuffLevel()
    {
        return buff;
    }

    /// <summary>
    /// The radius is the base range divided by the tower's x scale (range 10 at scale 2 gives 5),
    /// plus a radiation bonus taken from the unscaled range. The 50 points are placed 2π/50 radians
    /// apart at height circlePositionY.
    /// </summary>
    private void SetupCircle()
    {
        bool isRadiation = CurrentElement(false, false, true);
        float fireRange = this.fireRange / transform.localScale.x;
        if (isRadiation)
        {
            fireRange += this.fireRange * elementBonusRangePercentage;
        }
        lineRenderer.widthMultiplier = circlelineWidth;
        float deltaTheta = 2 * Mathf.PI / circleVertexCount;
        float theta = 0f;
        lineRenderer.positionCount = circleVertexCount;
        for (int i = 0; i < lineRenderer.positionCount; i++)
        {
            Vector3 pos = new Vector3(fireRange * Mathf.Cos(theta), circlePositionY, fireRange * Mathf.Sin(theta));
            lineRenderer.SetPosition(i, pos);
            theta += deltaTheta;
        }
    }

    /// <summary>
    /// Sets up the beam renderer once: world-space endpoints so the positions from AttackLaser are
    /// scene positions, two points, and laserWidth as the width.
    /// </summary>
    private void SetupLaser()
    {
        laserRenderer.GetComponent<LineRenderer>().useWorldSpace = true;
        laserRenderer.GetComponent<LineRenderer>().material = null;
        laserRenderer.GetComponent<LineRenderer>().widthMultiplier = laserWidth;
        laserRenderer.GetComponent<LineRenderer>().positionCount = 2;
    }

    private void AttackLaser(Transform target)
    {
        // The beam endpoints and an impact effect are set on every call, which means every frame
        // with a target. The effect sits 0.5 units from the target toward the fire point and lives
        // particleLifeTime seconds.
        laserRenderer.GetComponent<LineRenderer>().SetPosition(0, firePoint.position);
        laserRenderer.GetComponent<LineRenderer>().SetPosition(1, target.position);
        Vector3 dir = firePoint.position - target.position;
        GameObject impact = Instantiate(laserImpactEffect, target.position + dir.normalized * 0.5f, Quaternion.identity);
        impact.transform.rotation = Quaternion.LookRotation(dir);
        Destroy(impact, particleLifeTime);

        // Damage is dealt only when the countdown is up. ElementEffect runs first so that a
        // Lightning and Earth pair sets isIgnoreArmor for this tick.
        if (fireCountDown <= 0f)
        {
            ElementEffect(target);

            bool isEarth = CurrentElement(true, false, false);
            bool isMagnetic = CurrentElement(false, true, false);
            float currentDamage = damage;
            currentDamage += damage * (level - 1) * bonusDamageByLevel;
            currentDamage += damage * buff;
            if (isEarth)
            {
                currentDamage += damage * elementBonusDamagePercentage;
            }

            // The tick adds to the running total, and the whole total is taken from the enemy's
            // HP. The enemy is destroyed once its HP is no longer above that total.
            totalDamage += currentDamage;
            if (!isIgnoreArmor)
            {
                if (target.GetComponent<Enemy>().GetHP() > totalDamage)
                {
                    target.GetComponent<Enemy>().SetHP(target.GetComponent<Enemy>().GetHP() - totalDamage);
                }
                else
                {
                    Destroy(target.gameObject);
                }
            }
            else
            {
                // With armor ignored, armor and HP are pooled. Armor 5, HP 20 and totalDamage 8
                // give 25 > 8 and 8 - 5 > 0, so HP becomes 17. A total that does not exceed the
                // armor leaves HP unchanged, and a total of 25 or more destroys the enemy.
                float sumHealth = target.GetComponent<Enemy>().GetArmor() + target.GetComponent<Enemy>().GetHP();
                if (sumHealth > totalDamage)
                {
                    if (totalDamage - target.GetComponent<Enemy>().GetArmor() > 0)
                    {
                        target.GetComponent<Enemy>().SetHP(sumHealth - totalDamage);
                    }
                }
                else
                {
                    Destroy(target.gameObject);
                }
            }

            // Uses the same level and Magnetic formula as the bullet wait in BulletAttack.
            float currentFireRate = fireRate;
            currentFireRate -= (fireRate / (totalLevel / 1.5f)) * (level - 1) / (totalLevel - 1);
            if (isMagnetic)
            {
                currentFireRate -= fireRate * elementBonusSpeedPercentage;
            }
            fireCountDown = currentFireRate;

            // Clears the armor-ignore flag so it applies only to the tick ElementEffect set it
            // for.
            isIgnoreArmor = false;
        }
    }

    /// <summary>
    /// One active element sets a single status on the enemy: Fire sets burning, Water slowing,
    /// Lightning stunning. Earth has no status here; its damage bonus comes through CurrentElement.
    /// Two active elements are checked as an unordered pair for push back, armor ignore, poison or
    /// HP reduction. Other pairs and any other count do nothing.
    /// </summary>
    public void ElementEffect(Transform target)
    {
        int availableSocketNumber = AvailableSocket();
        Enemy enemy = target.GetComponent<Enemy>();

        if(availableSocketNumber == 1)
        {
            for (int i = 0; i < elementSocket.Length; i++)
            {
                switch (elementSocket[i])
                {
                    case (int)ElementManager.Element.Fire:
                        enemy.SetBurning(true);
                        break;
                    case (int)ElementManager.Element.Water:
                        enemy.SetSlowing(true);
                        break;
                    case (int)ElementManager.Element.Lightning:
                        enemy.SetStunning(true);
                        break;
                }
            }
        }
        else if (availableSocketNumber == 2)
        {
            // Copies the non-empty socket values into a two-slot array so each pair can be tested
            // in either order. For example, sockets {4, 2} match the Water and Earth case.
            int[] set = new int[availableSocketNumber];
            int count = 0;
            foreach(int number in elementSocket)
            {
                if(number != (int)ElementManager.Element.None && number != -1)
                {
                    set[count++] = number;
                }
            }

            if(set[0] == (int)ElementManager.Element.Fire && set[1] == (int)ElementManager.Element.Water ||
                set[1] == (int)ElementManager.Element.Fire && set[0] == (int)ElementManager.Element.Water)
            {
                enemy.SetPushingBack(true);
            }
            else if(set[0] == (int)ElementManager.Element.Lightning && set[1] == (int)ElementManager.Element.Earth ||
                set[1] == (int)ElementManager.Element.Lightning && set[0] == (int)ElementManager.Element.Earth)
            {
                isIgnoreArmor = true;
            }
            else if(set[0] == (int)ElementManager.Element.Fire && set[1] == (int)ElementManager.Element.Earth ||
                set[1] == (int)ElementManager.Element.Fire && set[0] == (int)ElementManager.Element.Earth)
            {
                enemy.SetPoisoning(true);
            }
            else if(set[0] == (int)ElementManager.Element.Water && set[1] == (int)ElementManager.Element.Earth ||
                set[1] == (int)ElementManager.Element.Water && set[0] == (int)ElementManager.Element.Earth)
            {
                enemy.SetReducingHP(true);
            }
        }
    }

    /// <summary>
    /// Counts the sockets that hold an element, treating 0 and -1 as empty: {-1, -1} gives 0, {0,
    /// 3} gives 1 and {1, 4} gives 2. A null array, as during Awake, gives 0.
    /// </summary>
    public int AvailableSocket()
    {
        if(elementSocket == null)
        {
            return 0;
        }

        int availableNumber = elementSocket.Length;

        for (int i = 0; i < elementSocket.Length; i++)
        {
            if(elementSocket[i] == 0 || elementSocket[i] == -1)
            {
                availableNumber--;
            }
        }

        return availableNumber;
    }

    /// <summary>
    /// Each flag asks about one bonus, and the result is true only if that bonus is active: isEarth
    /// for a lone Earth element, isMagnetic for a Lightning and Water pair, isRadiation for a
    /// Lightning and Fire pair. Earth paired with anything gives no damage bonus, and counts other
    /// than 1 or 2 always return false.
    /// </summary>
    public bool CurrentElement(bool isEarth, bool isMagnetic, bool isRadiation)
    {
        int availableSocketNumber = AvailableSocket();

        if (availableSocketNumber == 1)
        {
            for (int i = 0; i < elementSocket.Length; i++)
            {
                if (elementSocket[i] == (int)ElementManager.Element.Earth && isEarth)
                {
                    return true;
                }
            }
        }
        else if (availableSocketNumber == 2)
        {
            int[] set = new int[availableSocketNumber];
            int count = 0;
            foreach (int number in elementSocket)
            {
                if (number != (int)ElementManager.Element.None && number != -1)
                {
                    set[count++] = number;
                }
            }

            if(set[0] == (int)ElementManager.Element.Lightning && set[1] == (int)ElementManager.Element.Water ||
                set[1] == (int)ElementManager.Element.Lightning && set[0] == (int)ElementManager.Element.Water)
            {
                if (isMagnetic)
                {
                    return true;
                }
            }

            if (set[0] == (int)ElementManager.Element.Lightning && set[1] == (int)ElementManager.Element.Fire ||
                set[1] == (int)ElementManager.Element.Lightning && set[0] == (int)ElementManager.Element.Fire)
            {
                if (isRadiation)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
