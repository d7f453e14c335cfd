/*
 * Drives a child of a CubeFactory in a cycle: hidden at its start position while tempTime is at or
 * above zero, then shown and moved up local y for moveTime seconds, then hidden again for
 * dispareTime seconds, until the parent's death flag is set.
 */
using UnityEngine;

public class CFpower : MonoBehaviour {
	public float speed;
	public float moveTime;
	public float startTime;
	public float dispareTime;
	private Transform myTransform;
	private float tempTime;
	private Vector3 startPosition;
	private CubeFactory CFscript;
	// Use this for initialization
	void Start () {
		tempTime = startTime;
		myTransform = transform;
		CFscript = myTransform.parent.GetComponent<CubeFactory>();
		startPosition = myTransform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if(!CFscript.death){
			if(tempTime< 0){
				renderer.enabled = true;
				 myTransform.Translate(new Vector3(0,speed * Time.deltaTime,0));
				 if(tempTime<-moveTime){
					tempTime = dispareTime;
				}
			}else{
				renderer.enabled = false;
				myTransform.position = startPosition;
			}
			
			tempTime -= Time.deltaTime;
		}
	
	}
}
