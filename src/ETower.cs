/*
 * Runs a stationary enemy tower that alternates between an idle OFF phase and an active ON phase,
 * but only while the player can be controlled. Start adds the tower to the GameManager's live
 * count, enemy power and current enemy list, and OnDeath removes it from all three. OnDamage
 * applies armor and resistance and triggers OnDeath once. Update sends each frame to OFFmode or
 * AttackMode, and each of these hands over to the other when its timer runs out. In ON mode the
 * tower damages the player by distance and spawns power objects; after death, Update counts down
 * deathAnimationTime and then destroys the object.
 */
using UnityEngine;

public class ETower : Enemy {
	
	public 	GameObject	eTowerTop;
	public	float		range;
	public	float		offTime;
	public	float		minAttackPower;
	public	GameObject	enemyEffect;
	public	GameObject	towetPower;
	public	float		powerGenerateTime;
	public	GameObject	lifeBar;
	public	AudioClip	explode;
	
	private		LifeBarEnemy			_lifeBarScript;
	private		float					_attackRateTemp;
	private		float					_offTimeTemp;
	private		float					_powerGenerateTemp;
	private 	Status					_myStatus;
	private		Transform				_myTransform;
	private		Transform				_thePlayerTransform;
	private		Player1					_thePlayerScript;
	private		tk2dSpriteAnimator		_enemyEffectAni;
	
	private 	int						_clipNum;
	private		string 					_deathClipName;
	private		float					_shakeIndex = 0.00001f;
	
	public enum Status
	{
		ON,
		OFF
	}
	
	void Start () {
		_lifeBarScript		= lifeBar.GetComponent<LifeBarEnemy>();
		_attackRateTemp 	= attackRate;
		_offTimeTemp		= offTime;
		_powerGenerateTemp	= powerGenerateTime;
		// Squared once here so AttackMode can compare squared distances without a square root,
		// e.g. range 3 becomes 9.
		range				= Mathf.Pow( range, 2 );
		_myStatus			= Status.OFF;
		eTowerTop.SetActive ( false );
		_thePlayerTransform = GameManager.GetInstance.myPlayerTransform;
		_thePlayerScript	= GameManager.GetInstance.myPlayerScript;
		_myTransform		= transform;
		_enemyEffectAni 	= enemyEffect.GetComponent<tk2dSpriteAnimator>();
		// The int overload excludes the max, so this picks 1 to 4 and the death clip is one of
		// death1 to death4.
		_clipNum			= Random.Range(1,5);
		_deathClipName		= "death" + _clipNum.ToString();
		damageIndexScript	= damageIndex.GetComponent<HitDamageIndex>();
		GameManager.GetInstance.liveEnemy++;
		GameManager.GetInstance.enemyPower	+= levelPower;
		GameManager.GetInstance.currentEnemy.Add ( this );
	}
	
	public void OnDamage ( float power )
	{
		// Armor is subtracted first and clamped at zero, then resistance scales the rest, e.g.
		// power 10, armor 4, resistance 0.5 gives 3.
		power 					= Mathf.Max( 0, power - armor );
		power 					*= resistance;
		life 					-= power;
		_lifeBarScript.SetLife();
		if ( power >= showDamageThreshold ){
			damageIndexScript.ShowDamage( 1f, power );
		}
		// The death flag makes OnDeath run only once, so the GameManager counters are decremented
		// only once.
		if ( life <= 0 && !death ) {
			death = true;
			OnDeath ();
		}
	}
	
	void OnDeath ()
	{
		GameManager.GetInstance.liveEnemy--;
		GameManager.GetInstance.enemyPower	-= levelPower;
		GameManager.GetInstance.currentEnemy.Remove ( this );
		GameManager.GetInstance.currentScore += levelPower;
		
		if(GameManager.GetInstance.soundSwitch)
		{
			GameManager.GetInstance.soundGenerator.PlayOneShot(deathPencil);
		}
		
		death					= true;
		_enemyEffectAni.Play ( _deathClipName );
		_myTransform.collider.enabled		= false;
		_lifeBarScript.Disable	();
	}
	
	void	Update(){
		
		// The sign flips every frame, so the tower jiggles back and forth by a tiny offset that
		// cancels out over two frames.
		_myTransform.Translate ( forwardDirection * _shakeIndex );
		_shakeIndex = - _shakeIndex;
		
		if( !death ){
			// Phase timers freeze while the player has no control.
			if( _thePlayerScript.canControl ){
				switch ( _myStatus ){
					
				case Status.OFF:
					OFFmode();
					break;
					
				case Status.ON:
					AttackMode();
					break;
				}
			}
			
		}else{
			
			deathAnimationTime -= Time.deltaTime;
			
			if( deathAnimationTime <= 0 ){
			
				Destroy(gameObject);
			}
			
		}
		
	}

	//OFFMode
	void	OFFmode(){
		
		_offTimeTemp -= Time.deltaTime;
		
		// When the off time has elapsed, the timer is reset for the next OFF phase, the tower
		// switches to ON and the top is shown.
		if( _offTimeTemp <= 0 ){
			
			if( GameManager.GetInstance.soundSwitch ){
				GameManager.GetInstance.soundGenerator.PlayOneShot ( explode );
			}
			
			_offTimeTemp	= offTime;
			
			_myStatus		= Status.ON;

			eTowerTop.SetActive( true );
			
		}
		
	}
	
	//Power generate and Hit
	void	AttackMode(){
		
		_attackRateTemp -= Time.deltaTime;
		
		// ON lasts attackRate seconds; on the frame it switches back to OFF, the damage and spawn
		// steps below still run once.
		if( _attackRateTemp <= 0 ){
			
			_attackRateTemp	= attackRate;
			
			_myStatus 		= Status.OFF;
			
			eTowerTop.SetActive ( false );
		}
		
		//Power generate
		float	sqrDisctance	= Mathf.Pow( _myTransform.position.x - _thePlayerTransform.position.x, 2 ) + Mathf.Pow( _myTransform.position.y - _thePlayerTransform.position.y, 2 );
		
		if( sqrDisctance <= range ){
			
			// Falls off linearly in squared distance from attackPower at the centre to
			// minAttackPower at the edge, e.g. attackPower 10, min 2, range 9, sqrDisctance 4.5
			// gives 10 - 0.5*8 = 6.
			float power	= attackPower - sqrDisctance/range * (attackPower-minAttackPower);
			
			// Scaling by frame time turns the value into damage per second.
			power *= Time.deltaTime;
			
			_thePlayerScript.OnDamage ( power );
			
		}
		
		
		_powerGenerateTemp -= Time.deltaTime;
		
		if( _powerGenerateTemp <= 0 ){
			
			_powerGenerateTemp	= powerGenerateTime;
			
			// Spawned slightly forward on local z with a random z rotation between 0 and 359
			// degrees.
			Instantiate ( towetPower, _myTransform.TransformPoint (new Vector3( 0, 0, 0.1f) ), Quaternion.Euler (0,0,359f*Random.value) );
			
		}
		
	}
	
}
