/*
 * Drops a bomb that starts 15 units above the player, offset sideways by up to 3 either way, and
 * moves it down at speed every frame. When it reaches the player's height recorded at spawn,
 * Explode damages nearby enemies, shakes the camera, spawns the cover and blast effects, plays the
 * sound if sound is on, and destroys the bomb.
 */
using UnityEngine;

public class Atomic : Ability {
	public float damage;
	public float speed;
	public float range;
	public GameObject nukeCover;
	public GameObject nukeBoom;
	public AudioClip explode;

	public float shakeTime = 0.7f;
	public float shakeIndex = 1.0f;

	private CameraMovement _cameraScript;
	private Transform _myTransform;
	private Transform _playerTransform;
	private float _positionYsave;

	void Start () {

		_myTransform = this.transform;
		_playerTransform = GameManager.GetInstance.myPlayerTransform;

		_myTransform.position = _playerTransform.position + new Vector3(Random.Range(-3.0f, 3.0f), 15.0f, 0);
		// The target height is stored once, so player movement after spawn does not change where
		// the bomb detonates.
		_positionYsave = _playerTransform.position.y;
		
		_cameraScript = GameManager.GetInstance.theCameraScript;
	}

	void Update () {

		_myTransform.Translate(new Vector3(0, -speed*Time.deltaTime, 0));

		if (_myTransform.position.y <= _positionYsave) {
			Explode();
		}

	}

	void Explode () {

		Collider[] damageArea;
		damageArea = Physics.OverlapSphere(_myTransform.position, range);

		foreach (Collider ec in damageArea){

			if (ec == null) {
				continue;
			}

			// Only colliders tagged Enemy that have a rigidbody take damage.
			if (ec.rigidbody && ec.CompareTag("Enemy")) { 
				Vector3 bodyCenter = ec.rigidbody.ClosestPointOnBounds(_myTransform.position); 
				float distance = Vector3.Distance(bodyCenter, _myTransform.position); 
				
				// Falloff is linear from the nearest point on the enemy's bounds: with range 10
				// and distance 4, hurt is 0.6 of damage, and beyond range it is 0. The amount is
				// then varied by up to 10% either way.
				float hurt = 1.0f - Mathf.Clamp01(distance / range); 
				hurt *= damage;

				ec.transform.SendMessageUpwards("OnDamage", hurt*Random.Range(0.9f, 1.1f), SendMessageOptions.DontRequireReceiver);				
			}

		}

		_cameraScript.CameraShake(shakeTime, shakeIndex);
		Instantiate(nukeCover);
		Instantiate(nukeBoom, _myTransform.position, Quaternion.identity);

		if(GameManager.GetInstance.soundSwitch) {
			GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
		}
					
		Destroy(this.gameObject);

	}
}
