/*
 * Temporarily boosts the tower under the player. Start moves it onto the player and parents it
 * there, removes any earlier effect clone, copies the radius, power and scale for index into the
 * Towers script, and schedules its own destruction after lastTime. A static field records the
 * latest instance, so that only that instance restores the entry-0 values when it is disabled.
 */
using UnityEngine;

public class AreaDamage : Ability {
	public float lastTime;
	public int index;
	public Transform effectBody;

	private Transform _myTransfom;
	private Transform _thePlayer;
	private Transform _theTower;
	private Towers _towerScript;
	private static AreaDamage _current;

	/// <summary>
	/// The three arrays are read in parallel by index, so index must be 0 to 3; entry 0 holds the
	/// values written back when the effect ends.
	/// </summary>
	private readonly float[] _radius = new float[]{1f, 4f, 4.5f, 5f};
	private readonly float[] _power = new float[]{10f, 300f, 400f, 500f};
	private readonly float[] _scale = new float[]{0.8f, 1.2f, 1.6f, 2f};

	void Start () {

		_myTransfom = this.transform;
		_thePlayer = GameManager.GetInstance.myPlayerTransform;
		_myTransfom.position = _thePlayer.transform.position;

		_theTower = _thePlayer.Find("Tower2(Clone)");
		_towerScript = _theTower.GetComponent<Towers>();

		Destroy(this.gameObject, lastTime);

		Transform effectObj = _thePlayer.Find("AreaDamageEffect(Clone)");
		if (effectObj != null) {
			Destroy(effectObj.gameObject);
		}

		_myTransfom.parent = _thePlayer;
		_myTransfom.localPosition = Vector3.zero;

		_towerScript.bulRid = _radius[index];
		_towerScript.bulPow = _power[index];
		_towerScript.bomScale = _scale[index];
		_current = this;
	}

	void Update () {
		effectBody.Rotate(new Vector3(0, 350*Time.deltaTime, 0));
		// Zeroing world rotation every frame keeps the effect unrotated even though it is parented
		// to the player.
		_myTransfom.eulerAngles = Vector3.zero;
	}

	// A replaced effect is disabled after the new one's Start, so only the latest restores.
	void OnDisable() {
		if(_current != this) return;
		_towerScript.bulRid = _radius[0];
		_towerScript.bulPow = _power[0];
		_towerScript.bomScale = _scale[0];
	}
}
