/*
 * An enemy that drifts to a random point around the player, stops to turn toward the player, shows
 * an aim line and markers, charges while spawning particle effects, then fires a bullet and goes
 * back to drifting. Update steps through the Move, Aim and Attrack states only while the player
 * can control, and after death it counts deathAnimationTime down before it destroys the object.
 * Start adds the enemy to the GameManager counters and enemy list, and OnDeath takes those
 * additions back out.
 */
using UnityEngine;

public class MAG : Enemy
{
	public enum Status
	{
		Move,
		Aim,
		Attrack
	}
	public Transform boomRound;
	public GameObject enemyEffect;
	/// <summary>
	/// Length of the charge in seconds. The aim markers made in Rotate are also destroyed after
	/// this time.
	/// </summary>
	public float attrackTime;
	/// <summary>
	/// Seconds between new random offsets around the player.
	/// </summary>
	public float changeTargetTime;
	public float range;
	public GameObject face;
	public GameObject maGpower;
	public Transform aimLine;
	public Transform aimPoint;
	public Transform aimTarget;
	public GameObject magBullet;

	public GameObject lifeBar;
	private LifeBarEnemy lifeBarScript;

	public AudioClip explode;

	private float moveTemp;
	private float attrackTemp;
	private float changeTemp;
	/// <summary>
	/// Countdown to the next charging particle. It starts at 0.2 s and is set back to 0.2 s after
	/// each shot.
	/// </summary>
	private float powerGenerateTemp = 0.2f;
	private readonly LayerMask boundary = 8192; // for walls block LOS
	/// <summary>
	/// Offset in the player's local space. RotateAndMove turns it into a world point with
	/// TransformPoint, so the target turns with the player.
	/// </summary>
	public Vector3 playerOffset = new Vector3(0, 0, 0);
	
	private Transform myTransform;
	private Transform faceTransform;
	private Transform thePlayerTransform;
	private Player1 thePlayerScript;
	private tk2dSpriteAnimator enemyEffectAni;
	private tk2dSprite theFace;
	private MAG.Status myStatus;
	private Transform thisAimLine;

	private int clipNum;
	private string deathClipName;
	
	// Use this for initialization
	void Start () 
	{
		moveTemp = attackRate;
		attrackTemp = attrackTime;
		// changeTemp is 0, so the SwitchTarget call below picks an offset at once.
		changeTemp = 0;
		SwitchTarget();
		myStatus = MAG.Status.Move;
		// From here on range holds the squared distance, for comparison with sqrMagnitude. For
		// example, 10 becomes 100.
		range = Mathf.Pow(range, 2);
		lifeBarScript = lifeBar.GetComponent<LifeBarEnemy>();


		thePlayerTransform = GameManager.GetInstance.myPlayerTransform;
		thePlayerScript = GameManager.GetInstance.myPlayerScript;
		myTransform = transform;
		faceTransform = face.transform;
		enemyEffectAni = enemyEffect.GetComponent<tk2dSpriteAnimator>();
		theFace = face.GetComponent<tk2dSprite>();

		// The integer Random.Range excludes its upper bound, so the clip is one of death1 to
		// death4.
		clipNum = Random.Range(1, 5);
		deathClipName = "death" + clipNum.ToString();

		damageIndexScript = damageIndex.GetComponent<HitDamageIndex>();

		GameManager.GetInstance.liveEnemy++;
		GameManager.GetInstance.enemyPower += levelPower;
		GameManager.GetInstance.currentEnemy.Add(this);
		
	}

