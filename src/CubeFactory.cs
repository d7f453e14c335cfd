/*
 * Stationary enemy building that spawns a cube prefab every spawnTime seconds while the player has
 * control, alternating between two fixed points beside it. It registers in the same GameManager
 * counters as the other enemies, plus liveBuilding. Child scripts read its death flag to stop
 * their own effects. After death it waits deathAnimationTime and destroys itself.
 */
using UnityEngine;

public class CubeFactory : Enemy {
	public Transform cube;
	public GameObject enemyEffect;
    public GameObject lifeBar;
    private LifeBarEnemy _lifeBarScript;

    private Transform _myTransform;
    private Player1 _thePlayerScript;
    private tk2dSpriteAnimator _enemyEffectAni;
    private int _clipNum;
    private string _deathClipName;
    private float _spawnTimeCounter;
    public float spawnTime = 3f;
    /// <summary>
    /// Spawn points are world positions taken once in Start, so moving the factory later does not
    /// move them.
    /// </summary>
    private Vector3[] localPostion = new Vector3[2];
    /// <summary>
    /// Starts at 1, so the first cube appears at localPostion[1], and the index then alternates 0,
    /// 1, 0.
    /// </summary>
    private int _locationIndex = 1;
    private float _shakeIndex = 0.00001f;
    // Use this for initialization
    void Start () {
        _thePlayerScript = GameManager.GetInstance.myPlayerScript;
        _myTransform = transform;
        _enemyEffectAni = enemyEffect.GetComponent<tk2dSpriteAnimator>();
        _lifeBarScript = lifeBar.GetComponent<LifeBarEnemy>();
        _clipNum = Random.Range(1,5);
        _deathClipName = "death" + _clipNum.ToString();
        _spawnTimeCounter = spawnTime;
        damageIndexScript = damageIndex.GetComponent<HitDamageIndex>();
        GameManager.GetInstance.liveEnemy++;
        GameManager.GetInstance.liveBuilding++;
        GameManager.GetInstance.enemyPower += levelPower;
        GameManager.GetInstance.currentEnemy.Add(this);

        localPostion[0] = _myTransform.position + new Vector3(-1.3f,-1,0);
        localPostion[1] = _myTransform.position + new Vector3(1, 1.5f, 0);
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
        GameManager.GetInstance.liveBuilding--;
        GameManager.GetInstance.enemyPower -= levelPower;
        GameManager.GetInstance.currentEnemy.Remove(this);
        GameManager.GetInstance.currentScore += levelPower;
        _enemyEffectAni.Play(_deathClipName);
        _myTransform.collider.enabled = false;
        _lifeBarScript.Disable();
        if (GameManager.GetInstance.soundSwitch)
        {
            GameManager.GetInstance.soundGenerator.PlayOneShot(deathPencil);
        }
    }

    // Update is called once per frame
    void Update () {
        // The offset flips sign each frame, so the factory jitters by a tiny step back and forth
        // along forwardDirection; this keeps running after death.
        _myTransform.Translate(forwardDirection * _shakeIndex);
        _shakeIndex = -_shakeIndex;
        if (!death)
        {
            // The countdown keeps running while the player lacks control, so if it has already
            // elapsed, a spawn fires on the first controlled frame.
            _spawnTimeCounter -= Time.deltaTime;
            if (_spawnTimeCounter <= 0 && _thePlayerScript.canControl == true){
                _spawnTimeCounter = spawnTime;
                Instantiate(cube,localPostion[_locationIndex],Quaternion.identity);
                _locationIndex = (_locationIndex + 1) % 2;
            }
        }else
        {
            deathAnimationTime -= Time.deltaTime;
            if (deathAnimationTime <= 0)
            {
                Destroy(gameObject);
            }
        }

    }
}
