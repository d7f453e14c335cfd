/*
 * Runs the in-level HUD from touch input: the ability buttons, pause, continue, return, restart
 * and the sound toggle. Awake loads the four equipped ability ids from PlayerPrefs, or saves a
 * default set if none exist. Start binds each filled slot to its AbilityButton and notes which
 * slot holds ability 11. LateUpdate raycasts each touch against the button layer. A Began touch on
 * an ability button claims it for that finger, and only that finger's Ended or Canceled touch
 * releases it. Pause and continue switch Time.timeScale and player control, while Exit loads
 * another scene.
 */
using UnityEngine;

public class AbilityManager : MonoBehaviour
{
	public GameObject[] myAbility;
	public GameObject pauseMenu;
	public GameObject fade;
	public GameObject pauseButton;
	public string levelForLoad;
	public string thisLevelName;

	public AudioClip button;
	public AudioClip buttonDown;
	public AudioClip pageTurnR2L;
	
	private Player1 _playerScript;
	
	private int _abilityIndex;
	
	/// <summary>
	/// Indexed by slot, in step with currentAbility, so it needs at least as many entries as
	/// currentAbility has (four).
	/// </summary>
	public AbilityButton[] buttonScripts = new AbilityButton[4];
	private AbilityButton _currentButtonScript;
	private AbilityButton _tempButtonScript;
	private int _abilityCount;
	
	private bool _hasExit;
	private bool _isPaused;
	/// <summary>
	/// Both ids are -1 while no ability button is held, and every release path resets them
	/// together.
	/// </summary>
	private int _currentButtonId = -1;
	private int _currentFingerId = -1;
	/// <summary>
	/// A mask with only bit 18 set, so raycasts hit only objects on layer 18.
	/// </summary>
	private readonly LayerMask _buttonLayer = 1 << 18;
	
	private GameObject _levelManager;
	private LevelManager _levelManagerScript;
	private GameObject _joystick;
	
	/// <summary>
	/// Stays -1 unless some slot holds ability 11.
	/// </summary>
	private int _coolDownButtonIndex = -1;

	void Awake()
	{
		// SaveArray writes the keys currentAbility0 to currentAbility3, so the presence of the
		// last key is taken to mean the whole array was saved.
		if(PlayerPrefs.HasKey("currentAbility3"))
		{
			GameManager.GetInstance.currentAbility = GameManager.GetInstance.LoadArray("currentAbility",4);	
		}
		else
		{
			// -1 marks an empty slot, so this default fills only the first two slots, with ids 0
			// and 5.
			GameManager.GetInstance.currentAbility = new int[4]{0,5,-1,-1};
			GameManager.GetInstance.SaveArray("currentAbility",GameManager.GetInstance.currentAbility);
		}
	}
	
	void Start()
	{
		_levelManager = GameObject.Find("LevelManager");
		_levelManagerScript = _levelManager.GetComponent<LevelManager>();
		_joystick = GameObject.Find("MyJoyStick");
		
		_abilityCount = GameManager.GetInstance.currentAbility.Length;
		_abilityIndex = 0;
		while(_abilityIndex <= _abilityCount - 1)
		{
			if(GameManager.GetInstance.currentAbility[_abilityIndex] != -1)
			{
				// The ability id also indexes myAbility, so myAbility must have more entries than
				// the largest equipped id.
				buttonScripts[_abilityIndex].SetButton(GameManager.GetInstance.currentAbility[_abilityIndex],myAbility[GameManager.GetInstance.currentAbility[_abilityIndex]]);
			}
			// If ability 11 sits in more than one slot, the last such slot is the one kept.
			if(GameManager.GetInstance.currentAbility[_abilityIndex] == 11)
			{
				_coolDownButtonIndex = _abilityIndex;
			}
			_abilityIndex += 1;
		}
		pauseMenu.SetActive(false);
		_playerScript = GameManager.GetInstance.myPlayerScript;
	}
	
