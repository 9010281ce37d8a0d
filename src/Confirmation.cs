/*
 * A single yes/no panel. A caller sets the message and the related instance id and opens it, and
 * its buttons call ConfirmAction or CancelAction. Other code reads the result through GetAction,
 * GetConfirmation and GetInstance. Opening resets the action to None and closing clears
 * confirmation, so a result does not carry over between prompts. isConfirming follows whether the
 * panel is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Confirmation : MonoBehaviour
{
    [HideInInspector]
    public static Confirmation instance;

    private bool isConfirming;

    private int objectInstance;

    public enum Action
    {
        None,
        Confirm,
        Cancel,
    }

    private Action action;
    private bool confirmation;

    [Header("UI Setting")]
    public Vector3 offset;
    public Vector2 resolutionOffset;

    public Text message;

    private bool isShowing;

    void Awake()
    {
        message = message.GetComponent<Text>();

        if (instance != null)
        {
            Debug.Log("More than 1 Element Manager.cs appear on this Scene");
        }
        else
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        action = Action.None;
        confirmation = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Records the choice but leaves the panel open. Closing it is up to the code that reads the
    /// result.
    /// </summary>
    public void ConfirmAction()
    {
        confirmation = true;
        action = Action.Confirm;
    }

    public void CancelAction()
    {
        action = Action.Cancel;

        PromptOutUI(false);

        Debug.Log("Action is Cancelled");
    }

    public void SetPerformingConfirmation(bool isPerforming)
    {
        isConfirming = isPerforming;
    }

    public bool GetPerformingConfirmation()
    {
        return isConfirming;
    }

    public void SetInstance(int instance)
    {
        objectInstance = instance;
    }

    public int GetInstance()
    {
        return objectInstance;
    }

    public void SetAction(Action action)
    {
        this.action = action;
    }

    public Action GetAction()
    {
        return action;
    }

    public void SetConfirmation(bool confirm)
    {
        confirmation = confirm;
    }

    public bool GetConfirmation()
    {
        return confirmation;
    }


    /// <summary>
    /// The resets happen only when the visibility actually changes, so repeated calls with the same
    /// value keep the stored result.
    /// </summary>
    public void PromptOutUI(bool show)
    {
        if (!isShowing && show)
        {
            action = Action.None;
        }
        
        if (isShowing && !show)
        {
            confirmation = false;
        }

        ControlPanel(show);
    }

    private void ControlPanel(bool show)
    {
        if (isShowing && !show)
        {
            isConfirming = false;
            // Uses the same screen-height scaling as the action panel, offset / resolutionOffset.y
            // * Screen.height.
            transform.position -= offset / resolutionOffset.y * Screen.height;
            isShowing = false;
        }
        else if (!isShowing && show)
        {
            isConfirming = true;
            transform.position += offset / resolutionOffset.y * Screen.height;
            isShowing = true;
        }
    }
}
