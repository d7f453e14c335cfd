using UnityEngine;

/// <summary>
/// An enemy's life bar: knows the Enemy up its parent chain and that enemy's starting life.
/// SetLife scales the bar's x to life / starting life, never below 0; Disable hides the bar.
/// </summary>
public class LifeBarEnemy : MonoBehaviour {
	
	private Enemy _enemy;
	private float _maxLife;
	private Transform _myTransform;
	
	void Awake () {
		_myTransform = transform;
		for(Transform t = _myTransform; t != null && _enemy == null; t = t.parent){
			_enemy = t.GetComponent<Enemy>();
		}
		_maxLife = _enemy.life;
	}
	
	public void SetLife(){
		Vector3 scale = _myTransform.localScale;
		scale.x = Mathf.Max(0, _enemy.life / _maxLife);
		_myTransform.localScale = scale;
	}
	
	public void Disable(){
		gameObject.SetActive(false);
	}
}
