/*
 * Damages anything that stays inside its trigger, playing the electric effect's animation on each
 * contact and keeping the cloud's world rotation at zero.
 */
using UnityEngine;

public class AbilityClouds : MonoBehaviour {
	public float dps;
	public GameObject electEffect;

	private tk2dSpriteAnimator _effectAni;
	private Transform _myTransform;

	void Start () {
		_myTransform = this.transform;
		_effectAni = electEffect.GetComponent<tk2dSpriteAnimator>();
	}

	void Update () {
		_myTransform.eulerAngles = Vector3.zero;
	}

	void OnTriggerStay(Collider other) {
		_effectAni.Play();
		// Multiplying by deltaTime makes dps a per-second rate; receivers without OnDamage are
		// ignored.
		other.transform.SendMessageUpwards("OnDamage", dps*Time.deltaTime, SendMessageOptions.DontRequireReceiver);
	}
}
