/*
 * Vehicle enemy with two states. In Move it drives toward a random point near the player and
 * switches to attack once its cooldown has passed and the player is in range. An attack slows it
 * to a stop over one second, spawns electPower objects during the first half of attackTime, fires
 * one bulletBall at the player, then returns to Move. Hitting the target tag does melee damage on
 * its own cooldown, and hitting a wall briefly reverses it and picks a farther point. Registration
 * and death follow the pattern of the other enemies.
 */
using UnityEngine;
using System.Collections;

public class Farrari : Enemy {

    public GameObject tail1;
    public GameObject tail2;
	public GameObject electPower;
	public GameObject bulletBall;
	public GameObject gunTower;
	public GameObject enemyEffect;
	public float attackTime;
	public float changeTargetTime;
    public float powerGenerateTime;
    public float range;
	public float meleeRate;
	public string target;
    public GameObject lifeBar;
    private LifeBarEnemy _lifeBarScript;
    private float _meleeTemp;
	private float _moveTemp;
	private float _changeTemp;
    private float _powerGenerateTemp;
	private Vector3 _playerOffset;
    private Vector3 _currentTarget;
    private Transform _myTransform;
    private Transform _thePlayerTransform;
    private Player1 _thePlayerScript;
	private tk2dSpriteAnimator _enemyEffectAni;
	private float _attackTemp;
	private  Status _myStatus;
    private Vector3 _moveDirection = new Vector3(0, 0, 0);
    private readonly Vector3 _fowardDirection = new Vector3(0, 1, 0);
    private  Vector3 _moveForwardDirection = new Vector3(0, 1, 0);
    public Vector3 towerLocation = new Vector3(0, 0, -0.5f);
    private float _speedSave;
    private int _clipNum;
    private string _deathClipName;
    private bool _hasFired;
    public AudioClip explode1;
    public AudioClip generate;
    private float _speedDownTime = 1f;
    public enum Status
    {
        Move = 0,
        Attrack
    }

    // Use this for initialization
    void Start () {
        _lifeBarScript = lifeBar.GetComponent<LifeBarEnemy>();
        _thePlayerTransform = GameManager.GetInstance.myPlayerTransform;
		_thePlayerScript = GameManager.GetInstance.myPlayerScript;
		_myTransform = transform;
		// _moveTemp is the cooldown between attacks; it starts full, so no attack happens during
		// the first attackRate seconds.
		_moveTemp = attackRate;
		_enemyEffectAni = enemyEffect.GetComponent<tk2dSpriteAnimator>();
        _clipNum = Random.Range(1, 5);
        _deathClipName = "death" + _clipNum.ToString();
        _attackTemp = attackTime;
		_myStatus = Status.Move;
        gunTower.SetActive(false);
        // Stored squared because RotateAndMove compares it with a squared distance: range 10
        // becomes 100.
        range = Mathf.Pow(range, 2);
        _speedSave = speed;

		SwitchTarget();
        damageIndexScript = damageIndex.GetComponent<HitDamageIndex>();

        GameManager.GetInstance.liveEnemy++;
        GameManager.GetInstance.enemyPower += levelPower;
        GameManager.GetInstance.currentEnemy.Add(this);
    }

    public void OnDamage(float power)
    {
        power = Mathf.Max(0, power - armor);
        power *= resistance;
        life -= power;
        _lifeBarScript.SetLife();
        if (power >= showDamageThreshold)
        {
            damageIndexScript.ShowDamage(1f, power);
        }
        if (life <= 0f && !death)
        {
            death = true;
            OnDeath();
        }
    }

    void OnDeath()
    {
        GameManager.GetInstance.liveEnemy--;
        GameManager.GetInstance.enemyPower -= levelPower;
        GameManager.GetInstance.currentEnemy.Remove(this);
        GameManager.GetInstance.currentScore += levelPower;
        if (GameManager.GetInstance.soundSwitch)
        {
            GameManager.GetInstance.soundGenerator.PlayOneShot(deathPencil);
        }
        _lifeBarScript.Disable();
        death = true;
        _enemyEffectAni.Play(_deathClipName);
        _myTransform.collider.enabled = false;
    }
    // Update is called once per frame
    void Update () {
        if (!death)
        {
            if (_thePlayerScript.canControl == true)
            {
                _changeTemp -= Time.deltaTime;
                if (_changeTemp <= 0)
                {
                    SwitchTarget();
                }
                switch (_myStatus)
                {
                    case Status.Move:
                        RotateAndMove();
                        break;

                    case Status.Attrack:
                        Attack();
                        break;
                }
            }
        }
        else
        {
            deathAnimationTime -= Time.deltaTime;
            if (deathAnimationTime <= 0)
            {
                Destroy(gameObject);
            }
        }

    }

