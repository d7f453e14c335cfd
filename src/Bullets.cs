/*
 * Flies a bullet along its local up axis and removes it when lifeTime runs out or on any collision
 * or trigger contact. A hit on a rigidbody with no explosion radius damages and pushes that body
 * directly and spawns a Boom only for visuals. Every other hit hands damage, power, radius and
 * target to the spawned Boom. Spawners such as Towers set the fields after Instantiate.
 */
using UnityEngine;

public class Bullets : MonoBehaviour
{

    /// <summary>
    /// lifeTime is counted down in seconds per instance, so a bullet with the default lasts five
    /// seconds.
    /// </summary>
    public float lifeTime = 5, bulletDamage, bulletPower;
    public float bulletSpeed;

    public float boomScale = 1;
    public float bulletExpRadius;
    public float boomLifeTime = 0.45f;
    public Transform myBoom;
    /// <summary>
    /// The explosion spawn point in the bullet's local space; the default sits one unit toward
    /// negative z.
    /// </summary>
    public Vector3 boomOffset = new Vector3(0, 0, -1);
    /// <summary>
    /// Passed on to Boom only in the area-damage paths.
    /// </summary>
    public string target;
    public AudioClip explode;
	
	private Transform _myTransform;
    private Boom _myBoomScript;
    private Transform _theBoom;

	void Start()
	{
		_myTransform = transform;
	}

	void Update()
	{
		lifeTime -= Time.deltaTime;
		if (lifeTime <= 0)
		{
			Destroy(gameObject);
		}
        _myTransform.Translate(new Vector3(0, bulletSpeed * Time.deltaTime, 0));
	}

	void OnCollisionEnter(Collision col)
	{
        if (col.rigidbody)
        {
            if (explode != null && GameManager.GetInstance.soundSwitch)
            {
                GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
            }
            // A radius of zero or less means a direct hit with no area damage.
            if (bulletExpRadius <= 0)
            {
                Vector3 damageDirection = _myTransform.TransformDirection(new Vector3(0, 1, 0));
                // The damage value reaches any OnDamage(float) method on the hit object or its
                // parents, such as Player1.OnDamage; objects without one raise no error.
                col.rigidbody.SendMessageUpwards("OnDamage", bulletDamage, SendMessageOptions.DontRequireReceiver);
                // Pushes along the bullet's travel direction, scaled by bulletPower, at the hit
                // object's origin.
                col.rigidbody.AddForceAtPosition(damageDirection * bulletPower, col.transform.position);
                _theBoom = Instantiate(myBoom,_myTransform.TransformPoint(boomOffset),_myTransform.rotation) as Transform;
                _myBoomScript = _theBoom.GetComponent<Boom>();
                // Only lifetime and scale are set here, because the damage was already applied
                // above.
                _myBoomScript.lifeTime = boomLifeTime;
                _myBoomScript.scaleFactor = boomScale;
            }
            else
            {
                _theBoom = Instantiate(myBoom, _myTransform.TransformPoint(boomOffset), _myTransform.rotation) as Transform;
                _myBoomScript = _theBoom.GetComponent<Boom>();
                _myBoomScript.lifeTime = boomLifeTime;
                _myBoomScript.expDamage = bulletDamage;
                _myBoomScript.expPower = bulletPower;
                _myBoomScript.expRadius = bulletExpRadius;
                _myBoomScript.scaleFactor = boomScale;
                _myBoomScript.target = target;
            }
        }
        else
        {
            // A hit on an object with no rigidbody always goes through Boom, even when the radius
            // is zero.
            _theBoom = Instantiate(myBoom, _myTransform.TransformPoint(boomOffset), _myTransform.rotation) as Transform;
            _myBoomScript = _theBoom.GetComponent<Boom>();
            _myBoomScript.lifeTime = boomLifeTime;
            _myBoomScript.expDamage = bulletDamage;
            _myBoomScript.expPower = bulletPower;
            _myBoomScript.expRadius = bulletExpRadius;
            _myBoomScript.scaleFactor = boomScale;
            _myBoomScript.target = target;
        }
		Destroy(gameObject);
	}

	//被Trigger销毁（解决边缘Bug）
	void OnTriggerEnter(Collider other)
	{
		// Any trigger contact removes the bullet with no sound, damage or explosion.
		Destroy(gameObject);
	}
}
