/*
 * Aims a turret mounted under a parent at the nearest living enemy from the GameManager list.
 * While that enemy is within range, it turns toward it and fires bullets alternating between left
 * and right at shootRate. After two seconds with no enemy in range, it turns toward the parent's
 * position. In that state it shows a pointer turning toward the nearest enemy when that enemy is
 * beyond visual range. Nothing turns or fires while the player's reallyCanControl is false. Each
 * bullet gets the tower's power, radius and explosion settings, and a randomly scaled damage.
 */
using UnityEngine;

public class Towers : MonoBehaviour
{
    public float rSpeed;
    public float shootRate;
    public Transform myBullets;
    public float range;
    public float visualRange;
    public GameObject thepointer;
    public float bulDamag;
    public float bulPow;
    public float bulRid;
    public float bomScale;
    public float bomLife;
    public Animation fireLeft;
    public Animation fireRight;
    public AudioClip cannon;
    private Transform pointerTrans;
    private float shootRateTemp = 0;
    private Transform theBullet;
    private Bullets theBulletScript;
    private Transform myTransform;
    private Transform parentTransform;
    private Player1 playerScript;
    private Enemy targetEnemy;
    private Enemy nearestEnemy;
    private float targetAngle1;
    private float targetAngle2;
    private float tempRSpeed;

    /// <summary>
    /// One entry is picked uniformly per shot: eight in ten give 1x, one gives 1.7x and one gives
    /// 2x.
    /// </summary>
    private float[] _damageMutipler = new float[]{1f,1f,1f,1f,1f,1f,1f,1f,1.7f,2f};
    
    private Vector3 forwardDirection = new Vector3(0, 1, 0);
    private Vector3 upDirection = new Vector3(0, 0, 1);
    /// <summary>
    /// The x sign flips before each shot, so the first shot fires from +0.22, the right side.
    /// </summary>
    private Vector3 fireOffset = new Vector3(-0.22f, 1, 0);
    /// <summary>
    /// Seconds left before idle behaviour begins; it is reset to 2 whenever a target exists.
    /// </summary>
    private float idleTime = 2.0f;


    void Start()
    {
        // Squared once so comparisons against sqrMagnitude need no square root; for example, a
        // range of 5 becomes 25. The inspector values are overwritten with the squares.
        range = Mathf.Pow(range, 2);
        visualRange = Mathf.Pow(visualRange, 2);
        myTransform = transform;
        pointerTrans = thepointer.transform;
        // The tower must have a parent, or this line fails at start.
        parentTransform = myTransform.parent.transform;
        playerScript = GameManager.GetInstance.myPlayerScript;
    }
    void Update()
    {
        FindEnemy();
        // FindEnemy still runs each frame while control is off; only turning and firing stop.
        if (playerScript.reallyCanControl)
        {
            if (targetEnemy != null)
            {
                idleTime = 2.0f;
                thepointer.SetActive(false);
                MyLookTo(targetEnemy.transform.position);
                shootRateTemp -= Time.deltaTime;
                // The timer starts at 0, so the first target is shot at once. After that, a shot
                // fires every shootRate seconds, and the timer only ticks while a target exists.
                if (shootRateTemp <= 0)
                {
                    shootRateTemp = shootRate;
                    fireOffset.x *= -1;
                    if (fireOffset.x > 0)
                    {
                        fireRight.Play();
                    }
                    else
                    {
                        fireLeft.Play();
                    }
                    if (GameManager.GetInstance.soundSwitch)
                    { 
                        GameManager.GetInstance.soundGenerator.PlayOneShot(cannon);
                    }
                    theBullet = Instantiate(myBullets, myTransform.TransformPoint(fireOffset), myTransform.rotation) as Transform;
                    theBulletScript = theBullet.GetComponent<Bullets>();
                    theBulletScript.boomLifeTime = bomLife;
                    theBulletScript.boomScale = bomScale;
                    // Damage is bulDamag times the table multiplier times a value between 1 and
                    // 1.35; for example, 10 × 2 × 1.2 = 24.
                    theBulletScript.bulletDamage = bulDamag * _damageMutipler[Random.Range(0,10)] * Random.Range(1f,1.35f);
                    theBulletScript.bulletPower = bulPow;
                    theBulletScript.bulletExpRadius = bulRid;
                }
            }
            else
            {
                // The idle behaviour starts only once two seconds have passed with no target.
                if (idleTime < 0)
                {
                    MyLookTo(parentTransform.position);
                    if (nearestEnemy != null)
                    {
                        Vector3 distance = nearestEnemy.transform.position - myTransform.position;
                        float distanceSqr = distance.sqrMagnitude;
                        // The pointer shows only for an enemy outside the squared visual range;
                        // closer enemies hide it.
                        if (distanceSqr >= visualRange)
                        {   
                            thepointer.SetActive(true);
                            PointerLookTo(nearestEnemy.transform.position, pointerTrans);
                        }
                        else
                        {
                            thepointer.SetActive(false);
                        }
                    }
                    else
                    {
                        thepointer.SetActive(false);
                    }
                }
                else
                {
                    thepointer.SetActive(false);
                }
                // Keeps falling without a floor while idle, until a target resets it.
                idleTime -= Time.deltaTime;
            }
        } 
    }



