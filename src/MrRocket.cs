/*
 * An enemy that follows a random point near the player and, when in range, either fires a salvo of
 * rockets or places a tower, then waits for a set time before moving again. Update runs the Move,
 * Rocket and Tower states only while the player can control, and after death it counts
 * deathAnimationTime down before destroying the object. Start registers the enemy with
 * GameManager, including the representative count. OnDeath reverses that, unlocks a level entry
 * and reports representIndex to LevelManager. The tail objects and body sprite are swapped at each
 * state change.
 */
using UnityEngine;

public class MrRocket : Enemy 
{
	public enum Status
	{
		Move,
		Rocket,
		Tower
	}
	
	public GameObject enemyEffect;
	public GameObject tailStop;
	public GameObject tailMove;
	public GameObject rocket;
	public GameObject eTower;
	/// <summary>
	/// Upper bound on rockets per salvo. Fewer leave if rocketTime runs out first.
	/// </summary>
	public int rocketNum = 6;

	public GameObject slogan;
	public GameObject body;
	public GameObject bodyForFlip;
	public float rocketTime;
	public float eTowerBuildTime;
	public float switchTargetTime;
	public float range;

	public GameObject lifeBar;
	private LifeBarEnemy lifeBarScript;
	
	/// <summary>
	/// Passed to LevelManager.OnRepresentiveDeath when this enemy dies.
	/// </summary>
	public int representIndex;

	/// <summary>
	/// Both factors are clamped to 0..1 in Move and multiply speed.
	/// </summary>
	private float distantceAccerelationIndex;
	private float timeAccerelationIndex;		//the moving speed will bigger when far away player, smaller when closer
	/// <summary>
	/// Delay before the first rocket of a salvo. After each launch it drops to 0.1 s between
	/// rockets, and it is set back to 1.2 s when the salvo ends.
	/// </summary>
	private float launchTemp = 1.2f;
	private Transform myTransform;
	private Player1 thePlayerScript;
	private Transform thePlayerTransform;
	private Transform bodyTransform;
	private tk2dSpriteAnimator enemyEffectAni;
	private int numTemp;
	private float moveTemp;
	private float rockerTemp;
	private float eTowerTemp;
	private float switchTemp;
	private Vector3 playerOffsetOfMoveTarget;
	private MrRocket.Status myStatus;
	private string deathClipName;
	private tk2dSprite theBody;
	private GameObject lvManager;
	private LevelManager lvManagerScript;
	// Use this for initialization
	void Start () 
	{
		// The LevelManager object is found by name, and its script is needed in OnDeath.
		lvManager = GameObject.Find("LevelManager");
		lvManagerScript = lvManager.GetComponent<LevelManager>();
		lifeBarScript = lifeBar.GetComponent<LifeBarEnemy>();

		moveTemp = attackRate;
		rockerTemp = rocketTime;
		eTowerTemp = eTowerBuildTime;
		
		distantceAccerelationIndex = 0;
		timeAccerelationIndex = 0;
		switchTemp = 0;
		// SwitchMoveTarget subtracts deltaTime before its check, so with switchTemp at 0 this call
		// picks a target at once.
		SwitchMoveTarget();
		myStatus = MrRocket.Status.Move;
		slogan.SetActive(false);
		// From here on range holds a squared distance. Move compares it with the squared distance
		// to the player.
		range = Mathf.Pow(range, 2);
		damageIndexScript = damageIndex.GetComponent<HitDamageIndex>();

		thePlayerTransform = GameManager.GetInstance.myPlayerTransform;
		thePlayerScript = GameManager.GetInstance.myPlayerScript;
		myTransform = transform;
		bodyTransform = bodyForFlip.transform;
		theBody = body.GetComponent<tk2dSprite>();
		enemyEffectAni = enemyEffect.GetComponent<tk2dSpriteAnimator>();

		int clipNum = Random.Range(1, 5);
		deathClipName = "death" + clipNum.ToString();
		
		GameManager.GetInstance.liveEnemy++;
		GameManager.GetInstance.enemyPower += levelPower;
		GameManager.GetInstance.currentEnemy.Add(this);

		// OnDeath decrements this counter again.
		GameManager.GetInstance.numberOfRepresentives++;
	}
	
