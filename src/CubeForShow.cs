/*
 * Moves a cube steadily along its local up axis, shifts its depth slightly at spawn and destroys
 * it after lifeTime seconds. OnTouched gives it a short speed boost, limited by a cooldown.
 */
using UnityEngine;

public class CubeForShow : MonoBehaviour {

	public float speed;
	
	public float lifeTime;
	
	private CubeForShow	 	_cubeScript;
	private	Transform 			_myTransform;
	
	private Vector3 			_moveDirection; 
	
    private readonly Vector3    _forwardDirection 			= new Vector3(0f, 1f, 0f);
	
	private float				_touchTemp;
	
	public	float				touchDuration				= 1f;
	
	private float				_speedIndex					= 1f;

	// Use this for initialization
	void Start () {
		
		_myTransform = transform;
		
		_touchTemp = touchDuration;
		
		_myTransform.position = _myTransform.position + new Vector3(0f,0f, Random.Range(-0.2f, 0.2f));
		
		Destroy(gameObject, lifeTime);
	}
	
	// Update is called once per frame
	void Update () {
		
		// The boost multiplier falls by 2 per second and never drops below 1, so the boost of 3
		// set by OnTouched fades out in one second.
		_speedIndex -= 2f * Time.deltaTime;
		
		_speedIndex = Mathf.Max(1f, _speedIndex);
		
		_moveDirection = _forwardDirection * speed * _speedIndex * Time.deltaTime;
		
		_myTransform.Translate(_moveDirection);
		
		_touchTemp -= Time.deltaTime;
	
	}
	
	public void OnTouched(){
		
		// _touchTemp counts down in Update. A touch only boosts the cube once touchDuration
		// seconds have passed since Start or since the last boost.
		if(_touchTemp <= 0f){
			
			_speedIndex = 3f;
			_touchTemp = touchDuration;
		}
	}
}
