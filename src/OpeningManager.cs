/*
 * Runs the opening scene. Awake resets shared GameManager state and disables the player. Update
 * spawns a CubeForShow every generateTime seconds at a random screen edge, aimed at a random inner
 * point. LateUpdate raycasts the first touch against the button layer. Tapping a cube boosts it.
 * Unmoved taps on the three level buttons, the info button or the exit button load a scene, slide
 * the info box in, or quit. LeaveScene and ExitGame block input, spawn the fade and disable the
 * three button colliders before acting.
 */
using UnityEngine;
using System.Collections;

public class OpeningManager : MonoBehaviour {
	
	public Transform 	tankBody;	
	public Transform 	tankTower;
	
	public GameObject[] 	buttons = new GameObject[3];
	public Transform 	cubeForShow;
	
	
	public float 		generateTime;
	
	public GameObject	fade;
	
	public string[] nextSceneForLoad;
	
	public AudioClip buttonSound;
	public AudioClip turnPage;
	
	public AudioSource soundGenerator;
	
	public GameObject 	showBox;
	public 	Vector3		showLocation;
	public	Vector3		hideLocation;
	
	/// <summary>
	/// Filled from buttons in Start. LeaveScene and ExitGame disable all three.
	/// </summary>
	private Collider[] _cols = new Collider[3];
	
	private Vector3 _startLocation					= Vector3.zero;
	private Vector3 _endLocation					= Vector3.zero;
	/// <summary>
	/// Supplies the sign for the fixed edge coordinate in DecidePosition.
	/// </summary>
	private readonly float[] _randomIndex			= new float[]{-1f, 1f};
	
    private readonly Vector3 _forwardDirection 		= new Vector3(0f, 1f, 0f);
	
	private float _generateTemp;
	
	private bool _hasExited = false;
	
	private bool _hasMoved = false;
	
	private bool _touchSinceBegining = false;

	private readonly LayerMask _buttonLayer = 1 << 18;

	// Use this for initialization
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
		
