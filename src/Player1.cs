/*
 * Drives the player from a joystick. Each frame it keeps the position inside ±boundary, turns
 * toward the stick direction at no more than rSpeed degrees per second, and moves forward or
 * backward depending on how the stick lines up with the heading. At start it spawns body and tower
 * children and finds the joystick by name. OnDamage, reached by bullet messages, and Heal track
 * life. At zero life, control is switched off and one randomly picked death animation plays once.
 */
using UnityEngine;

public class Player1 : MonoBehaviour
{
    private float _thrust;
    /// <summary>
    /// Local +Y is the heading, and turning happens around +Z, so movement stays in the XY plane.
    /// </summary>
    private readonly Vector3 _forwardDirection = new Vector3(0, 1, 0);
    private Vector3 _inputDirection = new Vector3(0, 0, 0);
    private Vector3 _moveVector = new Vector3(0, 0, 0);
    private float _targetAngle1;
    private float _targetAngle2;
    private Vector3 _tempAngle = new Vector3(0, 0, 0);
    private float _tempRSpeed;
    private readonly Vector3 _upDirection = new Vector3(0, 0, 1);
    public bool canControl = true;
    /// <summary>
    /// Update and Towers read only reallyCanControl; canControl is cleared on death alongside it.
    /// </summary>
    public bool reallyCanControl = true;
    public bool death = false;
    public float life;        //玩家生命
    public float speed;
    public float backspeed;
    public float rSpeed;
    public float armor;
    /// <summary>
    /// Both multipliers scale damage after armor is subtracted.
    /// </summary>
    public float resistance = 1f, resistance2 = 1f;
    public bool isPlayerShouldExistInThisScene = true;
    public Transform playerBody = null, playerTower = null;
    public GameObject playerEffect;
    public GameObject tail1 = null, tail2 = null;
    public Animation damageIndex1 = null, damageIndex2 = null;
    /// <summary>
    /// Half-extents of the allowed area around the origin; the zero default pins the player at the
    /// origin.
    /// </summary>
    public Vector2 boundary = new Vector2(0, 0);
    private Transform _myTransform;
    private JoyStick _myJs;
    private tk2dSpriteAnimator _playerEffectAni;
    private int _aniNum;
    private string _aniName;
    private float _maxLife;


    //------------------------  UnityEngine  ------------------------

    private void Start()
    {
        // The integer range gives 1 to 4, so the names run from death1 to death4.
        _aniNum = Random.Range(1, 5);
        _aniName = "death" + _aniNum.ToString();
        _myTransform = transform;
        _playerEffectAni = playerEffect.GetComponent<tk2dSpriteAnimator>();
        InitPlayer(playerBody, playerTower);
        // The life set in the inspector becomes the cap for damage clamping and healing.
        _maxLife = life;
    }