	public void OnDamage(float power)
	{
		power = Mathf.Max(0, power - armor);

		power *= resistance;
		
		life -= power;
		lifeBarScript.SetLife();
		if(power >= showDamageThreshold)
		{
			damageIndexScript.ShowDamage(1.0f, power);
		}
		
		if(life <= 0 && !death)
		{
			death = true;
			OnDeath();
		}
	}

	private void OnDeath()
	{
		GameManager.GetInstance.liveEnemy--;
		GameManager.GetInstance.enemyPower -= levelPower;
		GameManager.GetInstance.currentEnemy.Remove(this);
		GameManager.GetInstance.currentScore += levelPower;
		// Killing this enemy sets entry 5 of levelUnlocked to 1.
		GameManager.GetInstance.levelUnlocked[5] = 1;
		GameManager.GetInstance.numberOfRepresentives--;
		if(GameManager.GetInstance.soundSwitch)
		{
			GameManager.GetInstance.soundGenerator.PlayOneShot(deathPencil);
		}
		lvManagerScript.OnRepresentiveDeath(representIndex);

		death = true;
		slogan.SetActive(false);
		tailMove.SetActive(false);
		tailStop.SetActive(false);
		enemyEffectAni.Play(deathClipName);

		//avoid physic compute
		myTransform.collider.enabled = false;
		lifeBarScript.Disable();
	}

	// Update is called once per frame
	void Update () 
	{
		if(!death)
		{
			if(thePlayerScript.canControl)
			{
				SwitchMoveTarget();
				switch(myStatus)
				{
				case MrRocket.Status.Move:
					Move();
					break;
				case MrRocket.Status.Rocket:
					RocketFire();
					break;
				case MrRocket.Status.Tower:
					BuildTower();
					break;
				}
			}
		}
		else 
		{
			deathAnimationTime -= Time.deltaTime;
			if(deathAnimationTime <= 0)
			{
				Destroy(gameObject);
			}
		}
	}

	private void SwitchMoveTarget()
	{
		switchTemp -= Time.deltaTime;
			if(switchTemp <= 0)
			{
				switchTemp = switchTargetTime;
				// A point within radius 17 of the player; if |x| is 3.5 or less, x becomes
				// (x + 2) * 2, so x = 1 becomes 6 and x = -1 becomes 2.
				Vector2 offset = Random.insideUnitCircle * 17;
				if(Mathf.Abs(offset.x) <= 3.5f)
				{
					// As in SwitchMoveTargetWhenBlock, which uses a threshold of 5.
					offset.x = (offset.x + 2) * 2;
				}
				playerOffsetOfMoveTarget = new Vector3(offset.x, offset.y, 0);
				return;
			}
	}
	
	private void SwitchMoveTargetWhenBlock()
	{
		switchTemp = switchTargetTime;
		Vector2 offset = Random.insideUnitCircle * 17;
		if(Mathf.Abs(offset.x) <= 5)
		{
			offset.x = (offset.x + 2) * 2;
		}
		playerOffsetOfMoveTarget = new Vector3(offset.x, offset.y, 0);
	}
	
