using UnityEngine;

/// <summary>
/// Boss that wanders around an offset from the player and, when the attack timer is up and the
/// player is within range, either charges (about 60% of the time) or summons hogs (about 40%).
/// </summary>
public class MsHog : Enemy {

	#region Member
	
	// Public Members
	public GameObject enemyEffect;
	public GameObject tail;
	public GameObject hog;
	public GameObject slogan;
	public GameObject body;
	public GameObject bodyForFlip;
	public GameObject bodyMsHog;
	public string target;
	public float summonTime;
	public float chargeTime;
	public float switchTargetTime;
	public float range;
	public int hogNum;
	public GameObject lifeBar;
	public Transform boom;
	public float chargePower;
	public float boomScale;
	public float boomLifeTime;
	// Sound
	public AudioClip explode;
	public AudioClip meleeAttack;
	public int representIndex = 1;
	public float meleeInterval = 2f;
	// Private Members
	private Boom _boomScript;
	private LifeBarEnemy _lifeBarScript;
	// AccerelationIndex change over distance
	private float _distantceAccerelationIndex;
	// AccerelationIndex change over time, we need this value to decide is the enemy has to charge
	private float _timeAccerelationIndex;
	private float _meleeTemp = 2f;
	private float _summonInterval = 1.5f;
	// hog local space forward
	private readonly Vector3 _hogFowardDirection = new Vector3 (1, 0, 0);
	// Status Definition
	public enum Status{
		Move,
		Summon,
		Charge
	}
	
	// Enemy Slots
	private Transform _myTransform;
	private Player1 _thePlayerScript;
	private Transform _thePlayerTransform;
	private Transform _bodyTransform;
	private tk2dSpriteAnimator _enemyEffectAni;
	private tk2dSprite _msHogBody;
	private GameObject _lvManager;
	private LevelManager _lvManagerScript;
	
	// On Move Vars
	private float _moveTemp;
	private float _summonTemp;
	private int _summonNum;
	private float _chargeTemp;
	private float _switchTemp;
	private Vector3 _playerOffsetOfMoveTarget;
	private Status _myStatus;
	private string _deathClipName;
	
	// On Charge Vars
	private tk2dSpriteAnimator _theBodyAni;
	private bool _chargeCounter = false;
	private Vector3 _chargeVector;

	
	// On Summoning Vars
	private Vector3 _tempTarget;
	// summoning direction
	private Vector3 _summonDirection;

	
	#endregion
	
	#region build-in function
	
	// Use this for initialization
	void Start () {
		// get LevelManager Reference
		_lvManager = GameObject.Find("LevelManager");
		_lvManagerScript = _lvManager.GetComponent<LevelManager>();
		// get LifeBarScriptReference
		_lifeBarScript = lifeBar.GetComponent<LifeBarEnemy>();
		
		// Vars Init
		_moveTemp	= attackRate;
		_summonTemp	= summonTime;
		_summonNum	= hogNum;
		_chargeTemp	= chargeTime;
		_distantceAccerelationIndex = 0;
		_timeAccerelationIndex = 0;
		_switchTemp = 0f;
		// Calculate the squared distance
		range = Mathf.Pow(range,2); // distance maybe is too large
		// Enemy Init
		_myStatus = Status.Move;
		slogan.SetActive(false);
		tail.SetActive(true);
		// Effects Init

		damageIndexScript = damageIndex.GetComponent<HitDamageIndex>();
		
		// get player Reference
		_thePlayerTransform = GameManager.GetInstance.myPlayerTransform;
		_thePlayerScript = GameManager.GetInstance.myPlayerScript;
		
		// Get Transform Reference
		_myTransform = transform;
		_bodyTransform = bodyForFlip.transform;
		_chargeVector = _thePlayerTransform.position;

		// Body Animation Handling 
		_theBodyAni = body.GetComponent<tk2dSpriteAnimator>();
		// Effects Init
		_enemyEffectAni = enemyEffect.GetComponent<tk2dSpriteAnimator>();
		_msHogBody = bodyMsHog.GetComponent<tk2dSprite>();
		// randomly select the death animation
		int randomIndex = Random.Range(1,5);
		_deathClipName = "death" + randomIndex.ToString();
		_theBodyAni.Play();
		// Switch moveTarget	
		SwitchMoveTarget();
		// These counters are reversed in OnDeath; the two must stay paired, or the enemy tally and
		// power drift.
		GameManager.GetInstance.liveEnemy++;
		GameManager.GetInstance.enemyPower += levelPower;
		GameManager.GetInstance.currentEnemy.Add(this);
		// only representive will increase number of representives
		GameManager.GetInstance.numberOfRepresentives++;
	}
	
