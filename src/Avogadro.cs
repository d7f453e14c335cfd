/*
 * Appears at the player, turned to face the same way as the player's tower, shakes the camera,
 * plays its sound once if sound is on, and destroys itself after lifeTime. Each frame the root
 * stays on the player while effectBody slides along its local forward axis.
 */
using UnityEngine;

public class Avogadro : Ability {
	public float lifeTime;
	public Transform effectBody;
	public float moveSpeed;
	public AudioClip explode;

	public float shakeTime = 0.7f;
	public float shakeIndex = 1.0f;

	private Transform _myTransform;
	private Vector3 _moveVector = new Vector3(0, 0, 1);
	private Transform _playerTransform;
	private Transform _tower;
	private CameraMovement _cameraScript;

	void Start () {
		_myTransform = this.transform;
		_playerTransform = GameManager.GetInstance.myPlayerTransform;
		_myTransform.position = _playerTransform.position;

		_tower = _playerTransform.Find("Tower2(Clone)");
		_myTransform.eulerAngles = _tower.eulerAngles;
		// Scaling the unit forward vector once turns it into a per-second velocity for Update.
		_moveVector *= moveSpeed;

		_cameraScript = GameManager.GetInstance.theCameraScript;
		_cameraScript.CameraShake(shakeTime, shakeIndex);
		Destroy(this.gameObject, lifeTime);

		if(GameManager.GetInstance.soundSwitch) {
			GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
		}
	}

	void Update () {
		_myTransform.position = _playerTransform.position;
		effectBody.Translate(_moveVector*Time.deltaTime);
	}
}
