/*
 * Ability that spawns at the player, is thrown upward with a random sideways push while its body
 * spins, and explodes after lifeTime seconds. The explosion shakes the camera, spawns a boom,
 * stuns and damages each collider with the target tag within effectRadius, then destroys the book.
 */
using UnityEngine;

public class ShockBook : Ability
{
    public Transform woozyEffectEnemy;
    public Transform boom;
    public string target;
    public float effectRadius;
    public float shakeTime = 0.7f;//震动的时间
    public float shakeIndex = 1.0f;//震动的幅度
    public float damage;
    private Transform _myTransform;
    private CameraMovement _cameraScript;

    public float rSpeed;
    public Transform bookBody;
    public float lifeTime = 3f;

    public AudioClip explode;
    // Use this for initialization
    void Start()
    {
        float[] itemRandom = new float[] { -1.0f, 1.0f };
        _myTransform = transform;
        _myTransform.position = GameManager.GetInstance.myPlayerTransform.position;
        _cameraScript = GameManager.GetInstance.theCameraScript;
        // The sideways force lies between -49 and 49, against a fixed upward 500.
        rigidbody.AddForce(new Vector3((Random.Range(-0.7f, 0.7f) * 70), 500, 0));
        // The int overload of Random.Range returns 0 or 1, picking a random spin direction; the
        // next line varies the spin rate between 0.7 and 1.2 times.
        rSpeed *= itemRandom[Random.Range(0, 2)];
        rSpeed *= Random.Range(0.7f, 1.2f);
        
    }

    // Update is called once per frame
    void Update()
    {
        lifeTime -= Time.deltaTime;
        if (lifeTime <= 0f)
        {
            // Pushing lifeTime far above zero keeps the expiry branch from running again.
            lifeTime = 999;
            OnHit();
        }
        bookBody.Rotate(new Vector3(0, 0, rSpeed * Time.deltaTime));
    }

    void OnHit()
    {
        _cameraScript.CameraShake(shakeTime, shakeIndex);//相机震动
        rigidbody.drag = 99999;
        Transform newBoom = Instantiate(boom, _myTransform.position, Quaternion.identity) as Transform;
        BoomSimple shockboom = newBoom.GetComponent<BoomSimple>();
        shockboom.scaleFactor = 1.2f;
        Collider[] objectList = Physics.OverlapSphere(_myTransform.position, effectRadius);
        // Each matching collider is handled separately, so an object with several tagged colliders
        // in range gets several effects and hits.
        foreach (Collider col in objectList)
        {
            if (!col) continue;
            if (col.CompareTag(target))
            {
                Transform effect  = Instantiate(woozyEffectEnemy, _myTransform.position, Quaternion.identity) as Transform;
                effect.parent = col.transform;
                col.transform.SendMessageUpwards("OnDamage", damage*Random.Range(0.95f,1.1f), SendMessageOptions.DontRequireReceiver);
            }
        }
        if (GameManager.GetInstance.soundSwitch)
        {
            GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
        }
        Destroy(gameObject);//技能失效
    }

    
}
