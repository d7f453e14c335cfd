/*
 * Throws a flask like the woozy one, but on reaching the player's spawn-time height it spawns
 * boom, hides the body and freezes in place. It also turns the tail into a short, faster, denser
 * burst. Explode attaches a speedStarEffect to every collider tagged target within effectRadius
 * and destroys the flask two seconds later. After the explosion, Update stops the tail once
 * emitTemp has run out.
 */
using UnityEngine;

public class FlaskTangle : MonoBehaviour {
	
	public	Transform		speedStarEffect;
	public	GameObject		boom;
	public	GameObject			body;
	public	GameObject			tail;
	public	float				rSpeed;
	public	float				effectRadius;
	public	string				target;
	public	AudioClip			explode;
	
	private Transform			myTransform;
	private float				minY;
	private	bool				hasExploded;
	private ParticleSystem		tailEmiter;
	/// <summary>
	/// Seconds the burst keeps emitting after the explosion before the tail is stopped.
	/// </summary>
	private float				emitTemp	= 0.5f;
	
	
	void Start () {
		float[]	direction	= {-1f,1f};
		
		rigidbody.AddForce ( new Vector3( direction[Random.Range(0,2)] * 300f, 300f, 0f ) );
		
		myTransform		= transform;
		tailEmiter		= tail.GetComponent<ParticleSystem>();
		minY			= GameManager.GetInstance.myPlayerTransform.position.y;
		rSpeed			= rSpeed * (0.5f+Random.value) * direction[Random.Range(0,2)]; 
	}
	
	void Update(){
		
		
		body.transform.Rotate ( new Vector3( 0, 0, rSpeed * Time.deltaTime ) );	
		
		if( !hasExploded ){
			
			if( myTransform.position.y <= minY ){
				
				Instantiate( boom, myTransform.position, Quaternion.identity );
				
				hasExploded			= true;
				
				body.SetActive	( false );
				
				rigidbody.drag	= 99999f;
				
				// These settings apply only after landing, turning the trailing smoke into a short
				// burst.
				tailEmiter.startSpeed 		= 10;
				tailEmiter.startLifetime 	= 0.75f;
				tailEmiter.emissionRate		= 50;
				
				Explode();
				
			}
			
		}else{
			
			emitTemp -= Time.deltaTime;
			
			if( emitTemp <= 0 ){
				tailEmiter.Stop ();
			}
			
		}
		
	}
	
	void Explode(){
		
		if(GameManager.GetInstance.soundSwitch)
		{
			GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
		}
		
		// Unlike Flask, effectRadius is not squared here; it is used directly as the sphere's
		// radius.
		Collider[]	hits	= Physics.OverlapSphere( myTransform.position, effectRadius );
		
		foreach( Collider hit in hits ){
			
			// Skips null entries.
			if( !hit )	continue;
			
			if( hit.CompareTag ( target ) ){
				
				Transform		speedStar		= Instantiate( speedStarEffect, myTransform.position, Quaternion.identity ) as Transform;
				// Parenting makes the effect follow the hit object as it moves.
				speedStar.parent		= hit.transform;
				
			}
			
			
		}
		
		Destroy( gameObject, 2 );
	}
}
