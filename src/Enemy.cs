/*
 * Drives one enemy from spawn to the player's base: it follows waypoints, takes timed element
 * effects and draws its HP bar. It costs lives when it reaches the end and pays gold when
 * destroyed any other way. SetPath, and SetOffset or SetMega if used, must come before Start,
 * which reads the path and the mega flag to set HP, speed and the first target. Layer 12 enemies
 * walk with a NavMeshAgent that re-paths every second, while layer 13 and mega enemies move
 * straight at each waypoint by Translate. Effect setters only raise a flag and a duration, and
 * ElementEffect applies them on a fixed tick; the audio source and its replay countdown are
 * static, shared by all enemies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Enemy : MonoBehaviour
{
    //Statue
    private ElementManager elementManager;

    private SoundManager soundManager;

    private float time;
    private bool isPausing;
    private bool useForTest;

    //Notification
    private GameObject liveNotification;
    private GameObject actionNotification;
    private GameObject currencyNotification;

    [Header("Path Setting")]
    private Transform target;

    private NavMeshPath path;
    private NavMeshAgent agent;

    private List<Transform> nodePath;
    /// <summary>
    /// Index of the next waypoint to head for; it starts at 1, so nodePath[0] is never a target.
    /// With three waypoints, Start targets nodePath[1], arrival there targets nodePath[2], and
    /// arrival at nodePath[2] finds no more waypoints and attacks.
    /// </summary>
    private int pathCount = 1;

    private float currTimer;

    private float currHP;
    private float currMS;

    private bool isMega;

    public LayerMask towerLayer;

    [Header("AI Setting")]

    public float remainingDistanceThreshold = 0.15f;

    private float timer = 1f;

    [Header("UI Setting")]

    public RawImage hpBarUI;

    /// <summary>
    /// Full-HP width of the bar; a mega enemy uses half the designed width, so its bar starts at
    /// half size and shrinks from there.
    /// </summary>
    private float startHpBarWidth;

    private Vector3 offset;

    [Header("Minion Attributes")]

    public float damage = 1.5f;
    public float armor = 0.5f;

    public float startHP = 3f;
    public float startMS = 3f;

    public float dropGold = 1f;
    public float radius = 1f;//對角線半徑

    [Header("Effect Attributes")]

    public float effectUpdateTime = 1f;
    private float effectTime;

    private bool isBurning;
    public float burningDamage = 0.1f;
    private float burningTime;

    private bool isSlowing;
    public float slowingSpeed = 0.5f;
    private float slowingTime;

    private bool isStunning;
    [Range(0f, 1f)]
    public float stunningChance = 0.1f;
    public float stunningEffectTime = 1f;
    private float stunningTime;

    private bool isPushingBack;
    public float pushingForce = 3f;
    /// <summary>
    /// Position saved after each effect tick; a push back snaps the enemy back to it, undoing up to
    /// one tick of movement.
    /// </summary>
    private Vector3 prevPosition;

    private bool isPoisoning;
    public float poisonDamage = 0.2f;
    private float poisonTime;

    private bool isReducingHP;
    [Range(0f, 1f)]
    public float reduceHpPercentage = 0.25f;

    [Header("Sound Setting")]

    public static AudioSource audioSource = null;
    /// <summary>
    /// Set after the base-under-attack sound plays; that sound can't replay until the countdown has
    /// run down to zero.
    /// </summary>
    public static float soundReplayCountDown;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        path = new NavMeshPath();
        // Each new enemy overwrites the static source with its own, so the shared source belongs
        // to the most recent enemy to wake.
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        elementManager = ElementManager.instance;
        soundManager = SoundManager.instance;

        liveNotification = GameObject.FindGameObjectWithTag("Live_Notification");
        actionNotification = GameObject.FindGameObjectWithTag("Action_Complete_Notification");
        currencyNotification = GameObject.FindGameObjectWithTag("Currency_Notification");

        // Reads isMega, so SetMega must be called before this first frame; a mega enemy gets
        // double HP and half move speed, and it turns its agent off to move by Translate.
        if (isMega)
        {
            currHP = startHP * 2;
            startMS /= 2;
            currMS = startMS;
            startHpBarWidth = hpBarUI.rectTransform.sizeDelta.x / 2;
            transform.GetComponent<NavMeshAgent>().enabled = false;
        }
        else
        {
            currHP = startHP;
            currMS = startMS;
            startHpBarWidth = hpBarUI.rectTransform.sizeDelta.x;
        }

        if (gameObject.layer == 12 && !isMega)//AIInBase AI
        {
            // Takes the last waypoint tagged AI_Destination_Point, as the loop doesn't stop at the
            // first match.
            for (int i = 0; i < nodePath.Count; i++)
            {
                if (nodePath[i].CompareTag("AI_Destination_Point"))
                {
                    target = nodePath[i];
                }
            }

            agent.speed = currMS;
            agent.SetDestination(target.position + offset);
        }
        else if (nodePath.Count > pathCount)//AIInSpace and AIMega
        {
            target = nodePath[pathCount++];
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Nothing below runs while paused, so the effect, re-path and sound timers all stop with
        // the game.
        if (!PlayerStatue.isPausing)
        {
            // prevPosition is saved after ElementEffect runs, so a push back applied in this tick
            // uses the position from the tick before.
            if (effectTime > effectUpdateTime)
            {
                ElementEffect();
                effectTime = 0f;

                prevPosition = transform.position;
            }

            if (gameObject.layer == 12 && !isMega)//AIInBase AI
            {
                // isPausing makes the stop and the restart happen once per pause rather than every
                // frame.
                if (isPausing)
                {
                    agent.isStopped = false;
                    isPausing = false;
                }

                // Speed, destination and stun are pushed to the agent only on this tick, so a slow
                // or a stun takes effect up to one timer interval late.
                if (currTimer > timer)
                {
                    agent.speed = currMS;
                    agent.SetDestination(target.position + offset);
                    currTimer = 0f;

                    if (isStunning)
                    {
                        if (!agent.isStopped)
                        {
                            agent.isStopped = true;
                        }
                    }
                    else
                    {
                        if (agent.isStopped)
                        {
                            agent.isStopped = false;
                        }
                    }
                }

                if (Vector3.Distance(transform.position, target.position + offset) <= remainingDistanceThreshold)
                {
                    // Destroy is deferred to the end of the frame, so AttackPlayer still runs and
                    // zeroes dropGold before OnDestroy pays out.
                    Destroy(gameObject);
                    AttackPlayer();
                }

                currTimer += Time.deltaTime;
            }
            else if (gameObject.layer == 13 || (gameObject.layer == 12 && isMega))
            {
                // Moves toward the current waypoint at currMS units per second unless stunned;
                // coming within remainingDistanceThreshold advances to the next waypoint or, after
                // the last one, attacks.
                transform.LookAt(target.position + offset);

                Vector3 distance = target.position + offset - transform.position;
                if (!isStunning)
                {
                    transform.Translate(distance.normalized * currMS * Time.deltaTime, Space.World);
                }
                if (isMega)
                {
                    // Every frame, a mega enemy destroys each object on towerLayer within radius.
                    CollisionArea();
                }

                if (Vector3.Distance(transform.position, target.position + offset) <= remainingDistanceThreshold)
                {
                    if (nodePath.Count > pathCount)
                    {
                        target = nodePath[pathCount++];
                    }
                    else
                    {
                        Destroy(gameObject);
                        AttackPlayer();
                    }
                }
            }

            HPUpdate();

            effectTime += Time.deltaTime;

            //Sound
            time += Time.deltaTime;

            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
            }

            // Only the enemy that holds the shared source counts the shared countdown down.
            if (audioSource == GetComponent<AudioSource>() && !audioSource.isPlaying && soundReplayCountDown > 0f)
            {
                soundReplayCountDown -= Time.deltaTime;
            }
        }
        else
        {
            if (gameObject.layer == 12 && !isMega && !isPausing)//AIInBase AI
            {
                agent.isStopped = true;
                isPausing = true;
            }
        }
    }

    private void OnDestroy()
    {
        // Gold is paid on destruction; AttackPlayer (reaching the base) and DetermineNewPath (the
        // path check) zero dropGold, so neither pays nor shows a notice.
        PlayerStatue.currency += GetGold();

        if (!useForTest && GetGold() > 0f && currencyNotification != null)
        {
            currencyNotification.GetComponent<Notification>().SetText("+ " + GetGold().ToString());
            currencyNotification.GetComponent<Notification>().SetColor(1f, 1f, 0f);
        }
    }

    private void CollisionArea()
    {
        Collider[] hits = Physics.OverlapSphere(transform.position, radius, towerLayer);

        for (int i = 0; i < hits.Length; i++)
        {
            Debug.Log("Destroy");
            Destroy(hits[i].gameObject);
        }
    }

    private void AttackPlayer()
    {
        dropGold = 0f;

        // Lives never go below zero: with lives 1 and damage 1.5, lives become 0, while with lives
        // 3 they become 1.5.
        if (PlayerStatue.lives > damage)
        {
            PlayerStatue.lives -= damage;

            if (liveNotification != null)
            {
                liveNotification.GetComponent<Notification>().SetText("- " + damage.ToString());
                liveNotification.GetComponent<Notification>().SetColor(1f, 0f, 0f);
            }
        }
        else
        {
            PlayerStatue.lives = 0;

            if (liveNotification != null)
            {
                liveNotification.GetComponent<Notification>().SetText("- " + damage.ToString());
                liveNotification.GetComponent<Notification>().SetColor(1f, 0f, 0f);
            }
        }

        if (actionNotification != null)
        {
            actionNotification.GetComponent<Notification>().SetText("The Base is Under Attack");
            actionNotification.GetComponent<Notification>().SetColor(1f, 0f, 0f);
            actionNotification.GetComponent<Notification>().SetSpeed(3f);
        }

        //Sound
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        // The shared source plays the base sound only when it is idle and the shared countdown has
        // run out; playing resets that countdown from SoundManager.
        if (!audioSource.isPlaying && soundReplayCountDown <= 0f)
        {
            audioSource.clip = soundManager.baseUnderAttack;
            audioSource.volume = soundManager.GetSoundVolume();
            audioSource.Play();
            soundReplayCountDown = soundManager.soundReplayCountDown;
        }
    }

    public bool DetermineNewPath()
    {
        dropGold = 0f;
        target = GameObject.FindGameObjectWithTag("AI_Destination_Point").transform;
        path = new NavMeshPath();
        agent = GetComponent<NavMeshAgent>();
        // Only a partial path reports false; a complete path, or one with any other status,
        // returns true. dropGold is zeroed whatever the result.
        agent.CalculatePath(target.position + offset, path);

        if (path.status == NavMeshPathStatus.PathPartial)
        {
            Debug.Log("I Cant Reach my Goal :(");
            return false;
        }

        return true;
    }

    private void HPUpdate()
    {
        if (currHP <= 0f)
        {
            Destroy(gameObject);
            return;
        }

        // The ratio is to the full HP, which a mega enemy has doubled.
        float hpRatio = currHP / (isMega ? startHP * 2 : startHP);

        // With a bar 100 wide, HP 1.5 of 3 gives ratio 0.5 and a bar 50 wide, and it falls in the
        // orange band because 0.5 is not above 0.5.
        float newWidth = startHpBarWidth * hpRatio;
        hpBarUI.rectTransform.sizeDelta = new Vector2(newWidth, hpBarUI.rectTransform.sizeDelta.y);

        if (hpRatio > 0.75f)
        {
            hpBarUI.color = new Color(0, 255, 0, 1);//綠
        }
        else if (hpRatio > 0.5f)
        {
            hpBarUI.color = new Color(165f / 255f, 1f, 0f, 1f);//黃綠
        }
        else if (hpRatio > 0.25f)
        {
            hpBarUI.color = new Color(1f, 165f / 255f, 0f, 1f);//橘
        }
        else
        {
            hpBarUI.color = new Color(255, 0, 0, 1);//紅
        }

        if (hpBarUI.gameObject.transform.parent.parent != null)
        {
            Quaternion rotation = Quaternion.Euler(65f, hpBarUI.gameObject.transform.parent.parent.rotation.y, 0f);
            // Slerp clamps its factor to 1, so at frame times of 0.01 s or more the bar's parent
            // snaps straight to the target tilt.
            hpBarUI.gameObject.transform.parent.rotation = Quaternion.Slerp(hpBarUI.gameObject.transform.parent.rotation, rotation, 100f * Time.deltaTime);
        }
    }

    /// <summary>
    /// Applies one tick of every active effect; each timed effect loses effectUpdateTime from its
    /// duration per tick. With effectRemainingTime 1 and effectUpdateTime 1, a burn deals
    /// burningDamage once. A mega enemy ticks every 0.5 s at half damage, so it takes two ticks of
    /// 0.05, the same 0.1 in total.
    /// </summary>
    private void ElementEffect()
    {
        if (isBurning && burningTime > 0f)
        {
            currHP -= burningDamage;

            burningTime -= effectUpdateTime;

            if (burningTime <= 0f)
            {
                isBurning = false;
            }
        }

        if (isSlowing && slowingTime > 0f)
        {
            // Slow is measured from startMS, not stacked: startMS 3 with slowingSpeed 0.5 gives
            // 2.5 on every tick of the slow.
            currMS = startMS - slowingSpeed;

            slowingTime -= effectUpdateTime;

            if (slowingTime <= 0f)
            {
                currMS = startMS;
                isSlowing = false;
            }
        }

        if (isStunning && stunningTime > 0f)
        {
            stunningTime -= effectUpdateTime;
            // The stun ends only when a child tagged Stun_Statue is found under the first child,
            // as isStunning is cleared inside that search.
            if (stunningTime <= 0f)
            {
                foreach (Transform child in transform.GetChild(0))
                {
                    if (child.gameObject.CompareTag("Stun_Statue"))
                    {
                        child.gameObject.SetActive(false);
                        isStunning = false;
                    }
                }
            }
        }

        if (isPushingBack)
        {
            // Uses the position saved at the previous tick, then clears the flag, so one push
            // moves the enemy back once.
            transform.position = prevPosition;
            isPushingBack = false;
        }

        if (isPoisoning && poisonTime > 0f)
        {
            currHP -= poisonDamage;
            poisonTime -= effectUpdateTime;
            if (poisonTime <= 0f)
            {
                isPoisoning = false;
            }
        }

        if (isReducingHP)
        {
            // Caps HP at a share of startHP, once: startHP 3 with 0.25 gives a cap of 2.25, so HP
            // 3 drops to 2.25 and HP 2 is left alone.
            float cappedHP = startHP * (1f - reduceHpPercentage);
            if (cappedHP < currHP)
            {
                currHP = cappedHP;
            }
            isReducingHP = false;
        }
    }

    public void SetBurning(bool burning)
    {
        isBurning = burning;

        if (isBurning)
        {
            // Each call restarts the burn at the full duration and spawns another fire effect,
            // rather than adding time.
            burningTime = elementManager.effectRemainingTime;
            elementManager.FireEffect(transform);
        }
    }

    public void SetSlowing(bool slowing)
    {
        isSlowing = slowing;

        if (isSlowing)
        {
            slowingTime = elementManager.effectRemainingTime;
        }
    }

    public void SetStunning(bool stunning)
    {
        if (!isStunning)
        {
            // Rolls once per call while not stunned: with stunningChance 0.1, about one call in
            // ten stuns, and a stun in progress ignores further calls.
            float random = Random.Range(0f, 1f);
            if (random < stunningChance)
            {
                isStunning = stunning;
            }

            if (isStunning)
            {
                foreach (Transform child in transform.GetChild(0))
                {
                    if (child.gameObject.CompareTag("Stun_Statue"))
                    {
                        child.gameObject.SetActive(true);
                        stunningTime = stunningEffectTime;
                    }
                }
            }
        }
    }

    //Possition
    public void SetPushingBack(bool pushing)
    {
        if (!isPushingBack)
        {
            isPushingBack = pushing;
        }
    }

    public void SetPoisoning(bool poison)
    {
        isPoisoning = poison;
        if (isPoisoning)
        {
            poisonTime = elementManager.effectRemainingTime;
            elementManager.ToxicEffect(transform);
        }
    }

    public void SetReducingHP(bool reduce)
    {
        isReducingHP = reduce;
    }

    public void SetOffset(Vector3 offset)
    {
        this.offset = offset;
    }

    public Vector3 GetOffset()
    {
        return offset;
    }

    public void SetUseForTest(bool test)
    {
        useForTest = test;
    }

    public void SetHP(float hp)
    {
        currHP = hp;
    }

    public float GetHP()
    {
        return currHP;
    }

    public void SetMS(float moveSpeed)
    {
        currMS = moveSpeed;
    }

    public float GetMS()
    {
        return currMS;
    }

    public float GetArmor()
    {
        return armor;
    }

    public float GetGold()
    {
        return dropGold;
    }

    /// <summary>
    /// Must run before Start, which sets HP and speed from isMega; here the scale, damage, armor
    /// and gold double, and the effect tick and the element effect strengths are halved.
    /// </summary>
    public void SetMega()
    {
        transform.localScale *= 2;
        damage *= 2;
        armor *= 2;
        isMega = true;
        dropGold *= 2;

        effectUpdateTime /= 2;
        burningDamage /= 2;
        slowingSpeed /= 2;
        stunningEffectTime /= 2;
        pushingForce /= 2;
        poisonDamage /= 2;
        reduceHpPercentage /= 2;
    }

    public void SetPath(List<Transform> path)
    {
        // The list is held, not copied, and Start and Update index it, so it must be set before
        // Start.
        nodePath = path;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, remainingDistanceThreshold);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
