using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Highlights this shop button every frame while its tower is the one chosen to build and a build
/// is in progress.
/// </summary>
public class Button : MonoBehaviour
{
    private TowerManager towerManager;

    public TowerManager.Tower tower;

    public Sprite defaultImage;
    public Sprite highlightedImage;
    private Image img;

    // Start is called before the first frame update
    void Start()
    {
        towerManager = TowerManager.instance;

        img = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (tower == towerManager.GetTowerToBuildIndex() && towerManager.GetTowerIsBuilding())
        {
            img.sprite = highlightedImage;
        }
        else
        {
            img.sprite = defaultImage;
        }
    }
}
