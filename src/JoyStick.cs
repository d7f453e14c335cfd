using UnityEngine;

/// <summary>
/// Virtual stick: a finger that goes down on the left half of the screen drives it. position is
/// that finger's offset from where it went down, divided by radius (pixels) and clamped to length
/// 1; it is zero again once the finger lifts or is cancelled.
/// </summary>
public class JoyStick : MonoBehaviour {
	
	public float radius = 80f;
	public Vector2 position = new Vector2(0, 0);
	
	private int _fingerId = -1;
	private Vector2 _origin;
	
	void Update () {
		
		bool held = false;
		
		for(int i = 0; i < Input.touchCount; i++){
			
			Touch touch = Input.GetTouch(i);
			
			if(_fingerId == -1 && touch.phase == TouchPhase.Began && touch.position.x < Screen.width * 0.5f){
				_fingerId = touch.fingerId;
				_origin = touch.position;
			}
			
			if(touch.fingerId != _fingerId || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				continue;
			
			held = true;
			Vector3 offset = new Vector3(touch.position.x - _origin.x, touch.position.y - _origin.y, 0) * (1f / radius);
			if(offset.sqrMagnitude > 1f)
				offset.Normalize();
			position = new Vector2(offset.x, offset.y);
		}
		
		if(!held){
			_fingerId = -1;
			position = new Vector2(0, 0);
		}
	}
}
