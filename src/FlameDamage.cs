using UnityEngine;

/// <summary>
/// The flame a lamp leaves: a target that stays in its trigger takes dps damage per second; gone
/// after lifeTime.
/// </summary>
public class FlameDamage : MonoBehaviour {
	
	public float dps;
	public float lifeTime;
	public string target = "Player";
	
	void Start () {
		Destroy(gameObject, lifeTime);
	}
	
	void OnTriggerStay(Collider other) {
		if(other.CompareTag(target)){
			// Scaled by frame time, as AbilityClouds does.
			other.transform.SendMessageUpwards("OnDamage", dps*Time.deltaTime, SendMessageOptions.DontRequireReceiver);
		}
	}
}