		// The first cube appears 3 seconds after load, whatever generateTime is.
		_generateTemp = 3f;
		DecidePosition();
	}
	
	void Start () {
	
		for(int i = 0; i <= 2; i++){
			
			_cols[i] = buttons[i].GetComponent<Collider>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		_generateTemp -= Time.deltaTime;
		
		if(_generateTemp <= 0f){

			_generateTemp = generateTime;
			
			DecidePosition();
			
			// FromToRotation turns the cube's up axis, which CubeForShow moves along, to point
			// along _endLocation. DecidePosition stored _endLocation as the offset from the start
			// point to the target.
			Instantiate(cubeForShow, _startLocation, Quaternion.FromToRotation(_forwardDirection, _endLocation));
			
		}
	
	}
	
	void LateUpdate(){
		
		if(_hasExited)
		return;
		
		int fingerCount = Input.touchCount;
		
		if(fingerCount > 0)
		{
			
			Touch t0 = Input.GetTouch(0);

			if(t0.phase == TouchPhase.Began)
				_touchSinceBegining = true;
			
			// A drag only blocks the button switch below. A cube can still be tapped after moving
			// the finger.
			if(t0.phase == TouchPhase.Moved)
				_hasMoved = true;
			
			else if(t0.phase == TouchPhase.Ended && _touchSinceBegining)
			{
				
				// Cleared right away so one Ended phase yields a single tap.
				_touchSinceBegining = false;
				
				Ray lRay = Camera.main.ScreenPointToRay(t0.position);
				RaycastHit lHit;
				
				if(Physics.Raycast(lRay, out lHit, 20f, _buttonLayer))
				{
					
					// Spawned cubes carry the "(Clone)" name suffix. They are only hit if they sit
					// on the button layer.
					if(lHit.transform.name == "CubeForShow(Clone)"){
						
						CubeForShow _cubeScript = lHit.transform.GetComponent<CubeForShow>();
						
						iTween.MoveTo(showBox, hideLocation, 0.9f);
						
						if(GameManager.GetInstance.soundSwitch){
						
							soundGenerator.PlayOneShot(buttonSound);
						}
						
						_cubeScript.OnTouched();
						
					}
					
					
					else if(!_hasMoved){
						
						switch(lHit.transform.name){
						
						case "Button1":
							
							StartCoroutine( LeaveScene(nextSceneForLoad[0] ) );
							
							iTween.MoveTo(showBox, hideLocation, 0.9f);
							
							if(GameManager.GetInstance.soundSwitch)
							{
								soundGenerator.PlayOneShot(turnPage);
								
							}
							
							break;
							
						case "Button2":
							
							StartCoroutine( LeaveScene(nextSceneForLoad[1] ) );
							
							iTween.MoveTo(showBox, hideLocation, 0.9f);
							
							if(GameManager.GetInstance.soundSwitch)
							{
								soundGenerator.PlayOneShot(turnPage);
								
							}
							
							
							break;
							
						case "Button3":
							
							StartCoroutine( LeaveScene(nextSceneForLoad[2] ) );
							
							iTween.MoveTo(showBox, hideLocation, 0.9f);
							
							if(GameManager.GetInstance.soundSwitch)
							{
								soundGenerator.PlayOneShot(turnPage);
								
							}
							
							
							break;
							
						case "InfoButton":
							
							iTween.MoveTo(showBox, showLocation, 0.9f);
							
							if(GameManager.GetInstance.soundSwitch){
								
								soundGenerator.PlayOneShot(buttonSound);
								
							}
							
							break;
							
						case "ExitButton":
							
							StartCoroutine( ExitGame() );
							
							break;
							
						}
					}
					
					
					
				}
				else
				{
					// Tapping empty space slides the info box away.
					iTween.MoveTo(showBox, hideLocation, 0.9f);
				}
				
				// _touchSinceBegining was already cleared above, so both flags are now reset.
				_hasMoved = false;
			}
			else if(t0.phase == TouchPhase.Canceled){
				
				_hasMoved = false;
				_touchSinceBegining = false;
			}
		}
	}
    
	
	IEnumerator LeaveScene(string nextScene){
		
		_hasExited = true;
		
		Instantiate(fade);
		
		int _tempIndex = 0;
		
		// Walks exactly three colliders, so all three entries must have been filled in Start.
		while(_tempIndex <= 2){
			_cols[_tempIndex].enabled = false;
			_tempIndex++;
		}
		
		yield return new WaitForSeconds(0.9f);
		
		Application.LoadLevel(nextScene);
	}
	
	IEnumerator ExitGame(){
		
		_hasExited = true;
		
		Instantiate(fade);
		
		int _tempIndex = 0;
		
		while(_tempIndex <= 2){
			
			_cols[_tempIndex].enabled = false;
			
			_tempIndex++;
		}
		
		
		// Waits one second, 0.1 longer than LeaveScene, before quitting.
		yield return new WaitForSeconds(1f);
		
		Application.Quit();
	}
	
	/// <summary>
	/// Picks a random spawn point on the border and a random target inside it. For example, a roll
	/// of 0.7 chooses the left or right edge: x is ±17 and y is between -12 and 12. A roll below
	/// 0.5 chooses the top or bottom edge: y is ±12 and x is between -17 and 17.
	/// </summary>
	void DecidePosition(){
		
		float _tempRandom = Random.value;
		
		if(_tempRandom >= 0.5){
			// Integer Random.Range(0, 2) returns 0 or 1, selecting -1 or 1.
			_startLocation.x = 17f * _randomIndex[Random.Range(0, 2)];
			_startLocation.y = Random.Range(-12f, 12f);
		}
		else{
			_startLocation.x = Random.Range(-17f, 17f);
			_startLocation.y = 12f * _randomIndex[Random.Range(0, 2)];
		}
		
		_endLocation.x = Random.Range(-10f, 10f);
		_endLocation.y = Random.Range(-7f, 7f);
		
		// Example: start (17, 3) and target (2, -1) give the offset (-15, -4). z is never set, so
		// it stays 0.
		_endLocation =  _endLocation - _startLocation;
		
		
	}
	
}
