using UnityEngine;

public class testLoader : MonoBehaviour {
	
	public string levelToLoad;
	private float loadDelay = 5f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Counts down by frame time, so the delay is five real seconds.
		loadDelay-=Time.deltaTime;
		// Uses <= because the countdown rarely lands exactly on zero.
		if(loadDelay<=0f)
		{
			Application.LoadLevel(levelToLoad);
		}
	}

}
