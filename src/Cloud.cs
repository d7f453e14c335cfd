/*
 * Attaches a spinning ring of two clouds to the player and removes any ring already attached.
 * Start eases the clouds out to their local offsets over 3 seconds. Update counts lastTime down
 * and spins body while time remains and the player's life is above zero. Once either runs out,
 * StopEffect pulls the clouds back to the centre and schedules the object's destruction.
 */
using UnityEngine;

public class Cloud : Ability {
    public GameObject cloud1;
    public GameObject cloud2;
    public Transform body;
    Transform _playerTransform;
    Player1 _playerScript;
    Transform _myTransform;
    public float lastTime = 30f;
    public float rSpeed = 100f;
    public Vector3 cloudPosition1 = new Vector3(0, 3, 0);
    public Vector3 cloudPosition2 = new Vector3(0, -3, 0);

    void Start() {
        _myTransform = transform;
        _playerTransform = GameManager.GetInstance.myPlayerTransform;

        // The earlier ring is found by its instantiated child name, so only one ring stays on the
        // player at a time.
        Transform before = _playerTransform.Find("AbilityClouds(Clone)");

        if (before != null) {
            Destroy(before.gameObject);
        }

        _playerScript = GameManager.GetInstance.myPlayerScript;
        _myTransform.position = _playerTransform.position;
        _myTransform.parent = _playerTransform;

        iTween.MoveTo(cloud1, iTween.Hash("position", cloudPosition1, "islocal", true, "time", 3.0f));
        iTween.MoveTo(cloud2, iTween.Hash("position", cloudPosition2, "islocal", true, "time", 3.0f));
    }

    void Update() {
        lastTime -= Time.deltaTime;
        // The ring is parented to the player, so its world rotation is reset every frame to keep
        // it from turning with the player. Only body spins.
        _myTransform.eulerAngles = Vector3.zero;

        if (lastTime > 0 && _playerScript.life > 0) {
            body.Rotate(new Vector3(0, 0, rSpeed * Time.deltaTime));
        } else {
            // This branch runs on every frame after the end condition until the delayed Destroy
            // takes effect, so the pull-back moves are issued again on each of those frames.
            StopEffect();
        }
    }

    void StopEffect() {
        iTween.MoveTo(cloud1, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 2.2f));
        iTween.MoveTo(cloud2, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 2.2f)); ;
        // The destroy comes after 1.8 seconds, which is before the 2.2-second pull-back finishes.
        Destroy(gameObject, 1.8f);
    }
}
