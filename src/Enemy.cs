/*
 * Base for the enemies, holding shared tuning fields and two helpers that steer an enemy around
 * the z axis toward a target.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float deathAnimationTime;
    public float rSpeed;
    public float speed;
    public float life;
    public float attackRate;
    public float attackPower;
    public float armor;
    public float levelPower;
    public bool death;
    public float resistance = 1;
    public GameObject damageIndex;//用于显示伤害值 
    public float showDamageThreshold;//显示数字的阈值(显示最低的数字）
    public AudioClip deathPencil;
    private Vector3 _tempAngle = new Vector3(0, 0, 0);
    private readonly Vector3 _upDirection = new Vector3(0, 0, 1);
    public Vector3 forwardDirection = new Vector3(0, 1, 0);
    public HitDamageIndex damageIndexScript;
    private float _targetAngle1;
    private float _targetAngle2;
    private float _tempRSpeed;

    public float CalculateAngle(Vector3 from, Vector3 to) //计算角度（由from到to）(大于零顺时针，小于零逆时针)
    {
        // Only the sign of the cross product's z is used, to sign the unsigned Vector3.Angle
        // result: from (0,1,0) to (1,0,0) the cross z is -1, giving -90.
        _tempAngle = Vector3.Cross(from, to);

        if (_tempAngle.z >= 0)
        {
            return Vector3.Angle(from, to);
        }
        return -Vector3.Angle(from, to);
    }
    /// <summary>
    /// 使物体朝向目标，rSpeed为转速，返回值为是否朝向目标（误差在2度）
    /// </summary>
    public bool MyLookTo(Vector3 target, Transform myTransform) //使物体朝向目标，rSpeed为转速，返回值为是否朝向目标（误差在2度）
    {
        target = target - myTransform.position;
        // from为人物自身的方向即前方。to为玩家的方向
        _targetAngle1 = CalculateAngle(myTransform.TransformDirection(forwardDirection), target);

        _tempRSpeed = rSpeed * Time.deltaTime;

        // Starting from 0 turns the full angle into a step clamped to rSpeed times deltaTime: with
        // rSpeed 180, deltaTime 0.02 and 50 degrees to go, this frame turns 3.6 degrees.
        _targetAngle2 = Mathf.MoveTowardsAngle(0, _targetAngle1, _tempRSpeed);

        myTransform.Rotate(_upDirection, _targetAngle2);

        // 旋转误差在2度以内
        if (Mathf.Abs(_targetAngle1) <= 2)
        {
            return true;
        }
        return false;
    }
}
