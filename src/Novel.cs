/*
 * Swaps the player's body and tower sprites to "tankbody0" and "tower0" and turns off canControl
 * for lifeTime seconds, removing an earlier instance if one is attached. When the object is
 * destroyed, OnDisable restores "tankbody2", "tower2" and control, but only for the latest
 * instance.
 */
using UnityEngine;

public class Novel : Ability {

    public float lifeTime;

    Player1 _playerScript;
    Transform _player;
    Transform _playerBody;
    Transform _playerTower;
    Transform _myTransform;
    static Novel _current;

    tk2dSprite _bodySprite;
    tk2dSprite _towerSprite;

    void Start() {
        _playerScript = GameManager.GetInstance.myPlayerScript;
        _player = GameManager.GetInstance.myPlayerTransform;
        _myTransform = transform;

        // Both parts are found by their instantiated child names and must carry a tk2dSprite.
        _playerTower = _player.Find("Tower2(Clone)");
        _playerBody = _player.Find("TankBody2(Clone)");
        _bodySprite = _playerBody.GetComponent<tk2dSprite>();
        _towerSprite = _playerTower.GetComponent<tk2dSprite>();

        Transform before = _player.Find("Novel(Clone)");

        if (before != null) {
            Destroy(before.gameObject);
        }

        _myTransform.parent = _player;

        _bodySprite.SetSprite("tankbody0");
        _towerSprite.SetSprite("tower0");

        _playerScript.canControl = false;
        _current = this;

        Destroy(gameObject, lifeTime);
    }

    void Update() {
        lifeTime -= Time.deltaTime;
    }

    /// <summary>
    /// A replaced instance is disabled after the new one's Start, so only the latest restores
    /// control and sprites.
    /// </summary>
    void OnDisable() {
        if (_current != this) {
            return;
        }
        _playerScript.canControl = true;
        _bodySprite.SetSprite("tankbody2");
        _towerSprite.SetSprite("tower2");
    }
}
