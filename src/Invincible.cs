/*
 * Sets the player's resistance2 to 0 for lifeTime seconds and shows a spinning effect centred on
 * the player. A new instance removes any earlier one and takes over _current, so only the last
 * one's OnDisable puts resistance2 back to 1.
 */
using UnityEngine;

public class Invincible : Ability {

    public float lifeTime;

    public Transform effectBody;

    public float rSpeed;

    Transform _myTransform;
    static Invincible _current;
    Transform _playerTransform;

	void Start () {
        _myTransform = transform;
        _playerTransform = GameManager.GetInstance.myPlayerTransform;

        Transform before = _playerTransform.Find("Invincible(Clone)");

        if(before != null) {
            Destroy(before.gameObject);
        }

        _myTransform.parent = _playerTransform;
        _myTransform.localPosition = Vector3.zero;

        GameManager.GetInstance.myPlayerScript.resistance2 = 0f;
        _current = this;

        Destroy(gameObject, lifeTime);
	}
	
	void Update () {
        // Cancels the rotation inherited from the player so that only effectBody spins.
        _myTransform.eulerAngles = Vector3.zero;
        effectBody.Rotate(new Vector3(0, 0, rSpeed * Time.deltaTime));
	}

    /// <summary>
    /// A replaced instance is disabled after the new one's Start, so only the latest resets to 1.
    /// </summary>
    void OnDisable() {
        if (_current == this) {
            GameManager.GetInstance.myPlayerScript.resistance2 = 1f;
        }
    }
}
