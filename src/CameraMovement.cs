/*
 * Makes the camera follow the player inside a clamped rectangle and lets it shake. Start works out
 * the horizontal limit from the screen's aspect ratio. LateUpdate eases toward the clamped player
 * position each frame and adds a random offset while the shake timer runs. CameraShake starts that
 * timer, and CameraMoveTo tweens the camera to a point.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
	public float cameraSpeed;
	public Vector2 cameraLimit;
	public float maxXforGame = 45.0f;
	public float maxYforGame = 30.0f;
	
	private Vector3 _targetForUpdate = new Vector3(0.0f,0.0f,0.0f);
	private Vector3 _shakeVector = Vector3.zero;
	private Transform _myTransform;
	private Transform _playerTransform;
	private float _shakeTemp;
	private float _shakeIndex;

	void Start()
	{
		_myTransform = transform;
		_playerTransform = GameManager.GetInstance.myPlayerTransform;
		
		// Example: with maxYforGame 30 and cameraLimit.y 20, k is 10. On a 1920x1080 screen, k*w/h
		// is about 17.78, so cameraLimit.x becomes about 27.22.
		float k = maxYforGame-cameraLimit.y;
		cameraLimit.x = maxXforGame - k*Screen.width/Screen.height;
	}
	
	void LateUpdate()
	{
		_shakeTemp -= Time.deltaTime;
		_shakeTemp = Mathf.Max(_shakeTemp,0.0f);
		
		_targetForUpdate = _playerTransform.position;
		_targetForUpdate.z = _myTransform.position.z;
		
		_targetForUpdate.x = Mathf.Clamp(_targetForUpdate.x,-cameraLimit.x,cameraLimit.x);
		_targetForUpdate.y = Mathf.Clamp(_targetForUpdate.y,-cameraLimit.y,cameraLimit.y);
		
		if(_shakeTemp <= 0.0f)
		{
			// The lerp factor cameraSpeed*deltaTime closes that fraction of the remaining gap each
			// frame.
			_myTransform.position = Vector3.Lerp(_myTransform.position,_targetForUpdate,cameraSpeed*Time.deltaTime);
			
			_shakeIndex = 0.0f;
		}
		else
		{
			// Each axis is offset by power times a random value in ±remaining time, so the shake
			// fades as _shakeTemp counts down to 0.
			_shakeVector.Set(_shakeIndex*Random.Range(-_shakeTemp,_shakeTemp),_shakeIndex*Random.Range(-_shakeTemp,_shakeTemp),0.0f);
			_myTransform.position = Vector3.Lerp(_myTransform.position,_targetForUpdate,cameraSpeed*Time.deltaTime) + _shakeVector;
		}
	}
	
	public void CameraShake(float time,float power)
	{
		_shakeTemp = time;
		_shakeIndex = power;
	}
	
	public void CameraMoveTo(Vector3 target)
	{
		target.z = _myTransform.position.z;
		iTween.MoveTo(gameObject,target,2.0f);
	}
}
