using UnityEngine;

/// <summary>
/// Takes control away from the player and swaps the tank sprites for lifeTime, restoring both when
/// removed.
/// </summary>
public class Novel : Ability {

    public float lifeTime;

    Player1 _playerScript;
    Transform _player;
    Transform _playerBody;
    Transform _playerTower;
    Transform _myTransform;

    tk2dSprite _bodySprite;
    tk2dSprite _towerSprite;

    void Start() {
        _playerScript = GameManager.GetInstance.myPlayerScript;
        _player = GameManager.GetInstance.myPlayerTransform;
        _myTransform = transform;

        // Assumes the tower and body children exist under these clone names.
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

        Destroy(gameObject, lifeTime);
    }

    void Update() {
        lifeTime -= Time.deltaTime;
    }

    /// <summary>
    /// A replaced instance also restores control and sprites, undoing the new instance's sprite
    /// swap.
    /// </summary>
    void OnDisable() {
        _playerScript.canControl = true;
        _bodySprite.SetSprite("tankbody2");
        _towerSprite.SetSprite("tower2");
    }
}