    void Attack()
    {
        _attackTemp -= Time.deltaTime;
        _speedDownTime -= Time.deltaTime;
        // _speedDownTime falls from 1 to 0 over the first second, scaling speed down linearly;
        // after that the factor stays at 0 and the car holds still.
        float speedTemp = speed * Mathf.Max(_speedDownTime, 0);//法拉利攻击前方向前倾
        _moveDirection = forwardDirection * speedTemp * Time.deltaTime;
        _myTransform.Translate(_moveDirection);

        // With attackTime 4, the first 2 seconds charge, the bullet fires on the first frame below
        // 2, and the car waits until 0 before returning to Move.
        if (_attackTemp >= 0.5 * attackTime)
        {
            // This timer is 0 on the first attack, so the first electPower spawns at once; later
            // attacks start with it reset to powerGenerateTime.
            _powerGenerateTemp -= Time.deltaTime;
            if (_powerGenerateTemp <= 0)
            {
                _powerGenerateTemp = powerGenerateTime;
                Instantiate(electPower, _myTransform.TransformPoint(towerLocation), Quaternion.Euler(0,0, 365*Random.value));
            }
        }else if (_hasFired == false)
        {
            _hasFired = true;
            Vector3 bulletDirection = _thePlayerTransform.position - _myTransform.position;
            Instantiate(bulletBall , _myTransform.TransformPoint(towerLocation), Quaternion.FromToRotation(_fowardDirection, bulletDirection));
            // Hiding the tower here leaves it visible only during the charge.
            gunTower.SetActive(false);
        }else if(_attackTemp <= 0)
        {
            _powerGenerateTemp = powerGenerateTime;
            _speedDownTime = 1f;
            _myStatus = Status.Move;
            _moveTemp = attackRate;
            _attackTemp = attackTime;
            gunTower.SetActive(false);
            _hasFired = false;
            tail1.SetActive(true);
            tail2.SetActive(true);
        }
    }

	void SwitchTarget () {
		_changeTemp = changeTargetTime;
		// The offset is in the player's local space and is fixed until the next retarget, so the
		// car heads to where that point was, not to where it moves. Doubling small x values pushes
		// the point sideways: x 3 becomes 6, and x never leaves -8 to 8.
		_playerOffset = new Vector3(Random.Range(-8f,8f),Random.Range(-7f,7f),0);
        if (Mathf.Abs(_playerOffset.x) <= 4)
        {
            _playerOffset.x *= 2;//让追击更随机一点
        }
        _currentTarget = _thePlayerTransform.TransformPoint(_playerOffset);
	}

	void SwitchTargetBolck (){
        StartCoroutine(ChangeFowardDirection());
 		// A wall hit retargets sooner, after a third of changeTargetTime, and picks a wider
 		// offset: x 5 is tripled to 15, so x can reach 21.
 		_changeTemp = changeTargetTime/3;
 		_playerOffset = new Vector3(Random.Range(-20f,20f),Random.Range(-15f,15f),0);
        if (Mathf.Abs(_playerOffset.x) <= 7)
        {
            _playerOffset.x *= 3;//让追击更随机一点
        }
 		_currentTarget = _thePlayerTransform.TransformPoint(_playerOffset);
 	}

   /// <summary>
   /// Drives backward at half speed for two seconds, then restores forward motion, the tails and
   /// _speedSave. Each wall hit starts another copy, so overlapping hits halve speed again and the
   /// first copy to finish restores full speed.
   /// </summary>
   IEnumerator ChangeFowardDirection() //前进方向相反
    {
        _moveForwardDirection = new Vector3(0,-1, 0);
        tail1.SetActive(false);
        tail2.SetActive(false);

        speed /= 2;
        yield return new WaitForSeconds(2f);
        _moveForwardDirection = new Vector3(0, 1, 0);
        tail1.SetActive(true);
        tail2.SetActive(true);
        speed = _speedSave;
    }

	void RotateAndMove () {
		// The melee cooldown only ticks in Move, so it pauses during an attack.
		_meleeTemp -= Time.deltaTime;
		_moveTemp -= Time.deltaTime;
        MyLookTo(_currentTarget,_myTransform);
        _moveDirection = _moveForwardDirection * speed * Time.deltaTime;
		_myTransform.Translate(_moveDirection);			
		// Squared distance in the x-y plane, matched against the squared range from Start: a
		// player 6 and 8 units away gives 100, which triggers with range 10.
		float dis2 =  Mathf.Pow(_thePlayerTransform.position.x - _myTransform.position.x,2)+ Mathf.Pow(_thePlayerTransform.position.y - _myTransform.position.y,2);
        if (_moveTemp <= 0 && dis2 <= range)//条件攻击
        {   
            if (GameManager.GetInstance.soundSwitch)
            {
                GameManager.GetInstance.soundGenerator.PlayOneShot(generate);
            }
            tail1.SetActive(false);
            tail2.SetActive(false);
            _moveTemp = attackRate;
			_attackTemp = attackTime;
			_myStatus = Status.Attrack;
			gunTower.SetActive(true);
		}
	}

	void OnCollisionEnter(Collision col){
		// Damage goes through SendMessageUpwards with meleeRate as cooldown; a collision is
		// treated as a wall only when this first test fails.
		if(col.transform.CompareTag(target) && _meleeTemp <= 0){
            if (GameManager.GetInstance.soundSwitch)
            {
                GameManager.GetInstance.soundGenerator.PlayOneShot(explode1);
            }
            _meleeTemp = meleeRate;
			col.transform.SendMessageUpwards("OnDamage",attackPower, SendMessageOptions.DontRequireReceiver);
		}else if (col.transform.CompareTag("Walls") ){
			SwitchTargetBolck();
		}
	}
}
