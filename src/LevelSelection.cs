/*
 * Runs the level selection screen. Awake resets shared GameManager state and disables the player.
 * It also loads the highScore and levelUnlocked arrays from PlayerPrefs, or creates and saves
 * default arrays. Update tracks only the first touch and treats one that began and ended without
 * moving as a tap. It raycasts the tap against the button layer. Tapping a level button moves the
 * highlight onto it and shows either the level description with a start button or the unlock
 * condition. The start and exit buttons run Exit, which blocks further input, spawns the fade
 * object and loads a scene 0.9 seconds later.
 */
using UnityEngine;
using System.Collections;

public class LevelSelection : MonoBehaviour {
	
	public Transform			tankBody;
	public Transform			tankTower;
	public GameObject			fade;
	
	public GameObject			selectionIndex;
	
	public tk2dTextMesh			levelDestription;
	
	public GameObject			startButton;
	
	public AudioSource 			soundGenerator;
	
	public	AudioClip			button;
	public	AudioClip			pageTurningR2L;
	
	
	
	/// <summary>
	/// Indexed by LevelSelectionButton.buttonIndex. Its size of six matches the highScore and
	/// levelUnlocked arrays.
	/// </summary>
	public	string[]			nextSceneForLoad							= new string[6];

	public	string				openingScene								= "OpeningScene";
	
	private	bool				_hasExited									= false;
	private	bool				_hasMoved									= false;
	private	bool				_touchSinceBegining							= false;

	/// <summary>
	/// Bitmask with only layer 18 set, so the raycast in Update can hit nothing else.
	/// </summary>
	private readonly LayerMask	_buttonLayer = 1 << 18;
	
	private Animation			_selectionAni;
	
	/// <summary>
	/// Set on every level button tap, locked or not. The start button that uses it is only shown
	/// for unlocked levels.
	/// </summary>
	private string				_nextLevel									= "OpeningScene";
	
	private LevelSelectionButton _currentSelectionButton;
	
	void Awake(){
	
		
		GameManager.GetInstance.myPlayer = GameObject.FindGameObjectWithTag("Player");
		
		GameManager.GetInstance.myPlayerTransform = GameManager.GetInstance.myPlayer.transform;
		
		GameManager.GetInstance.myPlayerScript = GameManager.GetInstance.myPlayer.GetComponent<Player1>();
		
		GameManager.GetInstance.enemyPower = 0f;
		
		GameManager.GetInstance.maxEnemyPower = 32768f;
		
		GameManager.GetInstance.wave = 0;
		
		
		GameManager.GetInstance.liveEnemy = 0;
		GameManager.GetInstance.liveBuilding = 0;
		
		GameManager.GetInstance.currentEnemy.Clear();
		
		GameManager.GetInstance.myPlayerScript.playerBody = tankBody;						
		GameManager.GetInstance.myPlayerScript.playerTower = tankTower; 		
		
		GameManager.GetInstance.myPlayerScript.canControl = false;
		GameManager.GetInstance.myPlayerScript.reallyCanControl = false;
		
		GameManager.GetInstance.myPlayer.SetActive(false);
		
		GameManager.GetInstance.soundGenerator = soundGenerator;
		
		// The presence of the highScore1 key is taken to mean the whole array was saved. Otherwise
		// a zeroed six-entry array is created and saved.
		if(PlayerPrefs.HasKey("highScore1") ){			
			GameManager.GetInstance.highScore = GameManager.GetInstance.LoadArray("highScore", 6);			
		}
		else{			
			GameManager.GetInstance.highScore = new int[6] {0,0,0,0,0,0};			
			GameManager.GetInstance.SaveArray("highScore", GameManager.GetInstance.highScore);			
		}
		
		if(PlayerPrefs.HasKey("levelUnlocked1") ){			
			GameManager.GetInstance.levelUnlocked = GameManager.GetInstance.LoadArray("levelUnlocked", 6);							
		}
		else{			
			// By default only the first level starts unlocked.
			GameManager.GetInstance.levelUnlocked = new int[6] {1,0,0,0,0,0};			
			GameManager.GetInstance.SaveArray("levelUnlocked", GameManager.GetInstance.levelUnlocked);			
		}
	}
	
	
	// Use this for initialization
	void Start () {
		
		_selectionAni = selectionIndex.GetComponent<Animation>();
				
        startButton.SetActive(false);
		
        selectionIndex.SetActive(false);
			
	}
	
