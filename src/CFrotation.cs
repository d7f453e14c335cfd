/*
 * Flips its transform by 180 degrees around z every rotationTime seconds, turning at rSpeed
 * degrees per second, and plays a spark clip on two animators ahead of each flip. Once the parent
 * CubeFactory reports death, turning stops and the sparks are stopped every frame.
 */
using UnityEngine;

public class CFrotation : MonoBehaviour {
	public float rotationTime;
	public float rSpeed;
	public GameObject CFspark1;
	public GameObject CFspark2;
	private float tempRTime;
	private float tempSTime;
	private Transform myTransform;
	private float targetAngle;
	private float targetAngle2;
	private tk2dSpriteAnimator spark1;
	private tk2dSpriteAnimator spark2;
	private CubeFactory CFscript;
	// Use this for initialization
	void Start () {
		myTransform = transform;
		spark1 = CFspark1.GetComponent<tk2dSpriteAnimator>();
		spark2 = CFspark2.GetComponent<tk2dSpriteAnimator>();
		CFscript = myTransform.parent.GetComponent<CubeFactory>();
		tempRTime = rotationTime;
		// Starting the spark timer 3.2 s lower makes sparks lead each flip by 3.2 s: with
		// rotationTime 5, sparks play at 1.8 s and 6.8 s, and flips start at 5 s and 10 s.
		tempSTime = rotationTime-3.2f;
		targetAngle = myTransform.eulerAngles.z;
	}
	
	// Update is called once per frame
	void Update () {
		if(!CFscript.death){
			if(tempRTime <= 0 ){
				targetAngle = myTransform.eulerAngles.z + 180;
				tempRTime = rotationTime;
			}
			float lastAngle = myTransform.eulerAngles.z;	
			targetAngle2 = Mathf.MoveTowardsAngle(lastAngle,targetAngle,rSpeed * Time.deltaTime);
			myTransform.eulerAngles = new Vector3(0,0,targetAngle2);
			tempRTime -= Time.deltaTime;
			if(tempSTime <= 0){
				spark1.Play("CFsparks");
				spark2.Play("CFsparks");
				tempSTime = rotationTime;
			}
			tempSTime -= Time.deltaTime;
		}else{
			spark1.Stop();
			spark2.Stop();
		}
		
		
	
	}
}
