/*
 * Shows one page of a tower or element instruction gallery in the RawImage tagged
 * Tower_Show_Detail. Menu sets the mode with SetTowerInstruction or SetElementInstruction. The
 * shift buttons move a shared page index with wrap-around, and Update copies the texture for the
 * current index into the image every frame. ReturnInstruction clears both modes, hides this panel
 * and reopens the parent instruction panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Instruction : MonoBehaviour
{
    public GameObject instruction;
    /// <summary>
    /// Awake needs an active object tagged Tower_Show_Detail that carries a RawImage.
    /// </summary>
    private RawImage img;

    public enum InstructionTexture
    {
        ArrowTower = 0, CannonTower, LaserTower, MachineGunTower, InfernoTower, AuraTower, AbandonedTower
    }
    /// <summary>
    /// Page index shared by both modes, ranging from 0 to 6 for towers and from 0 to 1 for
    /// elements; each case compares it to the enum values cast to int.
    /// </summary>
    private int displayInstruction;
    [Header("Tower Instruction")]
    public Texture arrowTower;
    public Texture cannonTower;
    public Texture laserTower;
    public Texture machineGunTower;
    public Texture infernoTower;
    public Texture auraTower;
    public Texture abandonedTower;
    private bool isTower;

    public enum ElementTexture
    {
        BasicElement = 0, AdvanceElement
    }
    [Header("Element Instruction")]
    public Texture basicElement;
    public Texture advanceElement;
    private bool isElement;

    void Awake()
    {
        img = GameObject.FindGameObjectWithTag("Tower_Show_Detail").GetComponent<RawImage>();
    }

    void Start()
    {
        displayInstruction = 0;
    }

    /// <summary>
    /// Reapplies the texture every frame, so changing displayInstruction is all a page change
    /// needs. If both modes were set, the element switch runs second and overrides pages 0 and 1.
    /// </summary>
    void Update()
    {
        if (isTower)
        {
            switch (displayInstruction)
            {
                case (int)InstructionTexture.ArrowTower:
                    img.texture = arrowTower;
                    break;
                case (int)InstructionTexture.CannonTower:
                    img.texture = cannonTower;
                    break;
                case (int)InstructionTexture.LaserTower:
                    img.texture = laserTower;
                    break;
                case (int)InstructionTexture.MachineGunTower:
                    img.texture = machineGunTower;
                    break;
                case (int)InstructionTexture.InfernoTower:
                    img.texture = infernoTower;
                    break;
                case (int)InstructionTexture.AuraTower:
                    img.texture = auraTower;
                    break;
                case (int)InstructionTexture.AbandonedTower:
                    img.texture = abandonedTower;
                    break;
                default:
                    break;
            }
        }

        if (isElement)
        {
            switch (displayInstruction)
            {
                case (int)ElementTexture.BasicElement:
                    img.texture = basicElement;
                    break;
                case (int)ElementTexture.AdvanceElement:
                    img.texture = advanceElement;
                    break;
                default:
                    break;
            }
        }
    }

    public void ReturnInstruction()
    {
        isTower = false;
        isElement = false;

        this.gameObject.SetActive(false);

        if (instruction != null)
        {
            instruction.SetActive(true);
        }
    }

    public void ShiftLeftInstruction()
    {
        // With neither mode set, the index moves with no wrap and Update shows nothing new.
        displayInstruction--;
        
        // Wraps from the first tower page to the last.
        if (isTower && displayInstruction < 0)
        {
            displayInstruction = (int)InstructionTexture.AbandonedTower;
        }

        if (isElement && displayInstruction < 0)
        {
            displayInstruction = (int)ElementTexture.AdvanceElement;
        }
    }

    public void ShiftRightInstruction()
    {
        // Example in tower mode: from 6 (AbandonedTower) the increment gives 7, which is past the
        // last value and wraps to 0; in element mode, 2 wraps to 0.
        displayInstruction++;

        if (isTower && displayInstruction > (int)InstructionTexture.AbandonedTower)
        {
            displayInstruction = 0;
        }

        if (isElement && displayInstruction > (int)ElementTexture.AdvanceElement)
        {
            displayInstruction = 0;
        }
    }

    public void SetTowerInstruction(bool isTower)
    {
        this.isTower = isTower;

        // Only enabling resets to the first page; passing false leaves the index where it was.
        if (isTower)
        {
            displayInstruction = 0;
        }
    }

    public void SetElementInstruction(bool isElement)
    {
        this.isElement = isElement;

        if (isElement)
        {
            displayInstruction = 0;
        }
    }
}
