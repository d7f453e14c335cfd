/*
 * Physics-driven enemy that is pushed toward the player every physics step and knocked back on
 * contact, with a gravity arrow child turned to show the push direction. Contact damage is sent
 * with SendMessageUpwards, at most once per attackRate seconds. Registration in the GameManager
 * and the death sequence follow the pattern of the other enemies, and the arrow is hidden while
 * the death clip plays.
 */
using UnityEngine;

public class CubeSlippy : Enemy {
	public float force;
    public GameObject enemyBody;
    public GameObject enemyEffect;
	public GameObject gravityArrow;
    public GameObject lifeBar;
    private LifeBarEnemy _lifeBarScript;
    private Player1 _thePlayerScript;
	private Transform _thePlayerTransform;
	private Transform _myTransform;
	private Vector3 _forceVector;
	private float _attackTemp;
	private Transform _gaTransform;
    private tk2dSpriteAnimator _enemyBodyAni;
    private tk2dSpriteAnimator _enemyEffectAni;
    private int _clipNum;
    private string _deathClipName;
    public AudioClip explode;
    // Use this for initialization
    void Start () {
        _lifeBarScript = lifeBar.GetComponent<LifeBarEnemy>();
        _thePlayerScript = GameManager.GetInstance.myPlayerScript;
        _thePlayerTransform = GameManager.GetInstance.myPlayerTransform;
        _myTransform = transform;
        _gaTransform = gravityArrow.transform;
        _attackTemp = attackRate;

        _enemyBodyAni = enemyBody.GetComponent<tk2dSpriteAnimator>();
        _enemyEffectAni = enemyEffect.GetComponent<tk2dSpriteAnimator>();
        _clipNum = Random.Range(1, 5);
        _deathClipName = "death" + _clipNum.ToString();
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
        _enemyBodyAni.Pause();
        _enemyEffectAni.Play(_deathClipName);
        _myTransform.collider.enabled = false;
    }

    // Update is called once per frame
    void Update () {
        // The cooldown runs every frame regardless of death or player control, so time spent
        // without contact still counts toward the next hit.
        _attackTemp -= Time.deltaTime;
        if (death)
        {
            deathAnimationTime -= Time.deltaTime;
            gravityArrow.SetActive(false);
            if (deathAnimationTime <= 0)
            {
                Destroy(gameObject);
            }
        }
	
	}

	void FixedUpdate() {
		if(!death && _thePlayerScript.canControl == true){
		    _forceVector = _thePlayerTransform.position - _myTransform.position;
			// Normalizing makes the pull equal to speed at any distance from the player.
			_forceVector.Normalize();
			rigidbody.AddForce( _forceVector*speed );
			// The rotation takes the arrow's world-space forwardDirection onto the push direction
			// and is applied on top of the arrow's current rotation.
			Quaternion qua = Quaternion.FromToRotation(_gaTransform.TransformDirection(forwardDirection), _forceVector);
			_gaTransform.rotation *= qua;
		}
    }
	
	void OnCollisionStay(Collision col){
		if(col.transform.CompareTag("Player")){
			// This vector runs from the contact point to the centre and is not normalized, so the
			// knockback grows with that distance; VelocityChange applies it without regard to
			// mass.
			_forceVector = _myTransform.position - col.contacts[0].point;
			rigidbody.AddForce(_forceVector*force, ForceMode.VelocityChange);

            if (_attackTemp <= 0)
            {
                _attackTemp = attackRate;
                // DontRequireReceiver lets the message pass silently if nothing on or above the
                // player's collider has an OnDamage method.
                col.transform.SendMessageUpwards("OnDamage", attackPower, SendMessageOptions.DontRequireReceiver);
                if (GameManager.GetInstance.soundSwitch)
                {
                    GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
                }
            }
			
		}
	}
}
