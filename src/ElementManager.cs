/*
 * Holds the shared element state: one scene-wide instance exposes the prices and effect prefabs of
 * the four elements, and passes the element a player picks to whoever polls for it. EnhanceManager
 * checks the enhancing flag each frame, and once it sees the flag set it uses the chosen element
 * and clears the flag. The element must therefore be set before the flag is raised. Enemy calls
 * FireEffect and ToxicEffect when a burn or poison starts, and it uses effectRemainingTime as the
 * length of those effects.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElementManager : MonoBehaviour
{
    [Header("UI Setting")]

    //Singleton
    [HideInInspector]
    public static ElementManager instance;

    private bool isEnhancingElement;
    private GameObject elementToEnhance;
    private Element elementToEnhanceIndex;
    private int positionToSocket;

    [Header("Element")]

    public GameObject elementFire;

    public float elementFirePrice;
    public Text elementFirePriceText;

    public GameObject elementWater;

    public float elementWaterPrice;
    public Text elementWaterPriceText;

    public GameObject elementLightning;

    public float elementLightningPrice;
    public Text elementLightningPriceText;

    public GameObject elementEarth;

    public float elementEarthPrice;
    public Text elementEarthPriceText;

    public GameObject effectFire;
    public GameObject effectToxic;

    [Header("Effect")]

    public float effectRemainingTime = 1f;

    /// <summary>
    /// The numeric values are what sockets store: None 0, Fire 1, Water 2, Lightning 3, Earth 4.
    /// </summary>
    public enum Element
    {
        None,
        Fire,
        Water,
        Lightning,
        Earth
    }

    private void Awake()
    {
        // The first instance stays the singleton; a later one only logs and returns, and stays in
        // the scene without becoming the instance.
        if (instance != null)
        {
            Debug.Log("More than 1 Element Manager.cs appear on this Scene");
            return;
        }

        instance = this;
    }

    private void Start()
    {
        isEnhancingElement = false;

        // Prices are written to the labels only once here, so a price changed later at run time
        // won't show.
        elementFirePriceText.text = "$ " + elementFirePrice;
        elementWaterPriceText.text = "$ " + elementWaterPrice;
        elementLightningPriceText.text = "$ " + elementLightningPrice;
        elementEarthPriceText.text = "$ " + elementEarthPrice;
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void FireEffect(Transform target)
    {
        GameObject effect = Instantiate(effectFire, target.position, Quaternion.identity);
        effect.transform.parent = target;
        // Assigning transform.parent keeps the world scale, so resetting the local scale to one
        // makes the effect take on the target's scale; on an enemy doubled by SetMega it appears
        // twice as large.
        effect.transform.localScale = new Vector3(1f, 1f, 1f);
        effect.transform.Rotate(-90f, 0f, 0f);
        Destroy(effect, effectRemainingTime);
    }

    public void ToxicEffect(Transform target)
    {
        GameObject effect = Instantiate(effectToxic, target.position, Quaternion.identity);
        effect.transform.parent = target;
        effect.transform.localScale = new Vector3(1f, 1f, 1f);
        Destroy(effect, effectRemainingTime);
    }

    public void SetElementIsEnhancing(bool enhancing)
    {
        isEnhancingElement = enhancing;
    }

    public void SetElementToEnhance(GameObject element)
    {
        elementToEnhance = element;
    }

    public void SetElementToEnhanceIndex(Element index)
    {
        elementToEnhanceIndex = index;
    }

    public void SetPositionToSocket(int position)
    {
        positionToSocket = position;
    }

    public bool GetElementIsEnhancing()
    {
        return isEnhancingElement;
    }

    public GameObject GetElementToEnhance()
    {
        return elementToEnhance;
    }

    public Element GetElementToEnhanceIndex()
    {
        return elementToEnhanceIndex;
    }

    public int GetPositionToSocket()
    {
        return positionToSocket;
    }
}
