using UnityEngine;

public class test : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// On a root object there is no parent, so no Enemy either.
		Enemy e=transform.parent!=null?transform.parent.GetComponent<Enemy>():null;
		if(e!=null)
		{
			Debug.Log("1");
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
