using UnityEngine;

/// <summary>
/// Explosion: shows scaled by scaleFactor and is gone after lifeTime. With expRadius above 0, every
/// collider tagged target within expRadius takes expDamage and, when it has a rigidbody, a push of
/// expPower away from the blast; expRadius 0 means no splash.
/// </summary>
public class Boom : MonoBehaviour {
	
	public float lifeTime = 0.45f;
	public float scaleFactor = 1f;
	public float expDamage;
	public float expPower;
	public float expRadius;
	public string target = "Enemy";
	
	// Start runs on the frame after Instantiate, so the values set by the spawner are in place.
	void Start () {
		
		transform.localScale = Vector3.one * scaleFactor;
		Destroy(gameObject, lifeTime);
		
		if(expRadius <= 0)
			return;
		
		foreach(Collider hit in Physics.OverlapSphere(transform.position, expRadius)){
			
			if(!hit || !hit.CompareTag(target)) continue;
			
			hit.transform.SendMessageUpwards("OnDamage", expDamage, SendMessageOptions.DontRequireReceiver);
			
			if(hit.rigidbody){
				Vector3 push = hit.transform.position - transform.position;
				push.Normalize();
				hit.rigidbody.AddForce(push * expPower);
			}
		}
	}
}
