using UnityEngine;

/// <summary>
/// Placeholder with no behaviour; attaching it changes nothing at runtime.
/// </summary>
public class testReceiver : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