	public void OnDamage(float power)
	{
		// Armor is subtracted first and clamped at zero, then resistance scales the rest. Power
		// 10, armor 3 and resistance 0.5 give 3.5.
		power = Mathf.Max(0, power - armor);

		power *= resistance;
		
		life -= power;
		lifeBarScript.SetLife();
		
		if(power >= showDamageThreshold)
		{
			damageIndexScript.ShowDamage(1.0f, power);
		}
		
		// Guarded by death, so damage arriving after death never repeats the GameManager decrements
		// and score.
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
		if(GameManager.GetInstance.soundSwitch)
		{
			GameManager.GetInstance.soundGenerator.PlayOneShot(deathPencil);
		}

		death = true;
		enemyEffectAni.Play(deathClipName);
		theFace.SetSprite("faced");

		// With the collider off, the dying enemy takes no more physics contacts while the death
		// clip plays.
		myTransform.collider.enabled = false;
		lifeBarScript.Disable();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!death) // not during death animation
		{
			if(thePlayerScript.canControl)
			{
				SwitchTarget();
				switch(myStatus)
				{
				case MAG.Status.Move:
					RotateAndMove();
					break;
				case MAG.Status.Aim:
					Rotate();
					break;
				case MAG.Status.Attrack:
					Attrack();
					break;
				}//end of switch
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
		// This runs every frame, even during death, so the face stays upright while the body spins
		// in RotateAndMove.
		faceTransform.eulerAngles = Vector3.zero;
	}

	//move to a random place near the player for changeTarget
	private void SwitchTarget()
	{
		if(changeTemp <= 0)
		{
			changeTemp = changeTargetTime;
			Vector2 offset = Random.insideUnitCircle * 15;
			// This pushes points near the player's vertical line sideways. For example, x = 4
			// becomes 12, so |x| can reach 15.
			if(Mathf.Abs(offset.x) <= 5)
			{
				offset.x *= 3;
			}
		
			playerOffset = new Vector3(offset.x, offset.y, 0);
		}
		// The decrement comes after the check, so a timer at 0 picks a new offset on this call.
		changeTemp -= Time.deltaTime;
	}

	//when block, switch target forcely
	private void SwithTargetWhenBlock()
	{
		// Resetting the timer keeps SwitchTarget from replacing this offset straight away.
		changeTemp = changeTargetTime;
		Vector2 offset = Random.insideUnitCircle * 15;
		if(Mathf.Abs(offset.x) <= 5)
		{
			offset.x *= 3;
		}
		
		playerOffset = new Vector3(offset.x, offset.y, 0);
	}
	
	//move to targetpoint, once is near to the player, go aim
	private void RotateAndMove()
	{
		moveTemp -= Time.deltaTime;
		myTransform.Rotate(new Vector3(0, 0, rSpeed * Time.deltaTime));
		// Each frame covers the fraction speed * deltaTime of the remaining gap. Speed 2 at 0.02 s
		// closes 4%, so the approach slows as the enemy nears the target.
		myTransform.position = Vector3.Lerp(myTransform.position, thePlayerTransform.TransformPoint(playerOffset), speed * Time.deltaTime);
		
		
		Vector3 lengthVector = myTransform.position - thePlayerTransform.position;
		float squareLength = lengthVector.sqrMagnitude;
		
		// Aiming starts only when the move timer has run out and the squared distance to the
		// player lies between 5 and range.
		if(moveTemp <= 0f && squareLength <= range && squareLength >= 5)
		{
			myStatus = MAG.Status.Aim;
			// The next move lasts between attackRate - 1 and attackRate + 2 seconds. With
			// attackRate 3 that is 2 to 5 s.
			moveTemp = attackRate + Random.Range(-1f, 2f);
		}
	}
	
	//aim to player's position, and not move in this state

	private void Rotate()
	{
		// The enemy stays in Aim, without moving, until MyLookTo returns true.
		bool lookAcheive = MyLookTo(thePlayerTransform.position, myTransform);
		
		if(lookAcheive)
		{
			Vector3 forward = myTransform.TransformDirection(forwardDirection);
			RaycastHit hit;
			// The ray tests only the boundary layer mask, from a point 2.7 units up in local
			// space.
			Physics.Raycast(myTransform.TransformPoint(new Vector3(0, 2.7f, 0)), forward, out hit, 2000f, boundary); //raycast for direction arrow dislpay
			
			thisAimLine = Instantiate(aimLine, myTransform.TransformPoint(new Vector3(0, 2.5f, 0.5f)), myTransform.rotation) as Transform;
			Destroy(thisAimLine.gameObject, attrackTime + 0.1f);
			// The length scales with the hit distance. A distance of 15 gives a y scale of 15 / 30
			// * 96 = 48.
			thisAimLine.localScale = new Vector3(1.4f, ( hit.distance / 30) * 96, 1); //scale aimline to the hit distance
			Transform host = Instantiate(aimPoint, myTransform.TransformPoint(new Vector3(0, 2.5f, -0.5f)), myTransform.rotation) as Transform;
			Transform cross = Instantiate(aimPoint, hit.point + new Vector3(0, 0, -0.5f), myTransform.rotation) as Transform;
			Transform targetCircle = Instantiate(aimTarget, hit.point + new Vector3(0, 0, -0.5f), myTransform.rotation) as Transform;
			// The markers are parented so they follow the enemy. The aim line is not parented and
			// lives 0.1 s longer than the markers.
			host.parent = myTransform;
			cross.parent = myTransform;
			targetCircle.parent = myTransform;
			Destroy(host.gameObject, attrackTime);
			Destroy(cross.gameObject, attrackTime);
			Destroy(targetCircle.gameObject, attrackTime);
						
			myStatus = MAG.Status.Attrack;
		}
	}

	// after posiion, before firing, charge for attrackTime, specific warning sign, can move to lf and rt to avoid attrack
	private void Attrack()
	{
		attrackTemp -= Time.deltaTime;
		powerGenerateTemp -= Time.deltaTime;
		// The spawn interval shrinks as the charge goes on. With attrackTime 2 it is 0.35 s at the
		// start and 0.125 s when 0.5 s remain.
		float shift = 0.05f + 0.3f * (1 - (attrackTime - attrackTemp) / attrackTime);
		if(powerGenerateTemp <= 0)
		{
			powerGenerateTemp = shift;
			Instantiate(maGpower, myTransform.TransformPoint(new Vector3(0, 2, -0.5f)), Quaternion.Euler(0, 0, 359 * Random.value));
		}
		
		if(attrackTemp < 0)
		{
			if(GameManager.GetInstance.soundSwitch)
			{
				GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
			}
			// Both timers are reset here so the next charge starts from full.
			attrackTemp = attrackTime;
			powerGenerateTemp = 0.2f;
			Instantiate(magBullet, myTransform.TransformPoint(new Vector3(0, 1, 0)), myTransform.rotation);
			Transform boom = Instantiate(boomRound, myTransform.TransformPoint(new Vector3(0, 3, 0)), myTransform.rotation) as Transform;
			BoomSimple boomScript = boom.GetComponent<BoomSimple>();
			// These values are set after Instantiate, on the new BoomSimple component.
			boomScript.scaleFactor = 1.0f;
			boomScript.lifeTime = 0.7f;
			myStatus = MAG.Status.Move;
		}
	}

	void OnCollisionStay(Collision col)
	{
		// This runs on each physics step while the enemy touches a wall, so it keeps drawing new
		// offsets until it is clear of the wall.
		if(col.transform.CompareTag("Walls"))
		{
			SwithTargetWhenBlock();
		}
	}


}
