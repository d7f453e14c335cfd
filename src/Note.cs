/*
 * Heals the player once by healPoint and shows the amount as text that floats upward on the
 * player. For example, healPoint 4.2 shows "+5". The object destroys itself after lifeTime
 * seconds, and its parent's rotation is cancelled each frame so the text stays upright.
 */
using UnityEngine;

public class Note : Ability {

    public float lifeTime = 1f;
    public Vector3 startLocation = new Vector3(0, 1, 0);
    public float moveSpeed;
    public Transform damageText;
    public float healPoint = 30.0f;

    private tk2dTextMesh _healInfo;
    private Transform _playerTransform;
    private Transform _myTransform;

    void Start() {
        _myTransform = transform;
        _playerTransform = GameManager.GetInstance.myPlayerTransform;
        _healInfo = damageText.GetComponent<tk2dTextMesh>();
        _myTransform.parent = _playerTransform;
        _myTransform.localPosition = Vector3.zero;
        _myTransform.eulerAngles = Vector3.zero;
        // Ceil rounds only the displayed value up; Heal receives the unrounded amount.
        _healInfo.text = "+" + Mathf.Ceil(healPoint).ToString();
        _healInfo.Commit();
        GameManager.GetInstance.myPlayerScript.Heal(healPoint);
        Destroy(gameObject, lifeTime);
    }

    void Update() {
        _myTransform.eulerAngles = Vector3.zero; ;
        damageText.Translate(new Vector3(0, moveSpeed * Time.deltaTime, 0));
    }
}
