/*
 * A homing projectile. Its tower sets the target, damage, speed and element sockets. Each unpaused
 * frame it turns toward the target and moves a fixed step along the line to it. When the remaining
 * distance fits within this frame's step, it applies element effects and then armor-adjusted
 * damage, destroys a target whose HP reaches zero, spawns an impact effect and removes itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	private SoundManager soundManager;
	/// <summary>
	/// Flat damage. Enemy armor is subtracted from it unless isIgnoreArmor is set for the hit.
	/// </summary>
	private float damage;
    /// <summary>
    /// Set only by the Lightning and Earth pair in ElementEffect.
    /// </summary>
    private bool isIgnoreArmor;
    private float fireSpeed;

    public GameObject impactEffect;
    public float impactEffectLifeTime = 0.8f;

    private Transform target;

    private int[] elements;

    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
		soundManager = SoundManager.instance;

        audioSource = GetComponent<AudioSource>();
		// The sound volume is divided by 10, so a setting of 5 gives 0.5.
		audioSource.volume = soundManager.GetSoundVolume() / 10;
    }

    // Update is called once per frame
    void Update()
    {
        if (!PlayerStatue.isPausing) {
            transform.LookAt(target);
            transform.Rotate(90, 0, 0);

            // A target that has already been destroyed compares equal to null, and the bullet then
            // removes itself.
            if (target == null)
            {
                Destroy(gameObject);
                return;
            }

            Shooting();
        }
    }

    void Shooting()
    {
        Vector3 direction = target.position - transform.position;

        float distanceThisFrame = Time.deltaTime * fireSpeed;

        // Hits now when this frame's step would reach or pass the target, so the bullet never
        // overshoots. At speed 50 and a deltaTime of 0.02 the step is 1, so a remaining distance
        // of 0.8 counts as a hit.
        if (direction.magnitude <= distanceThisFrame)
        {
            HitTarget();
            return;
        }

        transform.Translate(direction.normalized * distanceThisFrame, Space.World);
    }

    void HitTarget()
    {
        // Must run before damage: the Lightning and Earth pair sets isIgnoreArmor for this same hit.
        ElementEffect();
		
        Enemy enemy = target.GetComponent<Enemy>();

        if (enemy != null)
        {
            if (isIgnoreArmor)
            {
                enemy.SetHP(enemy.GetHP() - damage);
            }
            else
            {
                // Armor is subtracted and the result is clamped at 0: damage 10 against armor 15
                // deals nothing and does not heal.
                float actualDamage = damage - enemy.GetArmor();

                if (actualDamage < 0)
                {
                    actualDamage = 0;
                }

                enemy.SetHP(enemy.GetHP() - actualDamage);
            }

            if (enemy.GetHP() <= 0) 
            {
                Destroy(target.gameObject);
            }
        }

        // The impact effect is removed after impactEffectLifeTime seconds.
        GameObject effect = Instantiate(impactEffect, transform.position, transform.rotation);
        Destroy(effect, impactEffectLifeTime);

        Destroy(gameObject);

        isIgnoreArmor = false;
    }

    /// <summary>
    /// Socket values 0 and -1 mean empty. A single element applies its own effect (Earth alone
    /// does nothing). A pair applies a combined effect regardless of order. Three or more filled
    /// sockets apply nothing.
    /// </summary>
    public void ElementEffect()
    {
        int usableElement = AvailableSocket();

        Enemy enemy = target.GetComponent<Enemy>();

        if (usableElement == 1)
        {
            for (int i = 0; i < elements.Length; i++)
            {
                switch (elements[i])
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
                    case (int)ElementManager.Element.Earth:
                        break;
                }
            }
        }
        else if (usableElement == 2)
        {
            // Copies the two filled sockets into a two-element array, keeping their order, so each
            // pair test below can read indices 0 and 1.
            int[] actualElement = new int[usableElement];

            int index = 0;
            foreach (int element in elements)
            {
                if (element != (int)ElementManager.Element.None && element != -1)
                {
                    actualElement[index++] = element;
                }
            }

            // Each pair is tested in both orders, so the socket order does not matter.
            if (actualElement[0] == (int)ElementManager.Element.Fire && actualElement[1] == (int)ElementManager.Element.Water ||
                actualElement[1] == (int)ElementManager.Element.Fire && actualElement[0] == (int)ElementManager.Element.Water)
            {
                enemy.SetPushingBack(true);
            }
            else if (actualElement[0] == (int)ElementManager.Element.Lightning && actualElement[1] == (int)ElementManager.Element.Earth ||
                actualElement[1] == (int)ElementManager.Element.Lightning && actualElement[0] == (int)ElementManager.Element.Earth)
            {
                isIgnoreArmor = true;
            }
            else if (actualElement[0] == (int)ElementManager.Element.Fire && actualElement[1] == (int)ElementManager.Element.Earth ||
                actualElement[1] == (int)ElementManager.Element.Fire && actualElement[0] == (int)ElementManager.Element.Earth)
            {
                enemy.SetPoisoning(true);
            }
            else if (actualElement[0] == (int)ElementManager.Element.Water && actualElement[1] == (int)ElementManager.Element.Earth ||
                actualElement[1] == (int)ElementManager.Element.Water && actualElement[0] == (int)ElementManager.Element.Earth)
            {
                enemy.SetReducingHP(true);
            }
        }
    }

    public void Chase(Transform target)
    {
        this.target = target;
    }

    public void SetDamage(float damage)
    {
        this.damage = damage;
    }

    public float GetDamage()
    {
        return damage;
    }

    public void SetSpeed(float speed)
    {
        fireSpeed = speed;
    }

    public float GetSpeed()
    {
        return fireSpeed;
    }

    public void SetElements(int[] elements)
    {
        this.elements = elements;
    }

    /// <summary>
    /// Counts the sockets that are not 0 or -1. A length-3 array holding one 0 and one -1 gives 1,
    /// and an empty array gives 0, which applies no element effect.
    /// </summary>
    public int AvailableSocket()
    {
        int availableSocket = elements.Length;

        for (int i = 0; i < elements.Length; i++)
        {
            if (elements[i] == 0 || elements[i] == -1)
            {
                availableSocket -= 1;
            }
        }

        return availableSocket;
    }

}
