/*
 * Melee enemy that turns toward the player, walks at them and damages them on contact at most once
 * per attackRate seconds. Start registers it in the GameManager counters and list. OnDamage lowers
 * life and calls OnDeath once life reaches zero. OnDeath reverses that registration, adds the
 * score and starts the death clip, after which Update counts down deathAnimationTime and destroys
 * the object.
 */
using UnityEngine;

public class Cube : Enemy {
    public GameObject enemyBody;
    public GameObject enemyEffect;

    public GameObject lifeBar;
    private LifeBarEnemy _lifeBarScript;
    private float _attackRateTemp;
    private Transform _myTransform;
    private Transform _thePlayerTransform;
    private Player1 _thePlayerScript;
    private Vector3 _moveDirection = new Vector3(0, 0, 0);

    public float meleeRange = 2.4f;

    private tk2dSpriteAnimator _enemyBodyAni;
    private tk2dSpriteAnimator _enemyEffectAni;
    private int _clipNum;
    private string _deathClipName;
    public AudioClip explode;
    // Use this for initialization
    void Start () {
        _lifeBarScript = lifeBar.GetComponent<LifeBarEnemy>();
        _thePlayerTransform = GameManager.GetInstance.myPlayerTransform;
        _thePlayerScript = GameManager.GetInstance.myPlayerScript;
        _myTransform = transform;
        _enemyBodyAni = enemyBody.GetComponent<tk2dSpriteAnimator>();
        _enemyEffectAni = enemyEffect.GetComponent<tk2dSpriteAnimator>();
        // The int overload of Random.Range excludes the upper bound, so the death clip is one of
        // death1 to death4.
        _clipNum = Random.Range(1,5);
        _deathClipName = "death"+ _clipNum.ToString();
        damageIndexScript = damageIndex.GetComponent<HitDamageIndex>();
        _attackRateTemp = attackRate;
        GameManager.GetInstance.liveEnemy++;
        GameManager.GetInstance.enemyPower += levelPower;
        GameManager.GetInstance.currentEnemy.Add(this);
    }

    public void OnDamage(float power)
    {
        // Armor is subtracted first and clamped at zero, then resistance scales the rest: power
        // 10, armor 3 and resistance 0.5 give 3.5 damage.
        power = Mathf.Max(0, power - armor);
        power *= resistance;
        life -= power;
        _lifeBarScript.SetLife();
        if (power >= showDamageThreshold)
        {
            damageIndexScript.ShowDamage(1f, power);
        }
        // Guarded by death, so hits on the corpse never unregister or score this enemy twice.
        if (life <= 0f && !death)
        {
            death = true;
            OnDeath();
        }
    }

    void OnDeath()
    {
        // These three updates undo exactly what Start added, so the GameManager counts stay
        // balanced only if OnDeath runs once per enemy.
        GameManager.GetInstance.liveEnemy--;
        GameManager.GetInstance.enemyPower -= levelPower;
        GameManager.GetInstance.currentEnemy.Remove(this);
        GameManager.GetInstance.currentScore += levelPower;
        if (GameManager.GetInstance.soundSwitch)
        {
            GameManager.GetInstance.soundGenerator.PlayOneShot(deathPencil);
        }
        death = true;
        _enemyBodyAni.Pause();
        _enemyEffectAni.Play(_deathClipName);
        // With the collider off, no further hits or player contacts reach this enemy while the
        // death clip plays.
        _myTransform.collider.enabled = false;
        _lifeBarScript.Disable();
    }

    // Update is called once per frame
    void Update () {
        if (!death)
        {
            // Movement and the attack cooldown both freeze while the player has no control.
            if (_thePlayerScript.canControl == true)
            {
                RotateAndMove();
                _attackRateTemp -= Time.deltaTime;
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

    void RotateAndMove()
    {
        MyLookTo(_thePlayerTransform.position, _myTransform);
        _moveDirection = forwardDirection * speed * Time.deltaTime;
        _myTransform.Translate(_moveDirection);
    }

    void OnCollisionEnter(Collision col)
    {
        
        // Enter and Stay share the same cooldown, so lasting contact keeps damaging the player
        // once every attackRate seconds rather than only on first touch.
        if (col.transform.CompareTag("Player")&& _attackRateTemp <= 0)
        {
            if (GameManager.GetInstance.soundSwitch)
            {
                GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
            }
            _attackRateTemp = attackRate;
            //调用主角硬直方法
            _thePlayerScript.OnDamage(attackPower);
        }
    }

    void OnCollisionStay(Collision col)
    {
        if (col.transform.CompareTag("Player") && _attackRateTemp <= 0)
        {
            if (GameManager.GetInstance.soundSwitch)
            {
                GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
            }
            _attackRateTemp = attackRate;
            _thePlayerScript.OnDamage(attackPower);
        }
    }

    void Attack()
    {
        // Ticks the cooldown on its own and hits the player when within meleeRange, using the same
        // cooldown and sound as the collision handlers.
        _attackRateTemp -= Time.deltaTime;
        if (Vector3.Distance(_myTransform.position , _thePlayerTransform.position) <= meleeRange && _attackRateTemp <= 0)
        {
            if (GameManager.GetInstance.soundSwitch)
            {
                GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
            }
            _attackRateTemp = attackRate;
            _thePlayerScript.OnDamage(attackPower);
        }
    }
}
