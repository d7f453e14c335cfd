/*
 * Runs a helper that drops in from above the player and moves through four states. In Start it
 * arrives; in Normal it drifts to random offsets near the player. In Heal it holds its place,
 * swings its arm and spawns a healEffect whose Note heals the player. Leave follows when lifeTime
 * ends. Update drives the states only while the player's reallyCanControl is set, but the life
 * countdown runs regardless. The ArmMovement coroutine returns Heal to Normal after 1.5 seconds
 * unless the helper is already leaving.
 */
using UnityEngine;
using System.Collections;

public class GuardGuild : Ability {

    //effect
    public GameObject fire;
    public GameObject flare;
    public GameObject arm;

    public float startTime;
    public float lifeTime;
    public float flareDelayTime = 0.4f;
    public float healPoint = 5.0f;
    public float switchTime;
    public float speed;
    public float normalTime;

    public Transform healEffect;

    public AudioClip explode;

    public Vector3 armLocalPosition;
    public Vector3 armEndPosition;

    private enum Status {
        Start,
        Normal,
        Heal,
        Leave
    }

    private Status _status;

    private Transform _myTransform;
    private Transform _playerTransform;
    private Player1 _playerScript;
    private Vector3 _moveOffset = Vector3.zero;
    private Vector3 _tempOffset = Vector3.zero;
    private float _switchTemp;
    private float _lifeTemp;
    private float _normalTemp;
    private float _flareDelayTemp;
    private Transform _healEffect;
    private Note _healNote;

    void Start() {
        _myTransform = transform;
        _playerTransform = GameManager.GetInstance.myPlayerTransform;
        _playerScript = GameManager.GetInstance.myPlayerScript;
        _switchTemp = switchTime;
        _flareDelayTemp = flareDelayTime;
        _lifeTemp = lifeTime;
        _normalTemp = normalTime;
        SwitchTarget();
        _status = Status.Start;
        fire.SetActive(true);
        flare.SetActive(false);
        // SwitchTarget has already set _moveOffset.x, so the helper spawns 12 units above the
        // player, lined up with its first target.
        _myTransform.position = _playerTransform.position + new Vector3(_moveOffset.x, 12f, 0);
    }

    void SwitchTarget() {
        _moveOffset.x = Random.Range(-1f, 1f);
        _moveOffset.y = Random.Range(2.5f, 3.5f);
    }

    void Update() {

        _lifeTemp -= Time.deltaTime;
        if (_lifeTemp <= 0) {
            flare.SetActive(false);
            fire.SetActive(true);
            // Setting the timer to 100 stops this branch from firing again before the Destroy 2
            // seconds later.
            _lifeTemp = 100;
            _status = Status.Leave;
            // In Leave, _moveOffset becomes an absolute world point 20 units above the current
            // position, not an offset from the player. The Leave case lerps straight toward it.
            _moveOffset.Set(_myTransform.position.x, _myTransform.position.y + 20, 0);
            Destroy(gameObject, 2f);
        }

        // While the player cannot control, the helper stays where it is and the per-state timers
        // stop.
        if (_playerScript.reallyCanControl) {

            switch (_status) {

                case Status.Start:

                    _myTransform.position = Vector3.Lerp(_myTransform.position, _playerTransform.position + _moveOffset, speed * Time.deltaTime);

                    // Arrival lasts until 1.2 seconds of lifetime have passed. For example, with
                    // lifeTime 20 the switch happens when _lifeTemp reaches 18.8.
                    if (_lifeTemp <= lifeTime - 1.2f) {
                        _status = Status.Normal;
                        fire.SetActive(false);
                    }

                    break;

                case Status.Normal:

                    _myTransform.position = Vector3.Lerp(_myTransform.position, _playerTransform.position + _moveOffset, speed * Time.deltaTime);

                    _switchTemp -= Time.deltaTime;
                    _normalTemp -= Time.deltaTime;

                    if (_switchTemp <= 0) {
                        _switchTemp = switchTime;
                        SwitchTarget();
                    }

                    if (_normalTemp <= 0) {
                        _normalTemp = normalTime;
                        _status = Status.Heal;
                        StartCoroutine("ArmMovement");
                        _flareDelayTemp = flareDelayTime;
                        // Freezes the current offset from the player so the helper keeps its
                        // relative place during the heal.
                        _tempOffset = _myTransform.position - _playerTransform.position;
                    }

                    break;

                case Status.Heal:

                    _flareDelayTemp -= Time.deltaTime;

                    if (_flareDelayTemp <= 0) {
                        if (GameManager.GetInstance.soundSwitch) {
                            GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
                        }
                        // Setting the delay to 99 stops a second heal within this Heal phase. The
                        // delay is reset to flareDelayTime on the next switch from Normal.
                        _flareDelayTemp = 99;
                        // Spawned at the origin; Note reparents itself to the player in its Start.
                        _healEffect = Instantiate(healEffect, Vector3.zero, Quaternion.identity) as Transform;
                        _healNote = _healEffect.GetComponent<Note>();
                        _healNote.healPoint = healPoint;
                        flare.SetActive(true);
                    }

                    _myTransform.position = Vector3.Lerp(_myTransform.position, _playerTransform.position + _tempOffset, speed * Time.deltaTime);

                    break;

                case Status.Leave:

                    // Moves toward the exit point at half the normal speed.
                    _myTransform.position = Vector3.Lerp(_myTransform.position, _moveOffset, 0.5f * speed * Time.deltaTime);

                    break;

            }
        }
    }

    IEnumerator ArmMovement() {
        iTween.MoveTo(arm, iTween.Hash("position", armEndPosition, "islocal", true, "time", 0.5f));
        // WaitForSeconds uses scaled time and is not gated by reallyCanControl, so the arm
        // retracts after 1.5 seconds even while Update is holding the helper still.
        yield return new WaitForSeconds(1.5f);
        flare.SetActive(false);
        iTween.MoveTo(arm, iTween.Hash("position", armLocalPosition, "islocal", true, "time", 0.5f));
        if(_status != Status.Leave) {
            _status = Status.Normal;
        }
    }
}
