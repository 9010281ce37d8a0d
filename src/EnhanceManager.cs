/*
 * Runs the socket panel for putting elements into a tower: socket n is child n of this object and
 * entry n-1 of the socket arrays, and -1 marks a locked socket. SetElementSocketStatue loads the
 * committed sockets into the panel. SocketOneNewElement or SocketTwoNewElement picks a socket and
 * opens the shop, and Update places the element ElementManager reports once its enhancing flag is
 * set. Choices only change the sprites and tempUseSocket until GetElementSocketStatue reads the
 * sprites back, charges for each changed socket and returns the committed array.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnhanceManager : MonoBehaviour
{
    public GameObject actionNotification;
    public GameObject currencyNotification;

    //Singleton
    [HideInInspector]
    public static EnhanceManager instance;

    //Statue
    private ShopManager shopManager;

    private ElementManager elementManager;
    private ActionManager actionManager;

    private SoundManager soundManager;

    private Tutorial tutorial;

    //Sound
    private AudioSource audioSource;

    [Header("UI Setting")]

    public Sprite elementLock;
    public Sprite elementEmpty;
    public Sprite elementFire;
    public Sprite elementWater;
    public Sprite elementLightning;
    public Sprite elementEarth;

    public Vector3 offset;
    public Vector2 resolutionOffset;

    private bool isShowing;

    /// <summary>
    /// elementSocket is the committed state handed in by SetElementSocketStatue; tempUseSocket
    /// holds the pending choices used for the repeat check.
    /// </summary>
    private int[] elementSocket;
    private int[] tempUseSocket;

    /// <summary>
    /// 999 means no socket has been picked; it fails the childCount check in Update, so nothing is
    /// inserted.
    /// </summary>
    private int currSocket = 999;
    /// <summary>
    /// Only the first two entries of tempUseSocket are checked for repeats.
    /// </summary>
    private int totalSocket = 2;

    private bool isEnhancing;

    private void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than 1 Element Manager.cs appear on this Scene");
            return;
        }

        instance = this;
    }

    // Start is called before the first frame update
    private void Start()
    {
        shopManager = ShopManager.instance;
        elementManager = ElementManager.instance;
        actionManager = ActionManager.instance;

        soundManager = SoundManager.instance;

        tutorial = Tutorial.instance;

        // Both start sized to the child count; SetElementSocketStatue later replaces elementSocket
        // with the caller's array.
        elementSocket = new int[transform.childCount];
        tempUseSocket = new int[transform.childCount];

        audioSource = GetComponent<AudioSource>();

        isEnhancing = false;
    }

    // Update is called once per frame
    private void Update()
    {
        // Consumes the flag ElementManager raises: this block runs once per raised flag and always
        // clears it, hides the shop and brings the panel back, whether or not anything was
        // inserted.
        if (elementManager.GetElementIsEnhancing())
        {
            if (currSocket < transform.childCount)
            {
                bool canInsert = true;
                // Rejects an element already in either socket, including the one being replaced,
                // while None may repeat. With Fire in socket 1 and None in socket 2, choosing Fire
                // for socket 2 is refused, while choosing None for socket 1 empties it.
                for (int i = 0; i < tempUseSocket.Length && i < totalSocket; i++)
                {
                    if (tempUseSocket[i] == (int)elementManager.GetElementToEnhanceIndex() && (int)elementManager.GetElementToEnhanceIndex() != (int)ElementManager.Element.None)
                    {
                        canInsert = false;
                        break;
                    }
                }
                if (canInsert)
                {
                    SetSocketElement(elementManager.GetElementToEnhanceIndex(), currSocket);

                    if (actionNotification != null)
                    {
                        actionNotification.GetComponent<Notification>().SetText("Socket Updated!");
                        actionNotification.GetComponent<Notification>().SetColor(1f, 1f, 1f);
                        actionNotification.GetComponent<Notification>().SetSpeed(3f);

                        //Sound
                        audioSource.clip = soundManager.socketUpdated;
                        audioSource.volume = soundManager.GetSoundVolume();
                        // The success sound plays only when actionNotification is set, since it
                        // sits inside that check.
                        audioSource.Play();
                    }
                }
                else if (actionNotification != null)
                {
                    actionNotification.GetComponent<Notification>().SetText("Unable to insert repeated element");
                    actionNotification.GetComponent<Notification>().SetColor(1f, 1f, 1f);
                    actionNotification.GetComponent<Notification>().SetSpeed(3f);
                    //Sound
                    audioSource.clip = soundManager.elementCantRepeated;
                    audioSource.volume = soundManager.GetSoundVolume();
                    audioSource.Play();
                }
            }

            elementManager.SetElementIsEnhancing(false);
            shopManager.PromptOutUI(false);
            ControlPanel(true);
        }
    }

    public void SocketOneNewElement()
    {
        // A committed value of -1 means locked; otherwise socket 1 becomes the target of the next
        // insert, and the shop opens in Enhancing mode with this panel hidden.
        if (elementSocket[0] != -1)
        {
            currSocket = 1;
            ControlPanel(false);
            shopManager.SetStatue(ShopManager.Statue.Enhancing);
            shopManager.PromptOutUI(true);

            if (tutorial != null)
            {
                tutorial.SetEnhance(true);
            }
        }
        else
        {
            if (actionNotification != null)
            {
                actionNotification.GetComponent<Notification>().SetText("Socket is locked");
                actionNotification.GetComponent<Notification>().SetColor(1f, 1f, 1f);
                actionNotification.GetComponent<Notification>().SetSpeed(3f);
                //Sound
                audioSource.clip = soundManager.socketLocked;
                audioSource.volume = soundManager.GetSoundVolume();
                audioSource.Play();
            }
        }
    }

    public void SocketTwoNewElement()
    {
        // Works like SocketOneNewElement for socket 2, checked against elementSocket[1].
        if (elementSocket[1] != -1)
        {
            currSocket = 2;
            ControlPanel(false);
            shopManager.SetStatue(ShopManager.Statue.Enhancing);
            shopManager.PromptOutUI(true);

            if (tutorial != null)
            {
                tutorial.SetEnhance(true);
            }
        }
        else
        {
            if (actionNotification != null)
            {
                actionNotification.GetComponent<Notification>().SetText("Socket is locked");
                actionNotification.GetComponent<Notification>().SetColor(1f, 1f, 1f);
                actionNotification.GetComponent<Notification>().SetSpeed(3f);
                //Sound
                audioSource.clip = soundManager.socketLocked;
                audioSource.volume = soundManager.GetSoundVolume();
                audioSource.Play();
            }
        }
    }

    /// <summary>
    /// Socket position is 1-based: position 1 writes tempUseSocket[0] and child 1. The sprite set
    /// here is what GetElementSocketStatue later reads to decide what to commit and charge.
    /// </summary>
    private void SetSocketElement(ElementManager.Element element, int position)
    {
        switch (element)
        {
            case ElementManager.Element.None:
                tempUseSocket[position - 1] = (int)element;
                transform.GetChild(position).GetComponent<Image>().sprite = elementEmpty;
                break;

            case ElementManager.Element.Fire:
                tempUseSocket[position - 1] = (int)element;
                transform.GetChild(position).GetComponent<Image>().sprite = elementFire;
                break;

            case ElementManager.Element.Water:
                tempUseSocket[position - 1] = (int)element;
                transform.GetChild(position).GetComponent<Image>().sprite = elementWater;
                break;

            case ElementManager.Element.Lightning:
                tempUseSocket[position - 1] = (int)element;
                transform.GetChild(position).GetComponent<Image>().sprite = elementLightning;
                break;

            case ElementManager.Element.Earth:
                tempUseSocket[position - 1] = (int)element;
                transform.GetChild(position).GetComponent<Image>().sprite = elementEarth;
                break;

            default:
                tempUseSocket[position - 1] = (int)element;
                transform.GetChild(position).GetComponent<Image>().sprite = elementLock;
                break;
        }
    }

    public void EnhanceConfirm()
    {
        // Only raises the flag and hides the action UI; nothing is charged here, as charging
        // happens in GetElementSocketStatue.
        isEnhancing = true;

        if (tutorial != null)
        {
            tutorial.SetEnhance(true);
        }

        actionManager.PromptOutUI(false);
    }

    public void EnhanceCancel()
    {
        isEnhancing = false;

        // Clears ActionManager's selected object, tower and state, so no enhance stays pending.
        actionManager.SetPerformingObjectInstance(0);
        actionManager.SetPerformingTowerIndex(TowerManager.Tower.None);
        actionManager.SetStatue(ActionManager.Statue.None);

        actionManager.PromptOutUI(false);
    }

    public void SetElementSocketStatue(int[] socket)
    {
        // Keeps the caller's array itself, so later writes by GetElementSocketStatue change that
        // array too.
        elementSocket = socket;

        // Runs for i from 1 to length - 2: an array of length 4 refreshes children 1 and 2 from
        // entries 0 and 1. Values 0 to 4 show their element. Any other value, such as -1, shows
        // the lock and marks tempUseSocket -1, so it never matches an element in the repeat check.
        for (int i = 1; i < elementSocket.Length - 1; i++)
        {
            switch (elementSocket[i - 1])
            {
                case ((int)ElementManager.Element.None):
                    tempUseSocket[i - 1] = (int)ElementManager.Element.None;
                    transform.GetChild(i).GetComponent<Image>().sprite = elementEmpty;
                    break;

                case ((int)ElementManager.Element.Fire):
                    tempUseSocket[i - 1] = (int)ElementManager.Element.Fire;
                    transform.GetChild(i).GetComponent<Image>().sprite = elementFire;
                    break;

                case ((int)ElementManager.Element.Water):
                    tempUseSocket[i - 1] = (int)ElementManager.Element.Water;
                    transform.GetChild(i).GetComponent<Image>().sprite = elementWater;
                    break;

                case ((int)ElementManager.Element.Lightning):
                    tempUseSocket[i - 1] = (int)ElementManager.Element.Lightning;
                    transform.GetChild(i).GetComponent<Image>().sprite = elementLightning;
                    break;

                case ((int)ElementManager.Element.Earth):
                    tempUseSocket[i - 1] = (int)ElementManager.Element.Earth;
                    transform.GetChild(i).GetComponent<Image>().sprite = elementEarth;
                    break;
                default:
                    tempUseSocket[i - 1] = -1;
                    transform.GetChild(i).GetComponent<Image>().sprite = elementLock;
                    break;
            }
        }
    }

    public int[] GetElementSocketStatue()
    {
        // Total charged in this call, shown as one negative notice.
        float useCurrency = 0f;

        // Reads each socket back by comparing its sprite with the element sprites; a lock sprite
        // matches no branch, so that entry, such as -1, is left as it was.
        for (int i = 1; i < transform.childCount - 1; i++)
        {
            if (transform.GetChild(i).GetComponent<Image>().sprite == elementEmpty)
            {
                // Emptying a socket sets None with no refund.
                elementSocket[i - 1] = (int)ElementManager.Element.None;
            }
            else if (transform.GetChild(i).GetComponent<Image>().sprite == elementFire)
            {
                // Charges only when the element differs from the committed one: socket 1 going
                // from Fire to Water costs elementWaterPrice, while keeping Fire costs nothing.
                if (elementSocket[i - 1] != (int)ElementManager.Element.Fire)
                {
                    PlayerStatue.currency -= elementManager.elementFirePrice;
                    useCurrency += elementManager.elementFirePrice;
                }
                elementSocket[i - 1] = (int)ElementManager.Element.Fire;
            }
            else if (transform.GetChild(i).GetComponent<Image>().sprite == elementWater)
            {
                if (elementSocket[i - 1] != (int)ElementManager.Element.Water)
                {
                    PlayerStatue.currency -= elementManager.elementWaterPrice;
                    useCurrency += elementManager.elementWaterPrice;
                }
                elementSocket[i - 1] = (int)ElementManager.Element.Water;
            }
            else if (transform.GetChild(i).GetComponent<Image>().sprite == elementLightning)
            {
                if (elementSocket[i - 1] != (int)ElementManager.Element.Lightning)
                {
                    PlayerStatue.currency -= elementManager.elementLightningPrice;
                    useCurrency += elementManager.elementLightningPrice;
                }
                elementSocket[i - 1] = (int)ElementManager.Element.Lightning;
            }
            else if (transform.GetChild(i).GetComponent<Image>().sprite == elementEarth)
            {
                if (elementSocket[i - 1] != (int)ElementManager.Element.Earth)
                {
                    PlayerStatue.currency -= elementManager.elementEarthPrice;
                    useCurrency += elementManager.elementEarthPrice;
                }
                elementSocket[i - 1] = (int)ElementManager.Element.Earth;
            }
        }

        if (useCurrency > 0f && currencyNotification != null)
        {
            currencyNotification.GetComponent<Notification>().SetText("- " + useCurrency.ToString());
            currencyNotification.GetComponent<Notification>().SetColor(1f, 0f, 0f);
        }

        // Returns the held array itself, not a copy.
        return elementSocket;
    }

    public void SetEnhanceStatue(bool enhance)
    {
        isEnhancing = enhance;
    }

    public bool GetEnhanceStatue()
    {
        return isEnhancing;
    }

    public void ControlPanel(bool show)
    {
        // isShowing makes a repeat call in the same direction do nothing; it starts false, so the
        // first ControlPanel(true) shifts the panel and an earlier ControlPanel(false) does
        // nothing. The shift scales offset by screen height over resolutionOffset.y: offset y 300
        // with resolutionOffset.y 1080 moves the panel 600 units on a 2160-pixel-high screen.
        if (isShowing && !show)
        {
            transform.position -= (offset / resolutionOffset.y) * Screen.height;
            isShowing = false;
        }
        else if (!isShowing && show)
        {
            transform.position += (offset / resolutionOffset.y) * Screen.height;
            isShowing = true;
        }
    }
}
