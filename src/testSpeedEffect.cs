using UnityEngine;

public class testSpeedEffect : MonoBehaviour {

	
	public Transform speedEffect;
	public Transform boom;
	// Use this for initialization
	void Start () {
		// Both effects spawn once, at this object's position with no rotation.
		Transform s=Instantiate(speedEffect,this.transform.position,Quaternion.identity)as Transform;
		Transform b=Instantiate(boom,this.transform.position,Quaternion.identity)as Transform;
		// Logs only whether each clone came back as a Transform.
		if(s!=null)
		{
			Debug.Log("1");
		}
		if(b!=null)
		{
			Debug.Log("2");
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
