using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows its child UI only while the countdown is above 2 seconds. StartWave is a button handler.
/// </summary>
public class WaveManager : MonoBehaviour {
	
	private SpawnManager spawnManager;
	private Tutorial tutorial;
	


	//==========================================================================================================================



	// Use this for initialization
	void Start () {
		spawnManager = SpawnManager.instance;
		tutorial = Tutorial.instance;
	}
	
	
	//==========================================================================================================================
	

	// Update is called once per frame
	void Update () {
		// Make the UI disappear if wave start
		if (spawnManager.GetCountDown() > 2f)
			foreach (Transform child in this.transform)
				child.gameObject.SetActive(true);
		else
			foreach (Transform child in this.transform)
				child.gameObject.SetActive(false);
	}
	

	//==========================================================================================================================


	// Button Method - Start Coundown Start Wave
	public void StartWave() {
		// Ignored while paused. tutorial is null when the scene has no Tutorial.
		if (!PlayerStatue.isPausing) {
			spawnManager.SetStartWaveInstant ();
			if (tutorial != null)
				tutorial.SetWaveStart (true);
		}
	}
}
