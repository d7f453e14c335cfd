using UnityEngine;

public class MAGpower : MonoBehaviour 
{
	public float speed;
	public float minTime = 0.1f;
	public float maxTime = 0.2f;
	
	private Transform myTransform;
	private float randTime;
	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
		// Lifetime drawn uniformly between minTime and maxTime; with the defaults, 0.1 to 0.2
		// seconds.
		randTime = minTime + (maxTime - minTime) * Random.value;
		Destroy(gameObject, randTime);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Moves along its own up axis, so the random spawn rotation from MAG sets the direction.
		myTransform.Translate(new Vector3(0, speed * Time.deltaTime, 0));
	}
}