	public void OnDamage(float power){
		// calculate the damage, including armor, resistance;
		power = Mathf.Max(0, power-armor);
		power *= resistance;
		life -= power;
		_lifeBarScript.SetLife();
		if(power >= showDamageThreshold){
			damageIndexScript.ShowDamage(1.0f, power);
		}
		// OnDeath runs once; a second hit in the same frame finds death set.
		if(life <= 0 && !death){
			death = true;
			OnDeath();
		}
	}
	
	private void OnDeath(){

		// Enemy Mangager related
		GameManager.GetInstance.liveEnemy --;
		GameManager.GetInstance.enemyPower -= levelPower;
		GameManager.GetInstance.currentEnemy.Remove(this);
		// Player Score
		GameManager.GetInstance.currentScore += levelPower;
		// level unlocked, for base enemy, it is level 6
		GameManager.GetInstance.levelUnlocked[5] = 1;
		// LevelManager Related
		GameManager.GetInstance.numberOfRepresentives--;
		if(GameManager.GetInstance.soundSwitch){
			GameManager.GetInstance.soundGenerator.PlayOneShot(deathPencil);
		}
		_lvManagerScript.OnRepresentiveDeath(representIndex);
		death = true;
		_theBodyAni.Stop();
		
		// Effects Init
		slogan.SetActive(false);
		tail.SetActive(false);
		
		//MsHoagDeathMethod
		_enemyEffectAni.Play(_deathClipName);
		_myTransform.collider.enabled = false;
		_lifeBarScript.Disable();
	}
	
	// Called in Update
	private void SwitchMoveTarget(){
		// Counts down every frame, so the offset around the player is re-rolled every
		// switchTargetTime seconds.
		_switchTemp -= Time.deltaTime;
		if(_switchTemp <= 0){
			_switchTemp = switchTargetTime;
			// calculate the move target location
			Vector2 xy = Random.insideUnitCircle*17;
			// Offsets close to the player horizontally are pushed outward; e.g. x = 3 becomes 10,
			// x = -5 becomes -6, widening the spread on the x axis.
			if(Mathf.Abs(xy.x) <= 5){
				xy.x = (xy.x + 2f) * 2f; // so instead we want the enemy attack more widely in x axis
			}
			_playerOffsetOfMoveTarget = new Vector3(xy.x , xy.y , 0);
		}
	}
	/// <summary>
	/// Same roll as SwitchMoveTarget but forced immediately, restarting the switch timer.
	/// </summary>
	private void SwitchMoveTargetWhenBlock(){
		_switchTemp = switchTargetTime;
		// calculate the move target location
		Vector2 xy = Random.insideUnitCircle*17;
		if(Mathf.Abs(xy.x) <= 5){
			xy.x = (xy.x + 2f) * 2f; // so instead we want the enemy attack more widely in x axis
		}
		_playerOffsetOfMoveTarget = new Vector3(xy.x , xy.y , 0);
	}
	
	// Update is called once per frame
	void Update () {
		// if is not dead
		if(!death){
			// While the player cannot be controlled, all timers and the state machine freeze.
			if(_thePlayerScript.canControl){
				_meleeTemp -= Time.deltaTime;
				SwitchMoveTarget();		
				switch (_myStatus){
				case Status.Move: 
					Move(); 
					break;
				case Status.Summon: 
					SummonHogs();
					break;
				case Status.Charge: 
					ChargeAttack();
					break;
				}
			}
		}
		// if is dead, destory itself with time and play death animation
		else{
			deathAnimationTime -= Time.deltaTime;
			if(deathAnimationTime <= 0){
				Destroy(gameObject);
			}
		}
	}
	
// Fuction And Componenet

