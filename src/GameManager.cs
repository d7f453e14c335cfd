/*
 * A lazily created singleton, a plain C# object rather than a component, that holds state shared
 * across scenes. This includes player and camera references, enemy and wave counters, score, the
 * sound setting, and the unlock and ability arrays. ResetVariables clears the per-level part but
 * leaves the arrays, spawnInterval and soundSwitch alone. SaveArray and LoadArray store int arrays
 * in PlayerPrefs under one key per element, made of the name plus the index.
 */
using UnityEngine;
using System.Collections;

public class GameManager 
{
	private static GameManager _instance;
	
	public ArrayList currentEnemy = new ArrayList();
	
	public readonly float scoreMutipher = 5.0f;
	public float spawnInterval = 5.0f;
	public bool soundSwitch = true;
	
	public GameObject myPlayer;
	public Transform myPlayerTransform;
	public Player1 myPlayerScript;
	public GameObject theMainCamera;
	public CameraMovement theCameraScript;
	public float enemyPower;
	public float maxEnemyPower;
	public int wave;
	public int maxWave;
	public int liveEnemy;
	public int liveBuilding;
	public StoryBoard myStoryBoardScript;
	public float currentScore;
	public AudioSource soundGenerator;
	public int numberOfRepresentives;
	
	public int[] helpList = new int[16] {1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1};
	public int[] abilityList = new int[18] {1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1};
	/// <summary>
	/// AbilityManager.Awake replaces this default with the saved set or with its own default.
	/// </summary>
	public int[] currentAbility = new int[4] {0,5,11,15};
	public int[] levelUnlocked = new int[] {1,0,0,0,0,0};
	public int[] highScore = new int[6];
	
	/// <summary>
	/// Created on first access and reused from then on.
	/// </summary>
	public static GameManager GetInstance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameManager();
			}
			return _instance;
		}
	}
	
	public void ResetVariables()
	{
		myPlayer = null;
		theMainCamera = null;
		theCameraScript = null;
		
		myPlayerTransform = null;
		myPlayerScript = null;
		
		enemyPower = 0;
		maxEnemyPower = 0;
		wave = 0;
		liveEnemy = 0;
		liveBuilding = 0;
		currentEnemy.Clear();
		currentScore = 0;
		
		numberOfRepresentives = 0;
		
		soundGenerator = null;
	}
	
	public void SaveArray(string tempName, int[] helpArray)
	{
		// Example: SaveArray("currentAbility", {0,5,-1,-1}) writes currentAbility0=0,
		// currentAbility1=5, currentAbility2=-1 and currentAbility3=-1.
		for(int i = 0; i <= helpArray.Length - 1; i += 1)
        {
			string tempString = tempName + i.ToString();
			PlayerPrefs.SetInt(tempString,helpArray[i]);
        }
		PlayerPrefs.Save();
	}
	
	public int[] LoadArray(string tempName, int tempNumber)
	{
		int[] tempArray = new int[tempNumber];
		for(int i = 0; i <= tempNumber - 1; i += 1)
        {
			// A missing key reads as 0, and tempNumber must match the saved length to read back
			// the same array.
			tempArray[i] = PlayerPrefs.GetInt(tempName + i.ToString());
        }
		return tempArray;
	}
}
