/*
 * Fires rocketNum rockets from the player, one every launchDuration seconds, alternating sides.
 * Each rocket comes with a short BoomSimple flash, and the launcher destroys itself when the
 * rockets are used up. It sits at the player's local origin with identity rotation, so launch
 * points follow the player's turning.
 */
using UnityEngine;

public class Rocketlauncher : Ability {

    public Transform rocket;
    public Transform boomRound;
    public int rocketNum;
    public float launchDuration;

    private Transform _myTransform;
    private Transform _playerTransform;
    private Transform _myBoom;
    private BoomSimple _boomScript;

    private float _launchTemp;

    private Vector3 _offset1 = new Vector3(0.5f, 0, 0);
    private Vector3 _offset2 = new Vector3(0, 1, 0);

    void Start() {

        _myTransform = transform;

        _playerTransform = GameManager.GetInstance.myPlayerTransform;

        _myTransform.parent = _playerTransform;
        // Starting at zero makes the first rocket launch on the first Update.
        _launchTemp = 0;
        _myTransform.localPosition = Vector3.zero;
        _myTransform.localRotation = Quaternion.identity;
    }

    void Update() {
        _launchTemp -= Time.deltaTime;
        // The object is destroyed on the Update after the last rocket is fired.
        if (rocketNum <= 0) {
            Destroy(gameObject);
        } else {
            if (_launchTemp <= 0) {
                _launchTemp = launchDuration;
                rocketNum--;
                // The launch point is 0.5 to one side and 1 forward in the launcher's local space.
                // Rockets spawn with no rotation.
                Instantiate(rocket, _myTransform.TransformPoint(_offset1 + _offset2), Quaternion.identity);
                _myBoom = Instantiate(boomRound, _myTransform.TransformPoint(_offset1 + _offset2), Quaternion.identity) as Transform;
                _boomScript = _myBoom.GetComponent<BoomSimple>();
                // Gives each flash a fixed 0.6-second life and 0.6 scale factor, overriding the
                // prefab's values.
                _boomScript.lifeTime = 0.6f;
                _boomScript.scaleFactor = 0.6f;
                // Flipping the sign alternates launch sides: +0.5, -0.5, +0.5 and so on.
                _offset1 = -_offset1;
            }
        }
    }
}