	// Update is called once per frame
	void Update () {
		
		// Once Exit has started, taps are ignored, so a second scene load cannot be queued.
		if(_hasExited)
			return;
		
		int fingerCount = Input.touchCount;
		
		if(fingerCount > 0)
		{
			
			Touch t0 = Input.touches[0];
			// _touchSinceBegining makes sure the Began phase was seen before a tap counts.
			// _hasMoved turns any drag into a non-tap.
			if(t0.phase == TouchPhase.Began)
				_touchSinceBegining = true;
			
			else if(t0.phase == TouchPhase.Moved)
				_hasMoved = true;
			
			else if(t0.phase == TouchPhase.Ended)
			{
				if(!_hasMoved && _touchSinceBegining)
				{
				
					Ray lRay = Camera.main.ScreenPointToRay(t0.position);
					RaycastHit lHit;
					
					if(Physics.Raycast(lRay, out lHit, 15f, _buttonLayer))
					{
						
						switch(lHit.transform.name){
						
						case "LevelSelectionButton":
							
							selectionIndex.transform.localScale = Vector3.one;
							selectionIndex.transform.position = lHit.transform.position;
							selectionIndex.SetActive(true);
							_selectionAni.Play();
							
							if(GameManager.GetInstance.soundSwitch){
								soundGenerator.PlayOneShot(button);
							}
							
							_currentSelectionButton = lHit.transform.GetComponent<LevelSelectionButton>();
							
							_nextLevel = nextSceneForLoad[_currentSelectionButton.buttonIndex];
							
							
							// Any value above zero counts as unlocked here, while
							// LevelSelectionButton tests for exactly 1.
							if(GameManager.GetInstance.levelUnlocked[_currentSelectionButton.buttonIndex] > 0)
							{
								levelDestription.text = _currentSelectionButton.levelDescription;
								levelDestription.Commit();
								
								startButton.SetActive(true);
							}
							else{
								
								levelDestription.text = _currentSelectionButton.unlockCondition;
								levelDestription.Commit();
								
								startButton.SetActive(false);
							}
							
							break;
							
						case "StartButton":
							
							StartCoroutine( Exit(_nextLevel) );
							
							break;
							
						case "ExitButton":
							
							StartCoroutine( Exit(openingScene) );
							
							break;
							
						case "SoundSwitch":
							
							SoundSwitch _ss = lHit.transform.GetComponent<SoundSwitch>();
							
							_ss.SwitchOnAndOff();
							
							if(GameManager.GetInstance.soundSwitch){
								
								soundGenerator.PlayOneShot(button);
							}
							
							break;
						}
					}
					else{
						
						// A tap that hits nothing on the button layer clears the selection.
						HideText();
					}
				}
			
				// Both flags reset after every Ended phase, whether or not it was a tap, so the
				// next touch starts fresh.
				_touchSinceBegining = false;
				
				_hasMoved = false;
			
			}
			else if(t0.phase == TouchPhase.Canceled){
				
				_touchSinceBegining = false;
				_hasMoved = false;
				
				HideText();
			}
		}
		
	}
	
	void HideText(){
		
		levelDestription.text = "选择一张试卷";
		levelDestription.Commit();
		
		selectionIndex.SetActive(false);
		startButton.SetActive(false);
		
	}
	
	/// <summary>
	/// _hasExited is set before the yield so Update stops handling taps during the 0.9 second fade.
	/// </summary>
	private IEnumerator Exit(string levelForLoad){
		
		startButton.SetActive(false);
		
		_hasExited = true;
		
		Instantiate(fade);
		
		if(GameManager.GetInstance.soundSwitch){
			soundGenerator.PlayOneShot(pageTurningR2L);			
		}
		
		yield return new WaitForSeconds(0.9f);
		
		Application.LoadLevel( levelForLoad );
		
	}
	
}