    /// <summary>
    /// The array is stored as given; indexes 0 to 9 are read, so it needs ten entries.
    /// </summary>
    public void SetDamageMutipler(float[] array)
    {
        _damageMutipler = array;
    }


    private void FindEnemy()
    {
        targetEnemy = null;
        nearestEnemy = null;
        if (GameManager.GetInstance.currentEnemy.Count == 0)
        {
            return;
        }
        // Enemies with squared distance of 9999 or more, about 100 units, are never picked.
        float tempdistance = 9999f;
        foreach (Enemy enemy in GameManager.GetInstance.currentEnemy)
        {
            // Enemies at zero life or less are skipped, even while they are still in the list.
            if (enemy.life <= 0)
            {
                continue;
            }
            Vector3 distance = myTransform.position - enemy.transform.position;
            float distanceSqr = distance.sqrMagnitude;
            // targetEnemy can only be the nearest enemy found so far. When the loop ends, it is
            // the nearest enemy if that enemy is within range, or null otherwise.
            if (tempdistance > distanceSqr)
			{
				tempdistance = distanceSqr;
                nearestEnemy = enemy;
                if (distanceSqr <= range)
				{
                    targetEnemy = enemy;
                }
            }
        }
    }
    
    private void MyLookTo(Vector3 target)
    {
        target -= myTransform.position;
        targetAngle1 = calculateAngle(myTransform.TransformDirection(forwardDirection), target);
        tempRSpeed = rSpeed * Time.deltaTime;
        // The turn is capped at rSpeed degrees per second, the same way as for the player.
        targetAngle2 = Mathf.MoveTowardsAngle(0, targetAngle1, tempRSpeed);
        myTransform.Rotate(upDirection, targetAngle2);
    }

    private void PointerLookTo(Vector3 target,Transform trans)
    {
        target -= trans.position;
        targetAngle1 = calculateAngle(trans.TransformDirection(forwardDirection), target);
        // The pointer turns 20 times faster than the turret.
        tempRSpeed = 20f * rSpeed * Time.deltaTime;
        targetAngle2 = Mathf.MoveTowardsAngle(0, targetAngle1, tempRSpeed);
        trans.Rotate(upDirection, targetAngle2);
    }

    //获得元素1 指向 元素2 的旋转角度
    private float calculateAngle(Vector3 from, Vector3 to)
    {
        // Returns the signed angle in degrees; a positive cross z means a counterclockwise turn
        // around +Z.
        Vector3 cross = Vector3.Cross(from, to);
        if (cross.z >= 0)
        {
            return Vector3.Angle(from, to);
        }
        else
        {
            return -Vector3.Angle(from, to);
        }
    }
}
