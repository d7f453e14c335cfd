using UnityEngine;

public class test : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Needs a parent transform; on a root object this throws before the null check.
		Enemy e=transform.parent.GetComponent<Enemy>();
		if(e!=null)
		{
			Debug.Log("1");
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