    private void InitPlayer(Transform body, Transform tower)
    {
        //------------------------  实例化 ------------------------
        if (isPlayerShouldExistInThisScene)
        {
            // Needs an object named MyJoyStick; when the flag is false, _myJs stays null and input
            // stays zero.
            var thejoystick = GameObject.Find("MyJoyStick");
            _myJs = thejoystick.GetComponent<JoyStick>();
        }
        var playerBodyTemp = Instantiate(body, _myTransform.position, Quaternion.identity) as Transform;
        playerBodyTemp.parent = _myTransform;
        // The tower is placed 0.2 units below the body and moves with the player as a child.
        var playerTowerTemp = Instantiate(tower, _myTransform.position - new Vector3(0, 0.2f, 0), Quaternion.identity) as Transform;
        playerTowerTemp.parent = _myTransform;
        //-------------------------------------------------------------

    }
    private void Update()
    {
        // Clamping runs even without input, so outside pushes such as the lamp nudge cannot leave
        // the area.
        _myTransform.position = new Vector3(Mathf.Clamp(_myTransform.position.x, -boundary.x, boundary.x), Mathf.Clamp(_myTransform.position.y, -boundary.y, boundary.y), _myTransform.position.z);
        _inputDirection = Vector3.zero;
        if (isPlayerShouldExistInThisScene)
        {
            _inputDirection.x = _myJs.position.x;
            _inputDirection.y = _myJs.position.y;
            // After normalizing, the dot product below is the cosine between heading and stick,
            // from -1 to 1.
            _inputDirection.Normalize();
        }
        // 操控判定
        if (reallyCanControl && _inputDirection != Vector3.zero)
        {
            _thrust = Vector3.Dot(_myTransform.TransformDirection(_forwardDirection), _inputDirection);
            // A stick within about 120° of the heading drives forward. At 90° off, thrust is 0, so
            // the player turns without moving. A stick straight behind gives -1 and takes the
            // reverse branch.
            if (_thrust > -0.5f)
            {
                _targetAngle1 = CalculateAngle(_myTransform.TransformDirection(_forwardDirection), _inputDirection);
                _tempRSpeed = rSpeed * Time.deltaTime;
                // Moving from 0 toward the target angle caps the turn at tempRSpeed degrees; for
                // example, rSpeed 180 and a 0.02 s frame allow at most 3.6° this frame.
                _targetAngle2 = Mathf.MoveTowardsAngle(0, _targetAngle1, _tempRSpeed);
                _myTransform.Rotate(_upDirection, _targetAngle2);
                // Forward speed grows with alignment: full speed when the stick matches the
                // heading.
                _moveVector = _forwardDirection * Mathf.Abs(_thrust) * speed * Time.deltaTime;
                _myTransform.Translate(_moveVector);
                _myTransform.position = new Vector3(Mathf.Clamp(_myTransform.position.x, -boundary.x, boundary.x), Mathf.Clamp(_myTransform.position.y, -boundary.y, boundary.y), _myTransform.position.z);
                tail1.SetActive(true);
                tail2.SetActive(true);
            }
            else
            { 
                // Aims at the opposite of the stick, so the rear turns toward the stick while
                // backing up.
                _targetAngle1 = CalculateAngle(_myTransform.TransformDirection(_forwardDirection), -_inputDirection);
                _tempRSpeed = rSpeed * Time.deltaTime;
                _targetAngle2 = Mathf.MoveTowardsAngle(0, _targetAngle1, _tempRSpeed);
                _myTransform.Rotate(_upDirection, _targetAngle2);
                // Thrust is negative here, so the move goes backward along local Y; a stick
                // straight behind gives the full backspeed.
                _moveVector = _forwardDirection * _thrust * backspeed * Time.deltaTime;
                _myTransform.Translate(_moveVector);
                _myTransform.position = new Vector3(Mathf.Clamp(_myTransform.position.x, -boundary.x, boundary.x), Mathf.Clamp(_myTransform.position.y, -boundary.y, boundary.y), _myTransform.position.z);
                tail1.SetActive(false);
                tail2.SetActive(false);
            }
        }
        else
        {
            tail1.SetActive(false);
            tail2.SetActive(false);
        }
    }

    //------------------------  自定义函数  ------------------------

    //元素1 指向 元素2 的旋转角度
    private float CalculateAngle(Vector3 from, Vector3 to)
    {
        // The z of the cross product gives the sign; for example, from (0,1,0) to (1,0,0) gives z
        // = -1 and returns -90, a clockwise turn.
        _tempAngle = Vector3.Cross(from, to);
        if (_tempAngle.z >= 0)
        {
            return Vector3.Angle(from, to);
        }
        return -Vector3.Angle(from, to);
    }

    public void OnDamage(float power)
    {
        // Armor is subtracted first and floored at zero; for example, 10 power, 3 armor and
        // resistances 1 and 0.5 give 3.5 damage.
        power = Mathf.Max(0, power - armor);
        power = power * resistance * resistance2;
        life -= power;
        // The lower bound -0.1 keeps life at or below zero once dead, so the death check below
        // still holds.
        life = Mathf.Clamp(life, -0.1f, _maxLife);
        // Stop then Play restarts the hit indicators; hits of 1 or less after reduction show
        // nothing.
        if (power > 1)
        { 
            damageIndex1.Stop();
            damageIndex2.Stop();
            damageIndex1.Play();
            damageIndex2.Play();
        }
        if (life <= 0)
        {
            canControl = false;
            reallyCanControl = false;
            if (death == false)//防止DeathEffect的反复实例化
            {
                _playerEffectAni.Play(_aniName);
            }
            death = true;
        }
    }

    public void Heal(float heal)
    {
        // Healing changes only life; the death flags and the control flags stay as they are.
        life += heal;
        life = Mathf.Clamp(life, -0.1f, _maxLife);
    }
}
