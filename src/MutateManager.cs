using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class MutateManager : MonoBehaviour
{
	private ActionManager actionManager;
	private SoundManager soundManager;
	private Tutorial tutorial;

	[HideInInspector] 
	public static MutateManager instance;

	// variable for storing texture
	public Texture towerArrow;
	public Texture towerCannon;
	public Texture towerLaser;
	public Texture towerMachineGun;
	public Texture towerInferno;
	public Texture towerAura;

	// variable for mutation probability and the cost of mutate
	[Header("Tower Mutate Setting")]
	public float mutateCost = 30;
	[Range(0, 1)]
	public float probability = 0.1f;
	private float defaultProbability;
	private int totalTowerToMutate = 2;

	// variable determine the tower selected to mutate
	private int towerOneInstance = 0;
	private int towerTwoInstance = 0;
	private int towerOneLevel = 0;
	private int towerTwoLevel = 0;
    private bool towerOneSelected;
    private bool towerTwoSelected;
    private TowerManager.Tower towerOneIndex;
	private TowerManager.Tower towerTwoIndex;
	private TowerManager.Tower towerResultIndex;
	private RawImage resultTowerImg;

	// variable determine the mutation in process
	private bool isMutating = false;

	// variable for panel
	private bool isShowing = false;
	[Header("UI Setting")]
	public GameObject mutateChance;
	public Vector3 offset;
	public Vector2 resolutionOffset;
	public Text mutateCostText;

    //Variable for audio
    private AudioSource audioSource;

    // Variable for Notification
    public GameObject actionNotification;
	public GameObject currencyNotification;

	void Awake()
	{
		// A second copy logs a message and returns, so the first one stays as the shared instance.
		if (instance != null)
		{
			Debug.Log("More than 1 Element Manager.cs appear on this Scene");
			return;
		}
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		actionManager = ActionManager.instance;
		soundManager = SoundManager.instance;
		tutorial = Tutorial.instance;

		if (transform.childCount > 0)
		{
			// loop to find the result tower image
			for (int i = 0; i < transform.childCount; i++)
			{
				// If no child carries this tag, resultTowerImg stays null and SetMutateTower
				// cannot set the result image.
				if (transform.GetChild(i).CompareTag("Result_Mutate_Tower"))
				{
					resultTowerImg = transform.GetChild(i).GetComponent<RawImage>();

					if (resultTowerImg == null)
					{
						resultTowerImg = transform.GetChild(i).gameObject.AddComponent<RawImage>();
					}
					break;
				}
			}
		}

		// store the default tower mutate probability
		defaultProbability = probability;

		// display the mutate cost
		mutateCostText.text = "$ " + mutateCost;

        // store the audio component
        audioSource = GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update ()
	{
			
	}

    public void MutateCancel()
    {
        isMutating = false;
        TotalTowerSelected();
    }

	/// <summary>
	/// Every confirm, successful or not, recounts Tower.totalMutateTowerSelected from the two
	/// selection flags before anything else runs.
	/// </summary>
	public void MutateConfirm()
	{
		TotalTowerSelected();

		switch (towerResultIndex)
		{
			case TowerManager.Tower.TowerMachineGun:
			case TowerManager.Tower.TowerInferno:
			case TowerManager.Tower.TowerAura:
				{
					// check if the player have enough currency to buy the mutated tower
					if (PlayerStatue.currency >= mutateCost)
					{
						bool mutated = false;
						isMutating = true;
						// The destroy flag and isMutating are set before the nodes are changed,
						// and they stay set here until cancel or SetMutateStatue clears
						// isMutating.
						actionManager.SetTowerDestroyStatue(true);

						// Each tower gets its own roll, and only the first success becomes the new
						// kind. If tower one succeeds, tower two is always cleared. If tower one
						// fails, tower two still gets a roll. With probability 0.3 the overall
						// success chance is 0.3 + 0.7 × 0.3 = 0.51, higher than the shown per-roll
						// figure.
						for (int i = 0; i < totalTowerToMutate; i++)
						{
							// random a number from 0 - 1
							float random = Random.Range(0, 1.0f);

							// if random a smaller number, create the mutated tower successfully, else then abort mutation
							if (probability >= random && mutated == false)
							{
								switch (i)
								{
									case 0:
										{
											CreateMutatedTower(towerOneInstance);
											break;
										}
									case 1:
										{
											CreateMutatedTower(towerTwoInstance);
											break;
										}
								}
								mutated = true;
							}
							else
							{
								switch (i)
								{
									case 0:
										{
											CreateAbandonedTower(towerOneInstance);
											break;
										}
									case 1:
										{
											CreateAbandonedTower(towerTwoInstance);
											break;
										}
								}
							}
						}

						// assign value to notification
						if (actionNotification != null)
						{
							actionNotification.GetComponent<Notification>().SetColor(1, 1, 1);

							if (mutated)
							{
								actionNotification.GetComponent<Notification>().SetText("Mutation Successful");
							}
							else
							{
								actionNotification.GetComponent<Notification>().SetText("Mutation Failed");
							}
						}

					    // Assigning the clip replaces any sound already playing on this source.
					    audioSource.clip = soundManager.mutateCompleted;
					    audioSource.volume = soundManager.GetSoundVolume();
					    audioSource.Play();

						// deduct player's currency
						PlayerStatue.currency -= mutateCost;

						// assign value to notification
						if (currencyNotification != null)
						{
							currencyNotification.GetComponent<Notification>().SetText("- " + mutateCost);
							currencyNotification.GetComponent<Notification>().SetColor(1, 0, 0);
						}

						// set the tutorial mutate step true
						if (tutorial != null)
						{
							tutorial.SetMutate(true);
						}
					}
					else
					{
						// assign value to notification
						if (actionNotification != null)
						{
							actionNotification.GetComponent<Notification>().SetText("No Enough Gold To Mutate");
							actionNotification.GetComponent<Notification>().SetColor(1, 1, 1);

						    audioSource.clip = soundManager.noGoldPerformFunction;
						    audioSource.volume = soundManager.GetSoundVolume();
						    audioSource.Play();
					    }
					}
					break;
				}
			// SetMutateTower leaves towerResultIndex as None when the pair is not a known recipe,
			// so this branch covers both too few towers and an invalid combination.
			default:
				{
					// assign value to notification
					if (actionNotification != null)
					{
						actionNotification.GetComponent<Notification>().SetText("No Enough 2 Towers To Mutate");
						actionNotification.GetComponent<Notification>().SetColor(1, 1, 1);

                        audioSource.clip = soundManager.noEnoughTower;
                        audioSource.volume = soundManager.GetSoundVolume();
					    audioSource.Play();
                    }
					break;
				}
		}
	}

	// calculate the mutate tower selected
	void TotalTowerSelected()
	{
		// The count is always rebuilt from the flags, so it ranges from 0 to 2.
		Tower.totalMutateTowerSelected = 0;

		if (towerOneSelected)
		{
			Tower.totalMutateTowerSelected++;
		}
		if (towerTwoSelected)
		{
			Tower.totalMutateTowerSelected++;
		}
	}

	// set the mutate tower texture via the object's tags
	public void SetMutateTower(TowerManager.Tower tower, int towerInstance, string UI_Name)
	{
		// assign value to the particular tower according to the UI name
		if (UI_Name == "First_Mutate_Tower")
		{
			towerOneInstance = towerInstance;
			towerOneIndex = tower;
		}
		else if (UI_Name == "Second_Mutate_Tower")
		{
			towerTwoInstance = towerInstance;
			towerTwoIndex = tower;
		}
		else
		{
			// pass the tower's instance id to be compare for the usage of take the game object from the map later
			towerOneInstance = towerTwoInstance = towerInstance;
			towerOneIndex = towerTwoIndex = TowerManager.Tower.None;
		}

		// loop through the children
		for (int i = 0; i < transform.childCount; i++)
		{
			RawImage rawImage = transform.GetChild(i).GetComponent<RawImage>();

			// A null name hides all three images, while a named slot shows only the child whose
			// tag matches it.
			if (UI_Name == null)
			{
				if (transform.GetChild(i).CompareTag("First_Mutate_Tower"))
				{
					rawImage.texture = null;
					rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, 0);
				}
				else if (transform.GetChild(i).CompareTag("Second_Mutate_Tower"))
				{
					rawImage.texture = null;
					rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, 0);
				}
				else if (transform.GetChild(i).CompareTag("Result_Mutate_Tower"))
				{
					rawImage.texture = null;
					rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, 0);
				}
			}
			else
			{
				if (transform.GetChild(i).CompareTag(UI_Name))
				{
					// Only the three base kinds get an icon. Any other kind leaves the slot's
					// texture and alpha unchanged.
					if (tower == TowerManager.Tower.TowerArrow)
					{
						rawImage.texture = towerArrow;
						rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, 1);
					}
					else if (tower == TowerManager.Tower.TowerCannon)
					{
						rawImage.texture = towerCannon;
						rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, 1);
					}
					else if (tower == TowerManager.Tower.TowerLaser)
					{
						rawImage.texture = towerLaser;
						rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, 1);
					}
					break;	// found the particular object based on the UI name, so escape the current foor loop
				}
			}
		}

		// reset probability
		probability = defaultProbability;

		// prepare to check the number of level of each tower and then multiply with 10% as probability addition
		int level_1 = towerOneLevel - 1;
		if (level_1 <= 0)
		{
			level_1 = 0;
		}

		int level_2 = towerTwoLevel - 1;
		if (level_2 <= 0)
		{
			level_2 = 0;
		}

		// determine the tower index mutation then assign related texture to image and display it
		if (towerOneIndex == TowerManager.Tower.TowerArrow && towerTwoIndex == TowerManager.Tower.TowerCannon)
		{
			towerResultIndex = TowerManager.Tower.TowerMachineGun;
			resultTowerImg.texture = towerMachineGun;
			resultTowerImg.color = new Color(resultTowerImg.color.r, resultTowerImg.color.g, resultTowerImg.color.b, 1);
			resultTowerImg.transform.GetChild(0).GetComponent<Text>().enabled = true;
			probability += 0.1f * (level_1 + level_2);
			Debug.Log(probability + " " + level_1 + " " + level_2);

			// display the current probability chance of mutation sucess
			if (mutateChance != null)
				mutateChance.GetComponent<Text>().text = (probability * 100) + "%";

			// set the tutorial build step true
			if (tutorial != null)
			{
				// Picking a valid pair counts as the tutorial's build step.
				tutorial.SetBuild(true);
			}
		}
		else
		if (towerOneIndex == TowerManager.Tower.TowerCannon && towerTwoIndex == TowerManager.Tower.TowerArrow)
		{
			towerResultIndex = TowerManager.Tower.TowerMachineGun;
			resultTowerImg.texture = towerMachineGun;
			resultTowerImg.color = new Color(resultTowerImg.color.r, resultTowerImg.color.g, resultTowerImg.color.b, 1);
			resultTowerImg.transform.GetChild(0).GetComponent<Text>().enabled = true;
			probability += 0.1f * (level_1 + level_2);
			Debug.Log(probability + " " + level_1 + " " + level_2);

			// display the current probability chance of mutation sucess
			if (mutateChance != null)
				mutateChance.GetComponent<Text>().text = (probability * 100) + "%";

			// set the tutorial build step true
			if (tutorial != null)
			{
				tutorial.SetBuild(true);
			}
		}
		else
		if (towerOneIndex == TowerManager.Tower.TowerCannon && towerTwoIndex == TowerManager.Tower.TowerLaser)
		{
			towerResultIndex = TowerManager.Tower.TowerInferno;
			resultTowerImg.texture = towerInferno;
			resultTowerImg.color = new Color(resultTowerImg.color.r, resultTowerImg.color.g, resultTowerImg.color.b, 1);
			resultTowerImg.transform.GetChild(0).GetComponent<Text>().enabled = true;
			// This form matches the clamped level_1 + level_2 only when both levels are at least
			// 1.
			probability += 0.1f * (towerOneLevel + towerTwoLevel - 2);

			// display the current probability chance of mutation sucess
			if (mutateChance != null)
				mutateChance.GetComponent<Text>().text = (probability * 100) + "%";

			// set the tutorial build step true
			if (tutorial != null)
			{
				tutorial.SetBuild(true);
			}
		}
		else
		if (towerOneIndex == TowerManager.Tower.TowerLaser && towerTwoIndex == TowerManager.Tower.TowerCannon)
		{
			towerResultIndex = TowerManager.Tower.TowerInferno;
			resultTowerImg.texture = towerInferno;
			resultTowerImg.color = new Color(resultTowerImg.color.r, resultTowerImg.color.g, resultTowerImg.color.b, 1);
			resultTowerImg.transform.GetChild(0).GetComponent<Text>().enabled = true;
			probability += 0.1f * (towerOneLevel + towerTwoLevel - 2);

			// display the current probability chance of mutation sucess
			if (mutateChance != null)
				mutateChance.GetComponent<Text>().text = (probability * 100) + "%";

			// set the tutorial build step true
			if (tutorial != null)
			{
				tutorial.SetBuild(true);
			}
		}
		else
		if (towerOneIndex == TowerManager.Tower.TowerArrow && towerTwoIndex == TowerManager.Tower.TowerLaser)
		{
			towerResultIndex = TowerManager.Tower.TowerAura;
			resultTowerImg.texture = towerAura;
			resultTowerImg.color = new Color(resultTowerImg.color.r, resultTowerImg.color.g, resultTowerImg.color.b, 1);
			resultTowerImg.transform.GetChild(0).GetComponent<Text>().enabled = true;
			probability += 0.1f * (towerOneLevel + towerTwoLevel - 2);

			// display the current probability chance of mutation sucess
			if (mutateChance != null)
				mutateChance.GetComponent<Text>().text = (probability * 100) + "%";

			// set the tutorial build step true
			if (tutorial != null)
			{
				tutorial.SetBuild(true);
			}
		}
		else
		if (towerOneIndex == TowerManager.Tower.TowerLaser && towerTwoIndex == TowerManager.Tower.TowerArrow)
		{
			towerResultIndex = TowerManager.Tower.TowerAura;
			resultTowerImg.texture = towerAura;
			resultTowerImg.color = new Color(resultTowerImg.color.r, resultTowerImg.color.g, resultTowerImg.color.b, 1);
			resultTowerImg.transform.GetChild(0).GetComponent<Text>().enabled = true;
			probability += 0.1f * (towerOneLevel + towerTwoLevel - 2);

			// display the current probability chance of mutation sucess
			if (mutateChance != null)
				mutateChance.GetComponent<Text>().text = (probability * 100) + "%";

			// set the tutorial build step true
			if (tutorial != null)
			{
				tutorial.SetBuild(true);
			}
		}
		else
		{
			towerResultIndex = TowerManager.Tower.None;
			resultTowerImg.texture = null;
			resultTowerImg.color = new Color(resultTowerImg.color.r, resultTowerImg.color.g, resultTowerImg.color.b, 0);
			resultTowerImg.transform.GetChild(0).GetComponent<Text>().enabled = false;

			// display the current probability chance of mutation sucess
			if (mutateChance != null)
				mutateChance.GetComponent<Text>().text = "0%";
		}
	}

	public int GetTowerOneInstance()
	{
		return towerOneInstance;
	}

	public int GetTowerTwoInstance()
	{
		return towerTwoInstance;
	}

	/// <summary>
	/// Lets outside code clear or set the mutating state that MutateConfirm sets to true.
	/// </summary>
	public void SetMutateStatue(bool mutating)
	{
		isMutating = mutating;
	}

	public bool GetMutateStatue()
	{
		return isMutating;
	}

	public void SetTowerOneLevel(int level)
	{
		towerOneLevel = level;
	}

	public void SetTowerTwoLevel(int level)
	{
		towerTwoLevel = level;
	}

	// set both variable to determine if any one/two of the towers in the mutate panel is selected
	public void SetTowerOneSelected(bool selected)
	{
		towerOneSelected = selected;
	}
	public void SetTowerTwoSelected(bool selected)
	{
		towerTwoSelected = selected;
	}

	// set how this panel works
	public void ControlPanel(bool show)
	{
		// if isShowing is true and show is false, then hide the panel
		if (isShowing == true && show == false)
		{
			// move the transform to 3d world by offsetting the 2d ui panel
			transform.position -= (offset / resolutionOffset.y) * Screen.height;
			isShowing = false;
		}

		// if isShowing is false and show is true, then show the panel
		if (isShowing == false && show == true)
		{
			// move the transform to 3d world by offsetting the 2d ui panel
			transform.position += (offset / resolutionOffset.y) * Screen.height;
			isShowing = true;
		}
	}

	// create mutated tower in the map
	void CreateMutatedTower(int towerInstance)
	{
		// Assumes one object tagged Map_Path whose direct children hold the Node components.
		// Children without a Node are skipped.
		GameObject path = GameObject.FindGameObjectWithTag("Map_Path");

		for (int i = 0; i < path.transform.childCount; i++)
		{
			if (path.transform.GetChild(i).GetComponent<Node>() != null)
			{
				Transform node = path.transform.GetChild(i);

				if (node.GetComponent<Node>().GetTower() != null)
				{
					// compare the current node has build tower or not and then compare the tower id to create mutated tower
					if (towerInstance == node.GetComponent<Node>().GetTower().GetInstanceID() - 2)
					{
						// The node gets the result kind plus the mutate flag. It is left to Node
						// to replace the tower.
						node.GetComponent<Node>().SetTowerIndex(towerResultIndex);
						node.GetComponent<Node>().SetMutateTower(true);

						// when tower mutated, break the for loop and stop checking
						break;
					}
				}
			}
		}
	}

	// clear the tower that was not mutated from the map
	void CreateAbandonedTower(int towerInstance)
	{
		GameObject path = GameObject.FindGameObjectWithTag("Map_Path");

		for (int i = 0; i < path.transform.childCount; i++)
		{
			if (path.transform.GetChild(i).GetComponent<Node>() != null)
			{
				Transform node = path.transform.GetChild(i);

				if (node.GetComponent<Node>().GetTower() != null)
				{
					if (towerInstance == node.GetComponent<Node>().GetTower().GetInstanceID() - 2)
					{
						// Setting None together with the mutate flag is what clears this tower
						// from its node.
						node.GetComponent<Node>().SetTowerIndex(TowerManager.Tower.None);
						node.GetComponent<Node>().SetMutateTower(true);
						break;
					}
				}
			}
		}
	}
}