	private void Move()
	{
		moveTemp -= Time.deltaTime;
		tailMove.SetActive(true);
		tailStop.SetActive(false);

		timeAccerelationIndex += Time.deltaTime; 
		
		// Unlike MAG, the offset is added in world space, so it does not turn with the player.
		Vector3 targetPoint = thePlayerTransform.position + playerOffsetOfMoveTarget;
		float lengthXSquare = Mathf.Pow((targetPoint.x - myTransform.position.x), 2);
		float lengthYSquare = Mathf.Pow((targetPoint.y - myTransform.position.y), 2);
		// This is the squared distance to the player itself, used for the range check, while the
		// two values above measure the distance to the move target.
		float lengthSquare = Mathf.Pow((thePlayerTransform.position.x - myTransform.position.x), 2) + 
							Mathf.Pow((thePlayerTransform.position.y - myTransform.position.y), 2);

		// Only the sign of the x scale changes, so the body faces the side of the target and keeps
		// its size.
		if(targetPoint.x >= myTransform.position.x) //flip body when move
		{
			float mag = Mathf.Abs(bodyTransform.localScale.x);
			float height = bodyTransform.localScale.y;
			bodyTransform.localScale = new Vector3(mag, height, 1);
		}
		else 
		{
			float mag = - Mathf.Abs(bodyTransform.localScale.x);
			float height = bodyTransform.localScale.y;
			bodyTransform.localScale = new Vector3(mag, height, 1);
		}
		
		// Squared distance over 5, clamped to 1. A target 1 unit away gives 0.2, and 3 units away
		// gives 1, so the enemy slows down near its target.
		distantceAccerelationIndex = (lengthXSquare + lengthYSquare) / 5f; //smoothly movement, 
		distantceAccerelationIndex = Mathf.Clamp(distantceAccerelationIndex, 0, 1);
		timeAccerelationIndex = Mathf.Clamp(timeAccerelationIndex, 0, 1);
		// The time factor is set to 0 on entering Rocket or Tower. It climbs back to full over one
		// second of Move, so the enemy speeds up gently after each stop.
		float lerpIndex = speed * distantceAccerelationIndex * timeAccerelationIndex;
		Vector3 direction = (targetPoint - myTransform.position);
		direction.Normalize();
		myTransform.Translate(direction * lerpIndex * Time.deltaTime);

		if(moveTemp <= 0f && lengthSquare <= range )
		{
			//random fire between rocket and tower
			float choice = Random.value;
			// An even chance between a rocket salvo and a tower.
			if(choice > 0.5f)
			{
				theBody.SetSprite("MrRocket1");
				myStatus = MrRocket.Status.Rocket;
				numTemp = rocketNum;
				timeAccerelationIndex = 0;
				moveTemp = attackRate;
				tailMove.SetActive(false);
				tailStop.SetActive(true);
				slogan.SetActive(true);
			}
			else
			{
				// The tower spot is a random point within 5 units in this enemy's local space.
				Vector2 randomPossion = Random.insideUnitCircle * 5;
				Vector3 buildIndex = myTransform.TransformPoint(new Vector3(randomPossion.x, randomPossion.y, 0));
				bool existed = Physics.CheckSphere(buildIndex, 1);
				// If any collider lies within radius 1 of that point, nothing changes. moveTemp
				// stays at zero or below, so a new choice is made next frame.
				if(!existed)
				{
					theBody.SetSprite("MrRocket1");
					myStatus = MrRocket.Status.Tower;
					timeAccerelationIndex = 0;
					moveTemp = attackRate;
					tailMove.SetActive(false);
					tailStop.SetActive(true);
					// The tower appears as soon as the Tower state begins. BuildTower only waits
					// out eTowerBuildTime.
					Instantiate(eTower, buildIndex, Quaternion.identity);	
				}
			}
		}
	}

	private void RocketFire()
	{
		rockerTemp -= Time.deltaTime;
		// With rocketTime 2 and rocketNum 6, rockets leave at about 1.2, 1.3 and so on up to 1.7
		// s, each at a random angle.
		if(rockerTemp >= 0)
		{
			launchTemp -= Time.deltaTime;
			if(launchTemp <= 0 && numTemp > 0)
			{
				numTemp--;
				launchTemp = 0.1f;
				Instantiate(rocket, myTransform.position, Quaternion.Euler(0, 0, 359 * Random.value));
			}
		}
		else
		{
			// Ending the salvo resets both timers and restores the moving tail and idle sprite.
			rockerTemp = rocketTime;
			launchTemp = 1.2f;
			slogan.SetActive(false);
			tailMove.SetActive(true);
			tailStop.SetActive(false);
			myStatus = MrRocket.Status.Move;
			theBody.SetSprite("MrRocket0");
		}
	}

	private void BuildTower()
	{
		eTowerTemp -= Time.deltaTime;
		if(eTowerTemp <= 0)
		{
			myStatus = MrRocket.Status.Move;
			eTowerTemp = eTowerBuildTime;
			slogan.SetActive(false);
			tailMove.SetActive(true);
			tailStop.SetActive(false);
			theBody.SetSprite("MrRocket0");
		}
	}
	
	void OnCollisionStay(Collision col)
	{
		// This runs each physics step while the enemy touches a wall, so it keeps picking new
		// targets until it is clear of the wall.
		if(col.transform.CompareTag("Walls"))
		{
			SwitchMoveTargetWhenBlock();
		}
	}
}
