/*
 * Attaches itself to a randomly chosen enemy from the current list and spins and shrinks its index
 * sprite. When attackTime has counted down, it plays a sound and sends OnDamage once. It is
 * destroyed after lifeTime, or at once if the list is empty when it searches.
 */
using UnityEngine;

public class Dice : Ability {

    private const float ScaleFactor = 0.97f;

    public float damage;
    public float lifeTime;
    public Transform index;
    public float rSpeed;
    public float attackTime;
    public AudioClip explode;

    bool _hasFounded;
    Enemy _currentEnemy;

    Transform _myTransform;

    bool _hasAttacked;

    void Start() {

        _myTransform = transform;

        Destroy(gameObject, lifeTime);
    }

    void Update() {

        attackTime -= Time.deltaTime;

        _myTransform.eulerAngles = Vector3.zero;

        if (!_hasFounded) {
            FindEnemy();
        }

        // _hasAttacked limits the hit to a single OnDamage per dice.
        if (!_hasAttacked && attackTime <= 0) {
            Attack();
        }

        index.Rotate(new Vector3(0, 0, rSpeed * Time.deltaTime));
        // Shrinks by 3 percent per frame, so the size depends on frame count: after 60 frames the
        // scale is about 0.16 of the start.
        index.localScale *= ScaleFactor;
    }

    void Attack() {
        if (GameManager.GetInstance.soundSwitch) {
            GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
        }
        _currentEnemy.SendMessage("OnDamage", damage);
        _hasAttacked = true;
    }

    void FindEnemy() {
        int enemyNumber = GameManager.GetInstance.currentEnemy.Count;

        if (enemyNumber == 0) {
            Destroy(gameObject);
            return;
        }

        // Random.Range with int bounds excludes the upper bound. With 4 enemies, for example, this
        // yields an index from 0 to 3.
        enemyNumber = Random.Range(0, enemyNumber);

        _currentEnemy = (Enemy)GameManager.GetInstance.currentEnemy[enemyNumber];

        // Parenting to the enemy with a zero local position makes the dice follow that enemy.
        _myTransform.parent = _currentEnemy.transform;
        _myTransform.localPosition = Vector3.zero;

        _hasFounded = true;
    }
}
