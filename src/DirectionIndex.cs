/*
 * Places an arrow near the lower left of the screen and turns it about z each frame to point along
 * the joystick's position vector. When the joystick is at zero, the arrow keeps its last heading.
 */
using UnityEngine;

public class DirectionIndex : MonoBehaviour
{
	private Transform myTransform;
	private JoyStick myJS;
	
    private float targetAngle1 = 0.0F;
    
    private Vector3 upDirection = new Vector3(0,0,1);
    private Vector3 forwardDirection = new Vector3(0,1,0);
    
    private Vector3 dir1 = new Vector3(0,0,0);
    
	void Start()
	{
		myTransform = transform;
		Vector3 helpVector = myTransform.localPosition;
		// Turns a pixel offset from the screen centre into local units with 20/Screen.height. On a
		// 1920x1080 screen, x is -(960-331.2)*20/1080, which is about -11.64.
		helpVector.x = -(Screen.width*0.5f - (0.16f*Screen.width - 40.0f + 64.0f))*20.0f/Screen.height;
		helpVector.y = -(Screen.height*0.5f - (0.22f*Screen.height - 40.0f + 64.0f))*20.0f/Screen.height;
		myTransform.localPosition = helpVector;
		GameObject temp = GameObject.FindGameObjectWithTag("JoyStick");
		myJS = temp.GetComponent<JoyStick>();
	}
	
    void Update()
    {		
		if(myJS.position.x != 0 || myJS.position.y != 0)
		{
	 	    dir1 = new Vector3(myJS.position.x,myJS.position.y,0);
		    MyLookTo2(dir1);     
		}
    }
    
     void MyLookTo2 (Vector3 direction1)
    {
    	// Turns by the whole signed angle in one step, so the arrow's local y axis lines up with
    	// the joystick direction each frame.
    	targetAngle1 = calculateAngle(myTransform.TransformDirection(forwardDirection),direction1);   	
		myTransform.Rotate (upDirection, targetAngle1);
    }
	
	float calculateAngle(Vector3 from, Vector3 to)
	{
		// The sign of the cross product's z component makes counterclockwise angles about z
		// positive.
		if(Vector3.Cross(from,to).z >= 0)
		{
			return Vector3.Angle(from, to);
		}
		else
		{
			return -Vector3.Angle(from, to);
		}
	}
}
