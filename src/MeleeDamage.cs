/*
 * Attaches a damaging aura to the player and sets the player's resistance from _resist by index,
 * removing any earlier aura. The halo grows in over the first 3 seconds and spins throughout. It
 * shrinks in the last 1.5 seconds, and the object is destroyed once lifeTime drops below zero.
 * OnDisable puts resistance back to 1 only for the latest instance.
 */
using UnityEngine;

public class MeleeDamage : Ability {

    /// <summary>
    /// These values are written to the player's resistance and are chosen by index, which must be 0
    /// to 3.
    /// </summary>
    private readonly float[] _resist = new float[] { 1, 0.9f, 0.8f, 0.6f };

    public float dps;
    public int index;
    public float lifeTime;
    public Transform haloBody;
    public float rSpeed;

    Transform _myTransform;
    static MeleeDamage _current;
    Transform _playerTransform;
    Player1 _playerScript;

    float _scaleIndex;
    float _totalLifeTime;

    void Start() {

        _myTransform = transform;

        _totalLifeTime = lifeTime;

        _playerTransform = GameManager.GetInstance.myPlayerTransform;

        Transform before = _playerTransform.Find("MeleeAbility(Clone)");

        if (before != null) {
            Destroy(before.gameObject);
        }

        _myTransform.position = _playerTransform.position;
        _myTransform.parent = _playerTransform;
        _myTransform.localPosition = Vector3.zero;

        _playerScript = GameManager.GetInstance.myPlayerScript;
        _playerScript.resistance = _resist[index];
        _current = this;
    }

    void Update() {

        _myTransform.eulerAngles = Vector3.zero;
        lifeTime -= Time.deltaTime;

        if (lifeTime > _totalLifeTime - 3) {
            // Starting from 0, the scale closes 10 percent of the gap to 0.9 each frame: 0.09,
            // then 0.171, then about 0.244.
            _scaleIndex = Mathf.Lerp(_scaleIndex, 0.9f, 0.1f);
            haloBody.localScale = Vector3.one * _scaleIndex;
        } else if (lifeTime <= 1.5f) {
            // Shrinks by 8 percent per frame; the Destroy below follows once lifeTime is negative.
            haloBody.localScale *= 0.92f;
            if(lifeTime < 0) {
                Destroy(gameObject);
            }
        }

        haloBody.Rotate(new Vector3(0, 0, -rSpeed * Time.deltaTime));
    }

    void OnDisable() {
        // A replaced aura is disabled after the newer one set its own value, so only the latest resets.
        if (_current == this) {
            _playerScript.resistance = 1;
        }
    }

    void OnTriggerStay(Collider other) {
        // Same per-step damage as the halo: dps times the physics step, sent to each collider
        // still in the trigger.
        other.transform.SendMessageUpwards("OnDamage", dps * Time.deltaTime, SendMessageOptions.DontRequireReceiver);
    }
}
