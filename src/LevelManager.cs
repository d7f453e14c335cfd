/*
 * Runs one level. On Awake it registers the player, camera and story board with the GameManager
 * singleton and resets that singleton's per-level counters. Each frame it spawns representatives
 * and cat boxes on timers, advances the wave, shows story lines, and counts the displayed score up
 * toward the real one. When the player's death flag is seen, GameOver runs once, because it sets
 * hasEndBox. GameOver rolls a final mark from the score band, shows the end box, records the high
 * score and unlocks, and saves both arrays. Once hasEndBox is set, the representative, wave and
 * story steps stop.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {

	public int levelIndex;
	/// <summary>
	/// A list of transforms that holds the bodys of player tanks.
	/// </summary>
	public Transform tankBodys;
	/// <summary>
	/// A list of transforms that holds the towers of player tanks.
	/// </summary>
	public Transform tankTowers;

	public float maxLvlPower = 10;
	public float powerIncreaseSpeed = 5;
	public float dialogDuration = 30;
	public string[] story;
	public int[] storyWave;
	public int[] portraitIndex;
	public GameObject storyBoard;
	
	public tk2dTextMesh scoreText;
	/// <summary>
	/// comments, scoreAndComments and the columns of scoreFinal are read by the same band index, so
	/// all three need nine entries. scoreAndComments must rise for the band search to work.
	/// </summary>
	public string[] comments = new string[9];
	public float[] scoreAndComments = new float[9];
	/// <summary>
	/// Row 0 holds each band's lowest mark and row 1 its exclusive upper limit for the integer
	/// roll. Band 8, for example, rolls 97 to 100.
	/// </summary>
	public int[,] scoreFinal = {{1, 11, 31, 46, 60, 71, 81,  91, 97},
								{11,31, 46, 60, 71, 81, 91, 100,101}};
	public Transform endBox;

	public AudioSource soundGenerator;

	private StoryBoard _theStoryBoard;
	private float _currentScoreSave;
	private float _dialogDurationTemp;
	/// <summary>
	/// -1 means no story entry is pending.
	/// </summary>
	private int _storyIndex = -1;

	public float catBoxGenerationTime;
	/// <summary>
	/// The first cat box comes after 40 seconds, whatever catBoxGenerationTime is.
	/// </summary>
	private float _catBoxGenTemp = 40;
	public GameObject catBox;
	public Vector2 catBoxInsBoundary = new Vector2(42,28);
	
	public bool representiveExist;
	public int representIndex;
	public GameObject[] representivesBody = new GameObject[3];
	public AudioClip button;
	private Transform _camera;
	public float representInsTime = 125;
	public float representInsTemp = 125;
	public bool hasEndBox;
	private Transform _endBox;
	public string[] representDialog1 = new string[3];
	public string[] representDialog2 = new string[3];

	// Use this for initialization
	void Awake () {
		// Assigning player things
		GameManager.GetInstance.myPlayer = GameObject.FindGameObjectWithTag ("Player");
		GameManager.GetInstance.theMainCamera = GameObject.FindGameObjectWithTag ("MainCamera");
		GameManager.GetInstance.theCameraScript = GameManager.GetInstance.theMainCamera.GetComponent<CameraMovement> ();
		GameManager.GetInstance.myPlayerTransform = GameManager.GetInstance.myPlayer.transform;
		GameManager.GetInstance.myPlayerScript = GameManager.GetInstance.myPlayer.GetComponent<Player1> ();

		// These shared fields are cleared so no earlier values carry into this level.
		GameManager.GetInstance.enemyPower = 0;
		GameManager.GetInstance.maxEnemyPower = maxLvlPower;
		GameManager.GetInstance.wave = 0;
		GameManager.GetInstance.liveEnemy = 0;
		GameManager.GetInstance.liveBuilding = 0;
		GameManager.GetInstance.currentEnemy.Clear ();
		GameManager.GetInstance.currentScore = 0;
		GameManager.GetInstance.numberOfRepresentives = 0;
		GameManager.GetInstance.soundGenerator = soundGenerator;

		// Decide Tank
		GameManager.GetInstance.myPlayerScript.playerBody = tankBodys;
		GameManager.GetInstance.myPlayerScript.playerTower = tankTowers;

		_camera = GameManager.GetInstance.theMainCamera.transform;

		// If story and its boundary is different, which means it's wrongly set.
		if(story.Length != storyWave.Length) Debug.Log("The story doesn't match its length.");

		if(story != null && story.Length > 0)
		{
			_storyIndex = 0;
		}

		_theStoryBoard = storyBoard.GetComponent<StoryBoard> ();
		GameManager.GetInstance.myStoryBoardScript = _theStoryBoard;
	}
	
	// Update is called once per frame
	void Update () {

		representInsTime -= Time.deltaTime;
		// A representative spawns only if none is alive, the story board is idle and the level has
		// not ended.
		if(representiveExist && !hasEndBox && representInsTime <=0 && !_theStoryBoard.isOnShow && GameManager.GetInstance.numberOfRepresentives <1)
		{
			representInsTime = representInsTemp;
			int temp;
			// If setting index is below 0, pick a random one, or instantiate the set one
			if(representIndex<0)
			{
				// The integer Random.Range excludes 3, so this picks one of the three array slots.
				temp = Random.Range(0 , 3);
				Instantiate(representivesBody[temp],GameManager.GetInstance.theMainCamera.transform.position + new Vector3(0,13,10), Quaternion.identity);
			}
			else
			{
				temp = representIndex;
				// Changing the next one
				representIndex = Random.Range(0,3);
				Instantiate(representivesBody[temp],GameManager.GetInstance.theMainCamera.transform.position + new Vector3(0,13,10), Quaternion.identity);
			}
			// The portrait index is 5 minus the slot, giving portraits 5, 4 and 3.
			StartCoroutine(_theStoryBoard.ShowBoard(representDialog1[temp], 5-temp));
		}

		if(!GameManager.GetInstance.myPlayerScript.death)
		{
			// Cat boxes are only timed while the player is alive.
			_catBoxGenTemp -= Time.deltaTime;
			if(_catBoxGenTemp <= 0)
			{
				Vector3 geneRandomPosition = new Vector3(Random.Range(-catBoxInsBoundary.x,catBoxInsBoundary.x), Random.Range(-catBoxInsBoundary.y, catBoxInsBoundary.y),0);
				// If any collider lies within 1.5 units, nothing spawns. The timer stays at or
				// below zero, so a new position is tried next frame.
				if(Physics.CheckSphere(geneRandomPosition, 1.5f))
				{
				}
				else
				{
					Instantiate(catBox, geneRandomPosition, Quaternion.identity);
					_catBoxGenTemp = catBoxGenerationTime;
				}
			}
		}
		else if(!hasEndBox)
		{
			GameOver();
		}

		// _dialogDurationTemp starts at 0, so the first frame already moves the wave from 0 to 1.
		_dialogDurationTemp -= Time.deltaTime;
		if(_dialogDurationTemp <= 0 && !hasEndBox)
		{
			_dialogDurationTemp = dialogDuration;
			GameManager.GetInstance.wave ++;
			// The power cap grows linearly. With 10 and 5, wave 3 gives 10 + 5*3 = 25.
			GameManager.GetInstance.maxEnemyPower = maxLvlPower + powerIncreaseSpeed*GameManager.GetInstance.wave;
		}

		// Entries show in order once the wave equals their storyWave value, waiting while the
		// board is busy. After the last entry, the index returns to -1.
		if(_storyIndex >= 0 && GameManager.GetInstance.wave == storyWave[_storyIndex] && !_theStoryBoard.isOnShow && !hasEndBox)
		{
			StartCoroutine(_theStoryBoard.ShowBoard(story[_storyIndex], portraitIndex[_storyIndex]));
			_storyIndex ++;
			if(_storyIndex == storyWave.Length) _storyIndex = -1;
		}

		// Socre Setting
		if(_currentScoreSave < GameManager.GetInstance.currentScore*GameManager.GetInstance.scoreMutipher)
		{
			_currentScoreSave ++;
			_currentScoreSave = Mathf.Ceil (_currentScoreSave);
			scoreText.text = _currentScoreSave.ToString();
			scoreText.Commit ();
		}
	}

	void GameOver()
	{
		if(GameManager.GetInstance.soundSwitch)
		{
			GameManager.GetInstance.soundGenerator.PlayOneShot(button);
		}

		int indexTemp = 0;
		float temp = Mathf.Ceil(GameManager.GetInstance.currentScore*GameManager.GetInstance.scoreMutipher);
		// The search stops at the first threshold above the score. A score at or above every
		// threshold clamps to the last band.
		while(temp >= scoreAndComments[indexTemp])
		{
			indexTemp ++;
			if(indexTemp >= scoreAndComments.Length)
			{
				indexTemp = scoreAndComments.Length-1;
				break;
			}
		}
		int score = Random.Range(scoreFinal[0,indexTemp], scoreFinal[1,indexTemp]);

		hasEndBox = true;
		// Putting the comments out
		_endBox = Instantiate (endBox, _camera.position + new Vector3(0,20,2), Quaternion.identity) as Transform;
		_endBox.transform.parent = _camera;
		EndBox endBoxScript = _endBox.GetComponent <EndBox> ();
		
		// In the top band, the last comment appears only for a roll of exactly 100. Otherwise the
		// one before it is used.
		if(indexTemp == scoreAndComments.Length-1 && score != 100)
		{
			indexTemp -= 1;
		}
		endBoxScript.SetText(score.ToString(), comments[indexTemp]);

		// Record the high score
		int tempScore = Mathf.FloorToInt(temp);
		if(GameManager.GetInstance.highScore[levelIndex] < tempScore)
		{
			GameManager.GetInstance.highScore[levelIndex] = tempScore;
		}

		// Which level is unlocked
		if(score >= 60 && levelIndex < GameManager.GetInstance.levelUnlocked.Length-2)
			GameManager.GetInstance.levelUnlocked[levelIndex+1] = 1;

		// Save
		GameManager.GetInstance.SaveArray ("highScore", GameManager.GetInstance.highScore);
		GameManager.GetInstance.SaveArray ("levelUnlocked", GameManager.GetInstance.levelUnlocked);
	}

	public void OnRepresentiveDeath(int reIndex)
	{
		// The second line for that representative uses the same 5-minus-index portrait, and it is
		// skipped if the board is already showing.
		if(!_theStoryBoard.isOnShow) StartCoroutine(_theStoryBoard.ShowBoard(representDialog2[reIndex], 5-reIndex));
	}
}