	// The Charging Function
	void ChargeAttack(){
		// count the lasting of charge time
		_chargeTemp -= Time.deltaTime;
		//lock the charge area and calculate the charge vector
		slogan.SetActive(_chargeTemp >= 1.0f);
		// For the first 1.7 seconds of a charge the direction keeps tracking the player; from 0.3
		// seconds later the boss moves along the last locked vector, and in the gap between it
		// does nothing.
		if(_chargeTemp >= chargeTime - 1.7f){
			// mimic the animation, using vector3 detect the direction the character is facing, which is used to do damage, as a skill
			// it should travell a fixed distance
			_chargeVector = (_thePlayerTransform.position - _myTransform.position).normalized;
			// mimic the animation, also flip the body
			if(_chargeVector.x >= 0){ // charge vector is face right, so flip the body right, scale is large then 0
				// No Flip, character look left
				float x = Mathf.Abs(_bodyTransform.localScale.x);
				float y = _bodyTransform.localScale.y;
				_bodyTransform.localScale = new Vector3(x, y, 1);	
			}else{
				float x = -Mathf.Abs(_bodyTransform.localScale.x); // charge vector is face left, so look left, scale is small, then 0
				float y = _bodyTransform.localScale.y;
				_bodyTransform.localScale = new Vector3(x, y, 1);	
			}
		} // move the boss along the charge vector
		else if(_chargeTemp <= chargeTime - 2.0f){
			// Only while this is set does a collision with the target count as a charge hit
			// instead of a melee hit.
			_chargeCounter = true; // used to trigger OnCollison
			float tempSpeed = speed * 3;
			// move the character toward the charge vector
			_myTransform.Translate(_chargeVector * tempSpeed * Time.deltaTime);
			_msHogBody.SetSprite("MsHog1");
			// recover the charge vector and charge time, set the counter check
			if(_chargeTemp <= 0){
				_myStatus = Status.Move;
				_chargeTemp = chargeTime;
				_msHogBody.SetSprite("MsHog1");
				_chargeCounter = false;
				slogan.SetActive(false);
			}
		}
		
	}

	// The function that lock the position of hog production and calculate the hog's production direction
	void SummonHogs(){
		// count the lasting of summon time
		_summonTemp -= Time.deltaTime;
		if(_summonTemp >= 0){
			// produce hog by interval
			_summonInterval -= Time.deltaTime;
			// The first hog appears once the initial 1.5 second interval runs out, then one every
			// 0.1 seconds until hogNum are spawned or summonTime ends.
			if(_summonInterval <= 0 && _summonNum>0){
				// reset the summon temp
				_summonInterval = 0.1f; 
				// count the summon number
				_summonNum --; 
				// produce the hog around ms. Hog, relative to the boss
				Vector2 xy = Random.insideUnitCircle*12; // 12 Arbitrary Value, actually the hog's production can have a larger field
				// The random point is turned into world space around the boss, so the boss's scale
				// and rotation affect where hogs appear.
				Vector3 tempSummonVector = _myTransform.TransformPoint(new Vector3(xy.x, xy.y, 0));
				Instantiate(hog, tempSummonVector, 
					// calculate the rotation quaternion, by passing the two directions of character's local space, and the vector of summoning
					Quaternion.FromToRotation(_hogFowardDirection,_summonDirection));
			}
		// if the summon time run out, recover the berserker temp, UI, switch the enemy status and play back the animation
		}else{
			_summonTemp = summonTime;
			// Restores the starting delay used before the first hog of the next summon.
			_summonInterval = 1.5f;
			_summonNum = hogNum;
			slogan.SetActive(false);
			tail.SetActive(true);
			_theBodyAni.Play();
			_myStatus = Status.Move;
			_msHogBody.SetSprite("MsHog1");
		}
	}
	
