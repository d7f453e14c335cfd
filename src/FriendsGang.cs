/*
 * Brings in a helper craft from below the player. It drifts between random offsets around the
 * player, aims its gun at the first living enemy within range and fires timed bursts of
 * threeBullets. When the story board is free it shows a line from speach once. When lifeTime runs
 * out it shows a line from speach2, flies far above the player at reduced speed and is destroyed
 * after destoryTime. Every timer is counted down each frame and reset when its action fires.
 */
using UnityEngine;

public class FriendsGang : Ability {

    // parts
    public Transform wing1;
    public Transform wing2;
    public float wingRotationSpeed;
    public float speed;
    public float rSpeed;

    // target tower
    public float towerRotationSpeed;
    public Transform gunTower;
    public float range;
    public float switchTime;
    public GameObject threeBullets;
    public float openFireInterval;
    public float fireTime;
    public float fireInterval;
    public Transform ming;
    public GameObject gunFire;

    public float lifeTime;
    public float destoryTime;
    public AudioClip explode;

    private readonly Vector3 _gunTopOffset = new Vector3(0, 1.1f, 0);
    private readonly float[] _switchIndex = new float[] { -1.0f, 1.0f };
    private readonly Vector3 _forwardDirection = new Vector3(0, 1, 0);
    private readonly Vector3 _upDirection = new Vector3(0, 0, 1);

    private Transform _myTransform;
    private Transform _playerTransform;
    private float _switchTemp;
    private Enemy _targetEnemy;
    private Vector3 _moveTargetOffset = Vector3.zero;
    private float _openFireInterval;

    private float _fireTemp;
    private float _fireIntervalTemp;

    bool _hasShowed;
    bool _hasShowed2;

    public string[] speach = new string[0];
    public string[] speach2 = new string[0];

    private StoryBoard _storyBoardScript;

    int _speachIndex;
    int _speachIndex2;

	void Start () {
        // The range is squared once so that distance checks can compare against sqrMagnitude. For
        // example, a range of 10 becomes 100.
        range = Mathf.Pow(range, 2);
        _myTransform = transform;
        _playerTransform = GameManager.GetInstance.myPlayerTransform;
        // Spawns 15 units below the player, with a random horizontal offset of up to 7 either way.
        _myTransform.position = _playerTransform.position + new Vector3(Random.Range(-7f, 7f), -15, 0);
        _storyBoardScript = GameManager.GetInstance.myStoryBoardScript;
        _speachIndex = speach.Length;
        _speachIndex2 = speach2.Length;
        // Used as an offset from the player, so the first target keeps the spawn's horizontal gap.
        _moveTargetOffset = new Vector3(_myTransform.position.x - _playerTransform.position.x, 7, 0);
        _switchTemp = switchTime;
        gunFire.SetActive(false);
	}

    private void SwitchTarget() {
        // Each axis picks a magnitude and a random sign. Random.Range(0, 2) on ints gives 0 or 1,
        // so x is ±5 to 12 and y is ±5 to 9. For example, x = 8 and y = -6 puts the target right
        // of and below the player.
        _moveTargetOffset.x = Random.Range(5f, 12f) * _switchIndex[Random.Range(0, 2)];
        _moveTargetOffset.y = Random.Range(5f, 9f) * _switchIndex[Random.Range(0, 2)];
    }
	
