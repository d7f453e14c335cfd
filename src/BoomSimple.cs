using UnityEngine;

/// <summary>
/// A blast that only shows, scaled by scaleFactor, and is gone after lifeTime.
/// </summary>
public class BoomSimple : MonoBehaviour {
	
	public float lifeTime = 0.5f;
	public float scaleFactor = 1f;
	
	void Start () {
		transform.localScale = Vector3.one * scaleFactor;
		Destroy(gameObject, lifeTime);
	}
}
