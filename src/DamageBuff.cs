/*
 * Gives the player's tower a row of damage multipliers for lastTime seconds, with a rotating
 * effect attached to the player. Start removes an earlier buff and records itself in the static
 * _current. OnDisable then puts row 0 back only for that latest instance.
 */
using UnityEngine;

public class DamageBuff : Ability {

    public float lastTime;

    public int index;

    /// <summary>
    /// Four rows of ten factors, chosen by index, which must be 0 to 3. Row 0 is also the row
    /// written back when the buff ends; it is not all ones, since its last three entries are 2, 2
    /// and 3.
    /// </summary>
    private readonly float[][] _damageMutiperForSetting = new float[][] {
        new float[10] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 2f, 2f, 3f } ,
        new float[10] { 1f, 1f, 1f, 1f, 1f, 1f, 2f, 2f, 2f, 2f } ,
        new float[10] { 1f, 1f, 1f, 2f, 2f, 2f, 2f, 2f, 3f, 3f } ,
        new float[10] { 1f, 1f, 2f, 2f, 2f, 3f, 3f, 3f, 4f, 5f }
    };

    Transform _myTransfom;
    Transform _thePlayer;
    Transform _theTower;
    Towers _towerScript;
    static DamageBuff _current;

    public Transform effectBody;

    void Start() {

        _myTransfom = transform;

        _thePlayer = GameManager.GetInstance.myPlayerTransform;

        _myTransfom.position = _thePlayer.position;

        // The tower is found by its instantiated child name "Tower2(Clone)" and must carry a
        // Towers component.
        _theTower = _thePlayer.Find("Tower2(Clone)");
        _towerScript = _theTower.GetComponent<Towers>();

        Transform before = _thePlayer.Find("DamageBuff(Clone)");

        if(before != null) {
            Destroy(before.gameObject);
        }

        _myTransfom.parent = _thePlayer;

        // Setting the parent keeps the world position, so the local position is zeroed afterwards
        // to centre the effect on the player.
        _myTransfom.localPosition = Vector3.zero;

        _towerScript.SetDamageMutipler(_damageMutiperForSetting[index]);
        _current = this;

        Destroy(gameObject, lastTime);

    }

    void Update() {
        effectBody.Rotate(new Vector3(0, 350 * Time.deltaTime, 0));
        // Cancels the rotation inherited from the player so that only effectBody turns, about its
        // y axis.
        _myTransfom.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Runs on removal and on replacement by a newer buff; a replaced buff is disabled after the
    /// newer one applied its row, so only the latest resets to row 0.
    /// </summary>
    void OnDisable() {
        if (_current == this) {
            _towerScript.SetDamageMutipler(_damageMutiperForSetting[0]);
        }
    }
}