		// boss move function, follow the player, trigger attack
	void Move(){
		
		// dencrease move attack rate
		_moveTemp -= Time.deltaTime;
		// set the tail color alive
		tail.SetActive(true);
		// accerelation index over time
		_timeAccerelationIndex += Time.deltaTime;
		
		// calculate the aim position vector;
		_tempTarget = _thePlayerTransform.position + _playerOffsetOfMoveTarget;
		// calculate the squared distance between boss and aim
		float disToM = Mathf.Pow((_tempTarget.x - _myTransform.position.x), 2)
					 + Mathf.Pow((_tempTarget.y - _myTransform.position.y), 2);
		
		// calculate the squared distance between boss and player
		float disToP = Mathf.Pow((_thePlayerTransform.position.x - _myTransform.position.x), 2)
					 + Mathf.Pow((_thePlayerTransform.position.y - _myTransform.position.y), 2);
		
		// flip the body of character
		if(_tempTarget.x >= _myTransform.position.x){ 
			float x = Mathf.Abs(_bodyTransform.localScale.x);
			float y = _bodyTransform.localScale.y;
			_bodyTransform.localScale = new Vector3(x, y, 1);	
		}else{
			float x = -Mathf.Abs(_bodyTransform.localScale.x);
			float y = _bodyTransform.localScale.y;
			_bodyTransform.localScale = new Vector3(x, y, 1);	
		} 
		
		// change the acceleration index over the distance
		_distantceAccerelationIndex = disToM / 3f;
		// only generate the accerelation between 0 and 1
		_distantceAccerelationIndex = Mathf.Clamp(_distantceAccerelationIndex, 0, 1);
		// also we need the acc value between 0 and 1.5
		_timeAccerelationIndex = Mathf.Clamp(_timeAccerelationIndex, 0, 1.5f);
		// calculate the distance to player to trigger other attack
		
		float tempSpeed = speed * _distantceAccerelationIndex * _timeAccerelationIndex / 1.5f;
		
		/*translate the gameobject, we can't multiple normalized vector with a float,
		so when use translate function, we need a vector3 to multiple with a float */
		Vector3 tempMoveVector = _tempTarget - _myTransform.position;
		tempMoveVector.Normalize();
		_myTransform.Translate(tempMoveVector * tempSpeed * Time.deltaTime);
		// after the move and checking, should trigger proper attrack
		if(_moveTemp <= 0 && disToP <= range){
			float tempAttrackRandomValue = Random.value;
			if(tempAttrackRandomValue > 0.4f){
				_myStatus = Status.Charge;
				_msHogBody.SetSprite("MsHog2");
				tail.SetActive(true);
				_theBodyAni.Play();
				slogan.SetActive(true);
				_timeAccerelationIndex = 0;
				_moveTemp = attackRate;
				_chargeTemp = chargeTime;
				_chargeCounter = false;
			}else{
				_myStatus = Status.Summon;
				_msHogBody.SetSprite("MsHog2");
				tail.SetActive(false);
				_theBodyAni.Stop();
				slogan.SetActive(true);
				_timeAccerelationIndex = 0;
				_moveTemp = attackRate;
				_chargeCounter = false;
				// Captured once here and reused as the facing for every hog of this summon.
				_summonDirection = _thePlayerTransform.position - _myTransform.position;
				
			}		
		}
	}
	// speical vers of OnCollisionWalls
	void OnCollisionEnter(Collision col){ 
		// A charge hit ends the charge early and returns to moving, unlike the melee hit, which
		// leaves the state alone.
		if(_chargeCounter){
			if(col.transform.CompareTag(target)){
				_chargeCounter = false;
				// on damage play back players script
				_thePlayerScript.OnDamage(attackPower);
				if(GameManager.GetInstance.soundSwitch){
					GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
				}
				// push the player away from the boss
				Vector3 tempDirection = (col.transform.position - _myTransform.position).normalized;
				// Assumes the target has a Rigidbody; col.rigidbody is read without a check.
				col.rigidbody.AddForceAtPosition(chargePower * tempDirection, col.transform.position);
				SwitchMoveTargetWhenBlock();
				_myStatus = Status.Move;
				_chargeTemp = chargeTime;
				_msHogBody.SetSprite("MsHog1");
				_chargeCounter = false;
				slogan.SetActive(false);
				// The explosion spawns at the first contact point, with its life time and scale
				// set from this boss's settings.
				Transform tempBoom = Instantiate(boom, col.contacts[0].point, Quaternion.identity) as Transform;
				_boomScript = tempBoom.GetComponent<Boom>();
				_boomScript.lifeTime = boomLifeTime;
				_boomScript.scaleFactor = boomScale;
			}
		}else{
			// Melee hits deal a fifth of attackPower and are limited to one per meleeInterval,
			// counted down in Update.
			if(_meleeTemp <= 0 && col.transform.CompareTag(target)){
				// do the melee attack
				_meleeTemp = meleeInterval;
				// on damage play back players script
				_thePlayerScript.OnDamage(attackPower*0.2f);
				if(GameManager.GetInstance.soundSwitch){
					GameManager.GetInstance.soundGenerator.PlayOneShot(meleeAttack);
				}
			}
		}
		
	}
	
	#endregion
}
