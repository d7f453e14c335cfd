/*
 * Shrinks this transform's x scale in proportion to the player's life, taking the life at Start as
 * full and easing toward the current value.
 */
using UnityEngine;

public class LifeBar : MonoBehaviour {

	public float moveSpeed;

	private Transform _mytransform;
	private float _standarWidth;
	private Player1 _myPlayer;
	
	private float _totalLife;
	private float _currentLife;


	// Use this for initialization
	void Start () {
		_mytransform = transform;
		_myPlayer = GameManager.GetInstance.myPlayerScript;
		_totalLife = _myPlayer.life;
		_currentLife = _totalLife;
	}
	
	// Update is called once per frame
	void Update () {
		// Each frame closes a fixed fraction of the gap, so the easing speed depends on frame
		// rate. With 0.1, a tenth of the difference is covered per frame.
		_currentLife = Mathf.Lerp(_currentLife, _myPlayer.life, moveSpeed);
		_currentLife = Mathf.Max(_currentLife, 0);
		_mytransform.localScale = new Vector3(_currentLife/_totalLife, 1, 1);
	}
}
