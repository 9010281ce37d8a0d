/*
 * Holds the scene's tower-building selection and tower setup. Awake publishes one instance through
 * the static field; other scripts then store and read the chosen prefab, its Tower kind, placement
 * offset and price, plus whether a build is in progress, through the setters and getters. Start
 * clears the build flag and writes the price labels for the three basic towers.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerManager : MonoBehaviour {

	// Instance
	[HideInInspector]
	public static TowerManager instance;

	[HideInInspector]
	private bool isBuildingTower;

	// Select info when build tower
	private GameObject towerToBuild;
	/// <summary>
	/// None comes first, so an unset towerToBuildIndex reads as None.
	/// </summary>
	public enum Tower {
		None, TowerArrow, TowerCannon, TowerLaser, TowerMachineGun, TowerInferno, TowerAura,
	};
	private Tower towerToBuildIndex;
	/// <summary>
	/// Offset and price are whatever the caller passes to the setters; nothing here derives them
	/// from the per-tower fields below.
	/// </summary>
	private Vector3 towerOffset;
	private float towerPrice;

	// Defined Abandoned Tower
	public GameObject towerAbandoned;
	public Vector3 towerAbandonedOffset;

	[Header("Basic Tower Attributes")]
	// Defined Prefabs of Towers
	public GameObject towerArrow;
	public Vector3 towerArrowOffset;
	public float towerArrowPrice;
	public Text towerArrowPriceText;
	public GameObject towerCannon;
	public Vector3 towerCannonOffset;
	public float towerCannonPrice;
	public Text towerCannonPriceText;
	public GameObject towerLaser;
	public Vector3 towerLaserOffset;
	public float towerLaserPrice;
	public Text towerLaserPriceText;

	[Header("Advance Tower Attributes")]
	public GameObject towerMachineGun;
	public Vector3 towerMachineGunOffset;
	public GameObject towerInferno;
	public Vector3 towerInfernoOffset;
	public GameObject towerAura;
	public Vector3 towerAuraOffset;

	[Header("General Tower Setting")]
	public int maxLevel = 5;


	//==========================================================================================================================



	void Awake() {
		// The first instance wins; a duplicate only logs and leaves instance pointing at the
		// first.
		if (instance != null) {
			Debug.Log("More than 1 Build Manager.cs appear on this Scene");
		} else {
			instance = this;
		}
	}


	//==========================================================================================================================



	// Use this for initialization
	void Start () {
		// Labels read "$ " followed by the price, e.g. a price of 50 shows as "$ 50"; the advanced
		// towers have no price label.
		isBuildingTower = false;
		// Activate Price Text
		towerArrowPriceText.text = "$ " + towerArrowPrice.ToString();
		towerCannonPriceText.text = "$ " + towerCannonPrice.ToString();
		towerLaserPriceText.text = "$ " + towerLaserPrice.ToString();
	}
	

	//==========================================================================================================================

	
	// Update is called once per frame
	void Update () {}


	//==========================================================================================================================



	// Getter & Setter
	public void SetTowerIsBuilding(bool isBuildingTower) {
		this.isBuildingTower = isBuildingTower;
	}
	public void SetTowerToBuild(GameObject tower) {
		towerToBuild = tower;
	}
	public void SetTowerToBuildIndex(Tower index) {
		towerToBuildIndex = index;
	}
	public void SetTowerOffset(Vector3 offset) {
		towerOffset = offset;
	}
	public bool GetTowerIsBuilding() {
		return isBuildingTower;
	}
	public GameObject GetTowerToBuild() {
		return towerToBuild;
	}
	public Tower GetTowerToBuildIndex() {
		return towerToBuildIndex;
	}
	public Vector3 GetTowerOffset() {
		return towerOffset;
	}
	public void SetTowerPrice(float price) {
		towerPrice = price;
	}
	public float GetTowerPrice() {
		return towerPrice;
	}
}
