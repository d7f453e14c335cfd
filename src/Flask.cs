/*
 * Launches a flask left or right at random with an upward force and spins its body as it flies.
 * When it falls to the player's height recorded at Start, it spawns boom2, and also a woozy effect
 * if the player is within effectRadius in the x-y plane. Explode then plays a sound, stops the
 * tail, hides the body, freezes the flask and destroys it after two seconds. _hasExploded stops
 * the landing check from firing again during that delay.
 */
using UnityEngine;

public class Flask : MonoBehaviour {
	
	public	GameObject			woozyEffect;
	public	GameObject			boom2;
	public	GameObject			body;
	public	GameObject			tail;
	public	float				rSpeed;
	public	float				effectRadius;
	public	AudioClip			explode;
	
	private Transform			_myTransform;
	private	Transform			_playerTransform;
	private float				_minY;
	private	bool				_hasExploded;
	private ParticleSystem		_tailEmiter;
	
	
	void Start () {
		float[]	direction	= {-1f,1f};
		
		// Random.Range(0,2) returns 0 or 1, so the launch is -1 or 1 times 300 sideways.
		rigidbody.AddForce ( new Vector3( direction[Random.Range(0,2)] * 300f, 300f, 0f ) );

		_myTransform		= transform;
		_playerTransform	= GameManager.GetInstance.myPlayerTransform;
		_tailEmiter			= tail.GetComponent<ParticleSystem>();
		// Squared to match the squared distance in Update.
		effectRadius		= Mathf.Pow( effectRadius, 2 );
		// The landing height is fixed at spawn and does not follow the player afterwards.
		_minY				= GameManager.GetInstance.myPlayerTransform.position.y;
		// Spin speed becomes 0.5 to 1.5 times its set value, with a random sign independent of the
		// launch side.
		rSpeed				= rSpeed * (0.5f+Random.value) * direction[Random.Range(0,2)]; 
	}
	
	void Update(){
		
		
		body.transform.Rotate ( new Vector3( 0, 0, rSpeed * Time.deltaTime ) );	
		
		
		if( _myTransform.position.y <= _minY && !_hasExploded ){
			
			Instantiate( boom2, _myTransform.position, Quaternion.identity );
			float	sqrDisctance	= Mathf.Pow( _myTransform.position.x - _playerTransform.position.x, 2 ) + Mathf.Pow( _myTransform.position.y - _playerTransform.position.y, 2 );
			if( sqrDisctance <= effectRadius ){
				Instantiate ( woozyEffect, _myTransform.position, Quaternion.identity );
			}
			
			Explode();
			
		}
		
	}
	
	void Explode(){
		
		if(GameManager.GetInstance.soundSwitch)
		{
			GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
		}
		
		_hasExploded		= true;
		
		_tailEmiter.Stop();
		
		body.SetActive( false );
		
		// The huge drag holds the flask in place while the remaining tail particles fade before it
		// is destroyed.
		rigidbody.drag		= 99999f;
		
		Destroy( gameObject, 2 );
	}
}
