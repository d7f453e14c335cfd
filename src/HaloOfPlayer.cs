/*
 * Attaches a damaging halo to the player for lifeTime seconds and removes any halo already
 * attached. The body animation starts at once and the corner animation after delay seconds, while
 * the corner spins every frame. Each physics step a collider stays in the trigger, OnDamage is
 * sent up that collider's hierarchy.
 */
using UnityEngine;

public class HaloOfPlayer : Ability {

    public float delay = 0.6f;
    public float lifeTime = 24f;
    public float dps;
    public float rSpeed = 300f;

    public GameObject haloBody;
    public GameObject haloConer;

    tk2dSpriteAnimator _haloBody;
    tk2dSpriteAnimator _haloConer;
    Transform _myTransform;
    Transform _playerTransform;
    Transform _conerTransform;

    void Start() {

        _myTransform = transform;

        _playerTransform = GameManager.GetInstance.myPlayerTransform;
        _haloBody = haloBody.GetComponent<tk2dSpriteAnimator>();
        _haloConer = haloConer.GetComponent<tk2dSpriteAnimator>();
        _haloBody.Play();
        _conerTransform = haloConer.transform;

        Transform before = _playerTransform.Find("Halo(Clone)");

        if(before != null) {
            Destroy(before.gameObject);
        }

        _myTransform.parent = _playerTransform;
        _myTransform.localPosition = Vector3.zero;

        Destroy(gameObject, lifeTime);
    }

    void Update() {

        _myTransform.eulerAngles = Vector3.zero;

        delay -= Time.deltaTime;

        _conerTransform.Rotate(new Vector3(0, 0, rSpeed * Time.deltaTime));

        if(delay <= 0) {
            _haloConer.Play();
            // The large value stops Play from being called again within the halo's lifetime (24
            // seconds by default).
            delay = 9999;
        }
    }

    void OnTriggerStay(Collider other) {
        // Inside OnTriggerStay, Time.deltaTime returns the fixed step. With dps 10 and a
        // 0.02-second step, for example, each call deals 0.2.
        other.transform.SendMessageUpwards("OnDamage", dps * Time.deltaTime, SendMessageOptions.DontRequireReceiver);
    }
}