	void LateUpdate()
	{
		// Touches are ignored once the level's end box exists, after an exit has started, or after
		// the player dies.
		if(_levelManagerScript.hasEndBox || _hasExit || _playerScript.death)
		{
			return;
		}
		else
		{			
			int touchCount = Input.touchCount;
			
			if(touchCount > 0)
			{
				for(int i = 0; i < touchCount; i += 1)
				{
					Touch touch = Input.GetTouch(i);
					
					if(touch.phase == TouchPhase.Began)
	 				{
						// While a button is held, every new Began touch is ignored, including
						// touches on the pause button.
						if(_currentButtonId == -1)
	  					{						
							Ray ray = Camera.main.ScreenPointToRay(touch.position);
							RaycastHit hit;
				
							if (Physics.Raycast (ray, out hit, 10, _buttonLayer))
							{
								/* HUD Buttons*/
								if(hit.transform.name == "AbilityButton")
								{
									_currentButtonScript = hit.transform.GetComponent<AbilityButton>();
									_currentButtonScript.SetStatus(AbilityButton.Status.Hover);
					
									_currentFingerId = touch.fingerId;
									_currentButtonId = _currentButtonScript.buttonId;
									// Stops handling the other touches for this frame once a
									// button has been claimed.
									break;
								}
								else
								{
									switch(hit.transform.name)
									{
										case "PauseButton":
											PauseMenu();
											break;
										case "ContinueButton":
											ContinueMenu();
											break;
										case "ReturnButton":
											Exit(levelForLoad);
											break;
										case "Restart":
											Exit(thisLevelName);
											break;
										case "SoundSwitch":
											SoundSwitch soundScript = hit.transform.GetComponent<SoundSwitch>();
											soundScript.SwitchOnAndOff();
											if(GameManager.GetInstance.soundSwitch)
											{
												GameManager.GetInstance.soundGenerator.PlayOneShot(button);
											}
											break;
									}
								}
							}
						}
					}
					else if(touch.fingerId == _currentFingerId)
					{
						// The ability fires only if this finger lifts on the same button it
						// pressed and the game is not paused. For example, pressing slot 1 and
						// lifting over slot 2 gives different buttonIds, so slot 1 just returns to
						// Normal.
						if(touch.phase == TouchPhase.Ended)
						{
							Ray ray = Camera.main.ScreenPointToRay(touch.position);
							RaycastHit hit;
				
							if (Physics.Raycast (ray, out hit, 10, _buttonLayer))
							{
								if(hit.transform.name == "AbilityButton" && !_isPaused)
								{
									_tempButtonScript = hit.transform.GetComponent<AbilityButton>();
								
									if(_tempButtonScript.buttonId == _currentButtonId)
									{
										if(GameManager.GetInstance.soundSwitch)
										{
											GameManager.GetInstance.soundGenerator.PlayOneShot(buttonDown);
										}
										_currentButtonScript.SetStatus(AbilityButton.Status.CoolDown);
										
										// Once the slot holding ability 11 starts its own
										// cooldown, Refresh speeds up the cooldowns of all the
										// other slots.
										if(_currentButtonScript.buttonId == _coolDownButtonIndex)
										{
											Refresh();
										}
										_currentButtonId = -1;
										_currentFingerId = -1;
									}
									else
									{
										_currentButtonScript.SetStatus(AbilityButton.Status.Normal);
						
										_currentButtonId = -1;
										_currentFingerId = -1;
									}
								}
								else
								{
									_currentButtonScript.SetStatus(AbilityButton.Status.Normal);
						
									_currentButtonId = -1;
									_currentFingerId = -1;
								}
							}
							else
							{
								_currentButtonScript.SetStatus(AbilityButton.Status.Normal);
						
								_currentButtonId = -1;
								_currentFingerId = -1;
							}
						}
						else if(touch.phase == TouchPhase.Canceled)
						{
							// A cancelled touch is handled like a lift off the button: no ability
							// fires.
							_currentButtonScript.SetStatus(AbilityButton.Status.Normal);
						
							_currentButtonId = -1;
							_currentFingerId = -1;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Reuses the _abilityIndex field as its loop counter and skips the cooldown slot itself.
	/// </summary>
	private void Refresh()
	{
		_abilityIndex = 0;
		
		while(_abilityIndex <= _abilityCount - 1)
		{
			if(_abilityIndex != _coolDownButtonIndex)
			{
				buttonScripts[_abilityIndex].CoolDownSpeedUp();
			}
			
			_abilityIndex += 1;
		}
	}
	
	/// <summary>
	/// Setting timeScale to 0 freezes time-scaled motion, but LateUpdate still reads touches, so
	/// the Continue button keeps working.
	/// </summary>
	private void PauseMenu()
	{
		if(GameManager.GetInstance.soundSwitch)
		{
			GameManager.GetInstance.soundGenerator.PlayOneShot(button);
		}
		_isPaused = true;
		pauseMenu.SetActive(true);
		_playerScript.canControl = false;
		_playerScript.reallyCanControl = false;
		// Hiding the pause button stops a second pause while the menu is open.
		pauseButton.SetActive(false);
		
		Time.timeScale = 0;
	}
	
	private void ContinueMenu()
	{
		if(GameManager.GetInstance.soundSwitch)
		{
			GameManager.GetInstance.soundGenerator.PlayOneShot(button);
		}
		_isPaused = false;
		pauseMenu.SetActive(false);
		_playerScript.canControl = true;
		_playerScript.reallyCanControl = true;
		pauseButton.SetActive(true);
		
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// Setting _hasExit stops LateUpdate from handling touches. timeScale goes back to 1 before
	/// loading, so leaving from the pause menu does not carry a frozen time scale into the next
	/// scene.
	/// </summary>
	void Exit(string nextScene)
	{
		_joystick.SetActive(false);
		_hasExit = true;
		Instantiate(fade);
		Time.timeScale = 1;
		Application.LoadLevel(nextScene);
	}
}
