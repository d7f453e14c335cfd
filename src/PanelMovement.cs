using UnityEngine;

public class PanelMovement : MonoBehaviour {
	
	public Vector3 startLocation;
	public Vector3 endLocation;

	public bool isMovingNow;
	
	// Use this for initialization
	void Start () {
		
		if(isMovingNow){
			
			// startLocation is an offset in this object's own space, turned into a world position
			// before the slide; endLocation is read as local because the tween uses islocal.
			transform.position = transform.TransformPoint(startLocation);
			
			iTween.MoveTo(gameObject, iTween.Hash("position", endLocation, "islocal", true, "time", 2f));	
			
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
