using UnityEngine;

/// <summary>
/// Boss that hovers above the player and, when the player sits inside its x and y window, casts one
/// random spell per attack.
/// </summary>
public class MsHua : Enemy {

	#region Member
	
	// Public Members
	public GameObject enemyEffect;
	public GameObject tail;
	public GameObject flask;
	public GameObject flaskTangle;
	public GameObject achoLamp;
	public GameObject slogan;
	public GameObject body;
	public GameObject bodyForFlip;
	public float castTime;
	public float switchTargetTime;
	public float rangeX;
	public float rangeY;
	public GameObject lifeBar;

	public int representIndex = 2;
	
	// Private Members
	private LifeBarEnemy _lifeBarScript;
	// AccerelationIndex change over distance
	private float _distantceAccerelationIndex;
	// AccerelationIndex change over time, we need this value to decide is the enemy has to charge
	private float _timeAccerelationIndex;
	// Status Definition
	public enum Status{
		Move,
		Attrack
	}
	
	// Enemy Slots
	private Transform _myTransform;
	private Player1 _thePlayerScript;
	private Transform _thePlayerTransform;
	private Transform _bodyTransform;
	private tk2dSpriteAnimator _enemyEffectAni;
	private GameObject _lvManager;
	private LevelManager _lvManagerScript;
	
	// On Move Vars
	private float _moveTemp;
	private float _castTemp;
	private bool _hasCasted;
	private float _switchTemp;
	private Vector3 _playerOffsetOfMoveTarget;
	private Status _myStatus;
	private string _deathClipName;
	// on attack Var
	private tk2dSprite _theBody;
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
		_castTemp	= castTime;

		// Enemy Init
		_myStatus = Status.Move;
		
		// Effects Init
		damageIndexScript	= damageIndex.GetComponent<HitDamageIndex>();
		
		// get player Reference
		_thePlayerTransform = GameManager.GetInstance.myPlayerTransform;
		_thePlayerScript = GameManager.GetInstance.myPlayerScript;
		
		// Get Transform Reference
		_myTransform = transform;
		_bodyTransform = bodyForFlip.transform;

		// Body Animation Handling 
		_theBody = body.GetComponent<tk2dSprite>();
		
		// Effects Init
		_enemyEffectAni = enemyEffect.GetComponent<tk2dSpriteAnimator>();
		// randomly select the death animation
		int randomIndex = Random.Range(1,5);
		_deathClipName = "death" + randomIndex.ToString();
		
		// Switch moveTarget	
		SwitchMoveTarget();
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
		// OnDeath runs once; later hits find death set.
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
		slogan.SetActive(false);
		tail.SetActive(false);
		
