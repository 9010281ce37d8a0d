using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the enemy paths in Awake from the order of its children.
/// </summary>
public class WayPoint : MonoBehaviour {

	// Instance
	[HideInInspector]
	public static WayPoint instance;

	// Defined the points
	private Transform[] wayPoints;

	// Dertermine path of AI for this stage
	public static List< List<Transform> > paths;
	public static List<Transform> spawnPoints;
	public static List<Transform> path;
	private int pathCount = -1;



	//==========================================================================================================================



	void Awake() {
		wayPoints = new Transform[this.transform.childCount];
		for (int i = 0; i < wayPoints.Length; i ++)
			wayPoints[i] = this.transform.GetChild(i);

		paths = new List< List<Transform> >();
		pathCount = -1;
		spawnPoints = new List<Transform>();
		path = new List<Transform>();

		ComputePaths();
		DetermineSpawnPoint();

		if (instance != null) {
			Debug.Log("More than 1 Build Manager.cs appear on this Scene");
		} else {
			instance = this;
		}
	}
	

	//==========================================================================================================================
	
	// Use this for initialization
	void Start () {}



	//==========================================================================================================================


	private void DetermineSpawnPoint() {  
		for (int i = 0; i < paths.Count; i ++) {
			// A path holding only its start point gives no spawn point.
			if (paths[i].Count > 1)
				spawnPoints.Add(paths[i][0]);
		}
	}

	/// <summary>
	/// Selects the path whose first point is node. path is left unchanged if none match.
	/// </summary>
	public static void CalculatePath(Transform node) {
		for (int i = 0; i < paths.Count; i ++) {
			if (paths[i].Count > 1) {
				if (paths[i][0] == node) {
					path = paths[i];
					break;
				}
			}
		}
	}

	// This function is separating main nodes to sub-lists
	private void ComputePaths() {
		pathCount = -1;
		// The first child must be an AI_Start_Point, because a plain node before any start point
		// indexes paths at -1. A destination is appended to every path opened so far. For example,
		// S1 A S2 B D gives [S1,A,D] and [S2,B,D].
		foreach (Transform wayPoint in wayPoints) {
			// We meet Start Point, we create a new path
			if (wayPoint.CompareTag("AI_Start_Point")) {
				paths.Add (new List<Transform>());
				paths [++ pathCount].Add (wayPoint);
			}
			// We meet Destination Point, we add Destination point to all paths then
			else if (wayPoint.CompareTag("AI_Destination_Point")) {
				for (int i = 0; i < paths.Count; i ++)
					paths [i].Add (wayPoint);
			}
			// We add main node to current path
			else {
				paths [pathCount].Add (wayPoint);
			}
		}
	}
}
