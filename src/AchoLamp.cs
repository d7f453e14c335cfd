/*
 * Throws the lamp sideways and upward with a random left or right push, spins its body at a
 * randomized rate, and explodes once it falls to the height the player had at start. The explosion
 * spawns boom and flame objects and nudges the player. It plays a sound if sound is on, hides the
 * body and stops the tail, then destroys the object after two seconds.
 */
using UnityEngine;

public class AchoLamp : MonoBehaviour
{
	public GameObject flame;
	public GameObject boom;
	public GameObject body;
	public GameObject tail;
	public float rSpeed;
	public AudioClip explode;
	
	private Transform myTransform;
	private float minY;
	private FlameDamage flameDamage;
	private bool hasExploded = false;
	private ParticleSystem tailEmiter;

	void Start()
	{
		float[] dir = { -1f, 1f };
            // Random.Range with ints excludes the upper bound, so the index is 0 or 1, and the
            // force is (±300, 300, 0).
            rigidbody.AddForce(new Vector3(dir[Random.Range(0, 2)] * 300, 300, 0));
            myTransform = transform;
            tailEmiter = tail.GetComponent<ParticleSystem>();
            // The player's height is read once here, so later player movement does not move the
            // explosion line.
            minY = GameManager.GetInstance.myPlayerTransform.position.y;
            // Scales by a factor between 0.5 and 1.5 with a random sign; for example, 100 becomes
            // 50 to 150 degrees per second in either direction.
            rSpeed = rSpeed * (0.5f + Random.value) * dir[Random.Range(0, 2)];
	}
	
	void Update()
	{
            body.transform.Rotate(new Vector3(0, 0, rSpeed * Time.deltaTime));
            // The hasExploded check stops the spawns and the nudge from repeating each frame while
            // the lamp stays below minY.
            if (myTransform.position.y <= minY && !hasExploded)
			{
                Instantiate(boom, myTransform.position, Quaternion.identity);
                Instantiate(flame, myTransform.position, Quaternion.identity);
				GameManager.GetInstance.myPlayerTransform.Translate(new Vector3(0.01f, 0, 0));
                Explode();
			}  
	}
	
	void Explode()
	{
        if (GameManager.GetInstance.soundSwitch)
        {
            GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
        }
		hasExploded = true;
		tailEmiter.Stop();
		body.SetActive(false);
		// Very high drag brings the remaining object almost to rest for its final two seconds.
		rigidbody.drag = 99999f;
		Destroy(gameObject, 2f);
	}
}
