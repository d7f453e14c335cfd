/*
 * Moves a projectile along its local x axis at hogSpeed and destroys it after lifeTime seconds or
 * on its first trigger or collision. Start flips the body vertically when the z angle is between
 * 90 and 270, so a leftward-facing sprite stays upright. On hitting a rigidbody tagged target, it
 * sends OnDamage up the hierarchy, pushes the target along the projectile's heading and plays a
 * sound. Every collision spawns a Boom with the configured life time and scale.
 */
using UnityEngine;

public class Hogs : MonoBehaviour {
	
	public Transform					hogBody;
	public Transform					boom;
	public float						hogDamage;
	public float						hogPower;
	public float						hogSpeed;
	public AudioClip					explode;
	public float						boomLifeTime;
	public float						boomScale;
	
	
	private Transform					_myTransform;
	
	public	float						lifeTime	= 5.0f;
	public	string						target		= "Player";
	
	void Start () {
		_myTransform			= transform;
		if ( _myTransform.eulerAngles.z >= 90f && _myTransform.eulerAngles.z <= 270f){
			hogBody.localScale	= new Vector3( hogBody.localScale.x, - hogBody.localScale.y, 1);
		}
		Destroy	( gameObject, lifeTime );
	}
	
	void	Update(){
		
		_myTransform.Translate ( new Vector3 ( hogSpeed * Time.deltaTime, 0, 0 ) ); 
		
	}
	
	void OnTriggerEnter ( Collider other ){
		
		// Any trigger contact removes the projectile without spawning a Boom.
		Destroy ( gameObject );
		
	}
	
	void OnCollisionEnter ( Collision col ){
		
		if( col.rigidbody && col.transform.CompareTag( target ) ){
			
			//Hit
			Vector3	force			= _myTransform.TransformDirection ( new Vector3( 1, 0, 0 ) );
			// With DontRequireReceiver, nothing is raised if no receiver has OnDamage.
			col.rigidbody.SendMessageUpwards( "OnDamage", hogDamage, SendMessageOptions.DontRequireReceiver );
			col.rigidbody.AddForceAtPosition ( hogPower * force, col.transform.position );
			
			//Sound
			if(GameManager.GetInstance.soundSwitch){
				GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
			}
			
		}
		
		// Spawned on every collision, tagged target or not.
		Transform		myBoom			= Instantiate( boom, _myTransform.position, _myTransform.rotation ) as Transform;
		
		Boom			myBoomScript	= myBoom.GetComponent<Boom>();
		myBoomScript.lifeTime 			= boomLifeTime;
		myBoomScript.scaleFactor		= boomScale;
		
		Destroy ( gameObject );
		
	}
}