		_enemyEffectAni.Play(_deathClipName);
		_myTransform.collider.enabled = false;
		_lifeBarScript.Disable();
	}
	
	// Called in Update
	private void SwitchMoveTarget(){
		_switchTemp -= Time.deltaTime;
		if(_switchTemp <= 0){
			 _switchTemp = switchTargetTime;
			// calculate the move target location
			_playerOffsetOfMoveTarget = new Vector3(Random.Range(-9f, 9f), Random.Range(2f, 8f), 0);
			// Caps the target height so the player's y plus the offset never exceeds 27.5.
			_playerOffsetOfMoveTarget.y = Mathf.Min(27.5f - _thePlayerTransform.position.y, _playerOffsetOfMoveTarget.y);
		}
	}
	private void SwitchMoveTargetWhenBlock(){
		_switchTemp = switchTargetTime;
		// Same as SwitchMoveTarget but the height offset may go as low as 1.
		_playerOffsetOfMoveTarget = new Vector3(Random.Range(-9f, 9f), Random.Range(1f, 8f), 0);
		_playerOffsetOfMoveTarget.y = Mathf.Min(27.5f - _thePlayerTransform.position.y, _playerOffsetOfMoveTarget.y);
	}
	
	// Update is called once per frame
	void Update () {
		// if is not dead
		if(!death){
			if(_thePlayerScript.canControl){
				SwitchMoveTarget();		
				switch (_myStatus){
				case Status.Move: 
					Move();
					break;
				case Status.Attrack: 
					CastSpells(); 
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
	
	// The function that casts a random spell halfway through the cast time
	void CastSpells(){
		// count the lasting of cast time
		_castTemp -= Time.deltaTime;
		// Checked before the cast step, so a frame that drops the timer from above half straight
		// to zero resets without casting.
		if(_castTemp <= 0){
			_myStatus = Status.Move;
			_castTemp = castTime;
			slogan.SetActive(false);
			tail.SetActive(true);
			_theBody.SetSprite("MsHua0");
			_hasCasted = false;
		}// the next event will be triggered when caster time reach half
		else if(!_hasCasted && _castTemp <= 0.5f * castTime){
			/* this frame should trigger the event, while we won't do so in next frame,
			 it is the boolean that control the trigger*/
			_hasCasted = true;
			float randomValue = Random.value;
			// Half the casts spawn achoLamp, 30% flask, 20% flaskTangle.
			if(randomValue >= 0.5){
				Instantiate(achoLamp, _myTransform.position, Quaternion.identity);
			}else if(randomValue >= 0.2){
				Instantiate(flask, _myTransform.position, Quaternion.identity);
			}else{
				Instantiate(flaskTangle, _myTransform.position, Quaternion.identity);
			}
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
		Vector3 tempTarget = _thePlayerTransform.position + _playerOffsetOfMoveTarget;
		// calculate the squared distance between boss and aim
		float disToM = Mathf.Pow((tempTarget.x - _myTransform.position.x), 2)
			+ Mathf.Pow((tempTarget.y - _myTransform.position.y), 2);
		
		// flip the body of character
		if(tempTarget.x >= _myTransform.position.x){ 
			float x = Mathf.Abs(_bodyTransform.localScale.x);
			float y = _bodyTransform.localScale.y;
			_bodyTransform.localScale = new Vector3(x, y, 1);	
		}else{
			float x = -Mathf.Abs(_bodyTransform.localScale.x);
			float y = _bodyTransform.localScale.y;
			_bodyTransform.localScale = new Vector3(x, y, 1);	
		} 
		
		// change the acceleration index over the distance
		_distantceAccerelationIndex = disToM / 5f;
		// only generate the accerelation between 0 and 1
		_distantceAccerelationIndex = Mathf.Clamp(_distantceAccerelationIndex, 0, 1);
		// also we need the acc value between 0 and 2
		_timeAccerelationIndex = Mathf.Clamp(_timeAccerelationIndex, 0, 2f);
		// calculate the distance to player to trigger other attack
		
		float tempSpeed = speed * _distantceAccerelationIndex * _timeAccerelationIndex / 2f ;
		
		/*translate the gameobject, we can't multiple normalized vector with a float,
		so when use translate function, we need a vector3 to multiple with a float */
		Vector3 moveVector = tempTarget - _myTransform.position;
		moveVector.Normalize();
		_myTransform.Translate(moveVector * tempSpeed * Time.deltaTime);
		// after the move and checking, should trigger proper attrack when player is in a certain range
		Vector2 disVector = new Vector2(_myTransform.position.x - _thePlayerTransform.position.x //x range
										,_myTransform.position.y - _thePlayerTransform.position.y);//y range
		
		// Attacks only when the player is within rangeX sideways and the boss is no more than 2
		// units below to rangeY above the player.
		if(_moveTemp <= 0 && Mathf.Abs(disVector.x) <= rangeX //x range
			&& disVector.y >= -2.0f && disVector.y <= rangeY){//y range
			_theBody.SetSprite("MsHua1");
			_myStatus = Status.Attrack;
			_timeAccerelationIndex = 0;
			_moveTemp = attackRate;
			tail.SetActive(false);
			slogan.SetActive(true);
		}
	}
	/// <summary>
	/// While touching a wall the offset is re-rolled every physics step, steering the boss away.
	/// </summary>
	void OnCollisionStay(Collision col){
		if(col.transform.CompareTag("Walls")){
			SwitchMoveTargetWhenBlock();
		}

	}
	#endregion
}
