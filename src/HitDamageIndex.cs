using UnityEngine;

/// <summary>
/// Damage number over an enemy: ShowDamage shows the damage rounded up on this object's text for
/// showTime seconds, then hides it.
/// </summary>
public class HitDamageIndex : MonoBehaviour {
	
	private tk2dTextMesh _text;
	private float _showTemp;
	
	void Awake () {
		_text = GetComponent<tk2dTextMesh>();
	}
	
	void Update () {
		if(_showTemp > 0){
			_showTemp -= Time.deltaTime;
			if(_showTemp <= 0){
				_text.text = string.Empty;
				_text.Commit();
			}
		}
	}
	
	public void ShowDamage(float showTime, float damage){
		_showTemp = showTime;
		_text.text = Mathf.Ceil(damage).ToString();
		_text.Commit();
	}
}
