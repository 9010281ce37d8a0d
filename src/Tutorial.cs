/*
 * Drives a scripted tutorial as a list of steps walked through by index. CreateChat fills the list
 * with chat lines and control words; Update, each frame while running, acts on the current step:
 * control words pause or unpause the game, action prompts wait for a flag that other scripts raise
 * through the setters, and plain lines wait for ProceedNextStepTutorial. After each check all
 * flags are cleared, and while the game runs the spawn countdown is held at its starting value
 * until a step releases it. The game starts paused until the player proceeds or skips.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {
	
	private SpawnManager spawnManager;
	public static Tutorial instance;
	/// <summary>
	/// When true and the game is unpaused, Update writes timer back into the spawn countdown each
	/// frame, so no wave starts by itself; steps that let a wave run set it false.
	/// </summary>
	private bool resetTimer = true;

	// Defined GameObject
	public GameObject tutorialRequest;
	public GameObject tutorial;
	public GameObject tutorialChat;
	private Text chat;
	
	/// <summary>
	/// Set only by GameTutorial; until then Update does nothing.
	/// </summary>
	private bool runningTutorial;
	private List<string> description;
	/// <summary>
	/// Index of the current step in description; it only grows, and once it equals the list's
	/// length the tutorial stops acting.
	/// </summary>
	private int displayCount;
	/// <summary>
	/// Raised by other scripts through the setters and cleared by every running Update, so a flag
	/// only counts if the current step is waiting for it at the next Update; a build made during a
	/// plain chat line is dropped.
	/// </summary>
	private bool build, tower, level, enhance, mutate, waveStart, waveEnd;
	/// <summary>
	/// Countdown value captured in Start and used to hold the spawn countdown at its start.
	/// </summary>
	private float timer;

	// Pseudo Java code, called HashMap
	private static Dictionary<string, int> pj;



	//==========================================================================================================================



	void Awake() {
		// The first instance wins; a duplicate only logs and leaves instance pointing at the
		// first.
		if (instance != null) {
			Debug.Log("More than 1 Tutorial.cs appear on this Scene");
		} else {
			instance = this;
		}
	}



	//==========================================================================================================================



	// Use this for initialization
	void Start () {
		// The tutorial panel stays hidden until ProceedTutorial.
		tutorial.SetActive(false);

		// Get reference
		spawnManager = SpawnManager.instance;
		chat = tutorialChat.GetComponent<Text>();
		// Empty until CreateChat runs; ProceedNextStepTutorial indexes it, so it needs an entry at
		// displayCount.
		description = new List<string>();

		// Pause the game
		PlayerStatue.isPausing = true;

		// Local Attribute
		timer = spawnManager.countDownStartWave;
	}

	
	//==========================================================================================================================
	

	// Update is called once per frame
	void Update () {
		// One step check per frame; once displayCount reaches the end, flags are no longer cleared
		// and the countdown is no longer held.
		if (runningTutorial && displayCount < description.Count) {

			// Steps match by exact text, so each label here must equal the string added in
			// CreateChat character for character, line breaks included; changing the text in only
			// one place turns an action prompt into a plain chat line.
			switch (description[displayCount]) {
			// PAUSE GAME
				case "pause":
					// Control words show no text and advance at once, so the following step is
					// acted on in the next frame.
					PlayerStatue.isPausing = true;
					displayCount++;
					break;
			// UNPAUSE GAME
				case "unpause":
					PlayerStatue.isPausing = false;
					displayCount++;
					break;
			// Ask player to build tower
				case "Let's try to build\nanother tower now!":
				case "Let's try to build\na tower now!":
				case "Let's try to build\n2 more towers now!":
				case "Let's select the different tower to test the mutation!":
					// Build and selection prompts re-arm the countdown hold every frame, so no
					// wave starts while the player acts.
					chat.text = description[displayCount];
					resetTimer = true;
					if (build == true)
						displayCount++;
					break;
			// Ask player to tap tower
				case "Tap the tower":
					chat.text = description[displayCount];
					// This step re-arms the hold only once the tap arrives; until then resetTimer
					// keeps its previous value.
					if (tower == true) {
						displayCount++;
						resetTimer = true;
					}
					break;
			// Ask player to go back and up level
				case "Go Back and Upgraded tower Now":
					chat.text = description[displayCount];
					resetTimer = true;
					if (level == true)
						displayCount++;
					break;
			// Ask player to enhance
				case "Select the enhance button":
				case "Select the unlocked socket":
				case "Try to insert\none element first":
				case "After socketed,\nclick OK to proceed it":
					chat.text = description[displayCount];
					resetTimer = true;
					if (enhance == true)
						displayCount++;
					break;
			// Ask player to mutate
				case "Select the mutate button":
				case "After selected,\nclick OK to proceed it":
					chat.text = description[displayCount];
					resetTimer = true;
					if (mutate == true)
						displayCount++;
					break;
			// Ask player to start wave
				case "Click on it":
					// After the start button sets the flag, resetTimer becomes false so the
					// countdown it shortened is left to run down.
					chat.text = description[displayCount];
					if (waveStart == true) {
						displayCount++;
						resetTimer = false;
					}
					break;
			// Ask player to sit back and relax. Tutorial will end here.
				case "Well Done!":
				case "Good Luck!":
					chat.text = description[displayCount];
					resetTimer = false;
					// Waits until the running countdown drops below one second, then hides the
					// panel while the wave plays.
					if (spawnManager.GetCountDown() < 1f) {
						displayCount++;
						tutorial.SetActive(false);
					}
					break;
			// Wait for the wave to end, then show the tutorial again
				case "end wave":
					// Waits for the wave-end flag, then shows the panel again and re-arms the
					// countdown hold.
					if (waveEnd == true) {
						displayCount++;
						resetTimer = true;
						tutorial.SetActive(true);
					}
					break;
			// Define a general chat
				default:
					// Plain chat lines only show their text and advance through
					// ProceedNextStepTutorial.
					chat.text = description[displayCount];
					break;
			}

			// Reset bool value
			build = false;
			tower = false;
			level = false;
			enhance = false;
			mutate = false;
			waveStart = false;
			// With flags cleared, the hold below applies only while unpaused, so paused chat
			// leaves the countdown untouched.
			waveEnd = false;

			// Reset the timer
			if (!PlayerStatue.isPausing && resetTimer)
				spawnManager.SetCountDown(timer);
		}
	}


	//==========================================================================================================================


	private void GameTutorial() {
		// CreateChat appends, so each call adds the whole script after any steps already present.
		CreateChat();
		runningTutorial = true;
	}
	


	//==========================================================================================================================
	//==========================================================================================================================



	public void ProceedTutorial() {
		// Swaps the request panel for the tutorial panel and starts the step walk.
		tutorialRequest.SetActive(false);
		tutorial.SetActive(true);
		GameTutorial();
	}
	

	//==========================================================================================================================


	public void SkipTutorial() {
		// Deactivating this object stops Update, so no step runs and the countdown is no longer
		// held; play resumes unpaused.
		this.gameObject.SetActive(false);
		PlayerStatue.isPausing = false;
	}


	//==========================================================================================================================


	public void ProceedNextStepTutorial() {
		// Advances only lines not listed below; the listed action prompts advance in Update when
		// their flag arrives. CreateChat must have run first or the index has no entry.
		string curr = description[displayCount];
		if (
		    curr != "Let's try to build\nanother tower now!"
		    && curr != "Let's try to build\na tower now!"
		    && curr != "Let's try to build\n2 more towers now!"
		    && curr != "Let's select the different tower to test the mutation!"
		    && curr != "Tap the tower"
			&& curr != "Go Back and Upgraded tower Now"
			&& curr != "Select the enhance button"
			&& curr != "Select the unlocked socket"
			&& curr != "Try to insert\none element first"
			&& curr != "After socketed,\nclick OK to proceed it"
			&& curr != "Select the mutate button"
			&& curr != "After selected,\nclick OK to proceed it"
			&& curr != "Click on it"
			&& curr != "Well Done!"
			&& curr != "Good Luck!"
		)
			displayCount++;
	}


	//==========================================================================================================================
	//==========================================================================================================================


	private void CreateChat() {
		// Order matters: steps 0 to 2 advance by ProceedNextStepTutorial, step 3 "unpause" lets
		// play run and moves on at once, step 4 waits for SetBuild(true), then step 5 "pause"
		// stops play for the next chat lines.
		description.Add ("Hey~ I will\nteach you\nhow to play.");
		description.Add ("Do you see\nHexagon Node?\nIt locates at\nmiddle of the map.");
		description.Add ("Once you tapped on it,\nyou can build\ntower on it.");
		description.Add ("unpause");
		description.Add ("Let's try to build\na tower now!");
		description.Add ("pause");
		description.Add ("Great Jobs!\nYou success to build tower.");
		description.Add ("Tower will\nattack and kill\n the enemies.");
		description.Add ("Building towers\nwill cost golds");
		description.Add ("Number of gold\ndisplays on the\ntop left corner.");
		description.Add ("Okay, It's\ntime to kill\nthe enemies!");
		description.Add ("You can see a timer\nfrom the middle-top side");
		description.Add ("It shows the\ncountdown of enemy\nwaves spawned\non the map");
		description.Add ("Of course,\nyou can start the\nwave immediately!");
		description.Add ("Did you noticed\na Start button\nlocates at the\nbottom-right side?");
		description.Add ("unpause");
		// Waits for SetWaveStart(true); the "Well Done!" and "end wave" steps after it follow the
		// wave that then starts.
		description.Add ("Click on it");
		description.Add ("Well Done!");
		description.Add ("end wave");
		description.Add ("pause");
		description.Add ("I think you know\nhow to build towers right?");
		description.Add ("I'm going to\nteach you how to\nbuild Advance Tower!");
		description.Add ("unpause");
		description.Add ("Let's try to build\nanother tower now!");
		description.Add ("Tap the tower");
		description.Add ("pause");
		description.Add ("Good job! You can\nsee 4 functions\nprompt out at the bottom side");
		description.Add ("unpause");
		description.Add ("Select the mutate button");
		description.Add ("Nice! You can see\nmutation progress now.");
		description.Add ("Let's select the different tower to test the mutation!");
		description.Add ("After selected,\nclick OK to proceed it");
		description.Add ("unpause");
		description.Add ("Well Done!");
		description.Add ("end wave");
		description.Add ("pause");
		description.Add ("Since you know how to build and mutate towers");
		description.Add ("I'm going to teach you the last function, Enhance!");
		description.Add ("unpause");
		description.Add ("Tap the tower");
		description.Add ("Select the enhance button");
		description.Add ("pause");
		description.Add ("Gratz, you can insert elements\ninto towers now");
		description.Add ("Wait a second!\nThe sockets are locked!");
		description.Add ("You need to upgrade towers first!");
		description.Add ("unpause");
		description.Add ("Go Back and Upgraded tower Now");
		description.Add ("Select the enhance button");
		description.Add ("Select the unlocked socket");
		description.Add ("Try to insert\none element first");
		description.Add ("After socketed,\nclick OK to proceed it");
		description.Add ("pause");
		description.Add ("Great Job!");
		description.Add ("Lastly, every 5 wave will spawn the mega minions");
		description.Add ("They will destroy your towers.");
		description.Add ("Therefore, you must build tower wisely");
		description.Add ("Congratz! You know everything of this game.");
		description.Add ("unpause");
		description.Add ("Good Luck!");
		description.Add ("end wave");
		description.Add ("pause");
		description.Add ("Hey, I forget\nto tell you\nsomething.");
		description.Add ("Every mutation has 20% chances to success.");
		description.Add ("Only one tower\nhas the chance\nto success mutation.");
		description.Add ("Another tower will be\ndestroyed and abandoned");
		description.Add ("It still can helps you to block the enemies");
		description.Add ("Do you see the i-logo at the top-right corner?");
		description.Add ("There's it~\nIt is the instruction of\ntowers and elements");
		description.Add ("You can check more\ndetails of mutation & enhancement\nfrom instruction");
		description.Add ("unpause");
		description.Add ("Good Luck!");
	}


	//==========================================================================================================================


	public void SetBuild(bool build) {
		// Each setter only raises a flag; the next running Update reads it and then clears it.
		this.build = build;
	}


	//==========================================================================================================================


	public void SetTower(bool tower) {
		this.tower = tower;
	}


	//==========================================================================================================================


	public void SetLevel(bool level) {
		this.level = level;
	}


	//==========================================================================================================================


	public void SetEnhance(bool enhance) {
		this.enhance = enhance;
	}
	

	//==========================================================================================================================


	public void SetMutate(bool mutate) {
		this.mutate = mutate;
	}


	//==========================================================================================================================


	public void SetWaveStart(bool waveStart) {
		this.waveStart = waveStart;
	}


	//==========================================================================================================================


	public void SetWaveEnd(bool waveEnd) {
		this.waveEnd = waveEnd;
	}
}