	void Update () {

        // Waits until the board is not already showing something. _hasShowed keeps the entry line
        // to a single showing.
        if(!_hasShowed && !_storyBoardScript.isOnShow) {
            _hasShowed = true;
            StartCoroutine(_storyBoardScript.ShowBoard(speach[Random.Range(0, _speachIndex)], 2));
        }

        lifeTime -= Time.deltaTime;
        _switchTemp -= Time.deltaTime;
        _openFireInterval -= Time.deltaTime;
        _fireTemp -= Time.deltaTime;
        _fireIntervalTemp -= Time.deltaTime;

        // While alive, the craft picks a new offset every switchTime seconds. Once lifeTime has
        // expired, _hasShowed2 makes the exit setup run once.
        if (lifeTime >= 0) {
            if (_switchTemp <= 0) {
                _switchTemp = switchTime;
                SwitchTarget();
            }
        } else {

            if(!_hasShowed2) {
                _hasShowed2 = true;
                // The exit target is 50 units above the player and keeps the craft's current
                // horizontal gap. Movement and firing continue until the delayed Destroy.
                _moveTargetOffset = new Vector3(_myTransform.position.x - _playerTransform.position.x, 50, 0);
                speed *= 0.3f;
                StartCoroutine(_storyBoardScript.ShowBoard(speach2[Random.Range(0, _speachIndex2)], 2));
                Destroy(gameObject, destoryTime);
            }
        }

        // Random.Range(-2, 2) on ints gives -2 to 1, which adds a small jitter to each wing's
        // spin. The two wings turn in opposite directions.
        wing1.Rotate(new Vector3(0, 0, (wingRotationSpeed + Random.Range(-2, 2)) * Time.deltaTime));
        wing2.Rotate(new Vector3(0, 0, -(wingRotationSpeed + Random.Range(-2, 2)) * Time.deltaTime));

        // Lerp with factor speed * deltaTime covers a fraction of the remaining gap each frame, so
        // the craft eases in. With speed 2 at 60 fps, it closes about 3 percent of the gap per
        // frame.
        _myTransform.position = Vector3.Lerp(_myTransform.position, _playerTransform.position + _moveTargetOffset, speed * Time.deltaTime);
        MyLookTo(_playerTransform.position + _moveTargetOffset, _myTransform, rSpeed);
        // Holds ming at a fixed world orientation while the body turns toward its target.
        ming.eulerAngles = Vector3.zero;

        // A new target is sought when there is none or the current one is beyond the squared
        // range. The current target's life is not checked here.
        if (_targetEnemy == null || _targetEnemy.transform == null || (_targetEnemy.transform.position - gunTower.position).sqrMagnitude > range) {
            FindEnemySimple();
        } else {
            MyLookTo(_targetEnemy.transform.position, gunTower, towerRotationSpeed);

            // A burst of length fireTime starts at most once every openFireInterval seconds, and
            // only while a target is held.
            if (_openFireInterval <= 0) {
                _openFireInterval = openFireInterval;
                _fireTemp = fireTime;
                gunFire.SetActive(true);
            }
        }

        // During a burst, one threeBullets is spawned every fireInterval seconds, even if the
        // target has since been lost. The muzzle flash is hidden once the burst time runs out.
        if(_fireTemp >= 0) {
            if (_fireIntervalTemp <= 0) {
                _fireIntervalTemp = fireInterval;
                // _gunTopOffset is in the gun's local space: 1.1 units along its local y axis,
                // which MyLookTo treats as forward.
                Instantiate(threeBullets, gunTower.TransformPoint(_gunTopOffset), gunTower.rotation);
            }
        } else {
            gunFire.SetActive(false);
        }
    }

    float CalculateAngle(Vector3 from, Vector3 to) {
        // Vector3.Angle is unsigned (0 to 180). The z of the cross product supplies the sign,
        // which is positive when to lies counter-clockwise from from in the XY plane.
        return (Vector3.Cross(from, to).z < 0) ? -Vector3.Angle(from, to) : Vector3.Angle(from, to);
    }

    /// <summary>
    /// Turns the given transform's local y axis toward target about its local z axis, at no more
    /// than tempRotationSpeed degrees per second.
    /// </summary>
    void MyLookTo(Vector3 target, Transform myTransform, float tempRotationSpeed) {
        target = target - myTransform.position;
        float angle = CalculateAngle(myTransform.TransformDirection(_forwardDirection), target);
        // Starting from 0, this clamps the signed angle to the step allowed this frame. For
        // example, 90 degrees per second at 60 fps allows at most 1.5 degrees.
        angle = Mathf.MoveTowardsAngle(0, angle, tempRotationSpeed * Time.deltaTime);
        myTransform.Rotate(_upDirection, angle);
    }

    void FindEnemySimple() {
        // Takes the first living enemy within range in list order, not the nearest one.
        // _targetEnemy stays null if no enemy qualifies.
        _targetEnemy = null;
        if (GameManager.GetInstance.currentEnemy.Count == 0) {
            return;
        }
        Vector3 tempOffset;
        foreach (Enemy e in GameManager.GetInstance.currentEnemy) {
            if (e.life <= 0) {
                continue;
            }
            tempOffset = e.transform.position - gunTower.position;
            if (tempOffset.sqrMagnitude < range) {
                _targetEnemy = e;
                break;
            }
        }
    }
}
