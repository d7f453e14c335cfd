/*
 * Runs an ability-loadout screen. Awake resets the game-wide counters in GameManager and parks the
 * player object. Start loads the equipped ability ids from PlayerPrefs, or seeds defaults, and
 * pushes them into the slot buttons. LateUpdate reads the first touch: a drag scrolls the ability
 * list sideways and drops any pending list selection, and a tap raycasts onto named buttons to
 * highlight, equip or unequip an ability, toggle sound or leave. Equipped ids live in
 * GameManager.currentAbility and are mirrored by the slot buttons. Exit saves that array, fades,
 * waits and loads the next level.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;

public class AbilitySelectionManager : MonoBehaviour
{
    public Transform tankBodys;
    public Transform tankTowers;

    public GameObject selectionIndex;
    public GameObject scroll;
    public GameObject selectionButton;
    /// <summary>
    /// Entry i, for i below _abilityCount, is the slot for currentAbility[i]. Equipped slots carry
    /// buttonId 18 + i, which DeleteAbility turns back into i.
    /// </summary>
    public AbilityShowCase[] abilityButton;
    public GameObject returnButton;

    public tk2dTextMesh text1;
    public tk2dTextMesh text2;
    public tk2dTextMesh text3;

    //Write down the message of each ability that gonna show on the screen
    public string[] message1 = new string[18];
    /// <summary>
    /// Both message arrays are read by ShowText at index abilityId, so every ability id shown must
    /// be below their length (18 as initialised).
    /// </summary>
    public string[] message2 = new string[18];

    /// <summary>
    /// x is the lowest and y the highest world x the scroll object may reach; LateUpdate clamps to
    /// this range.
    /// </summary>
    public Vector2 scrollBoundary;
    public string levelForLoad;

    public GameObject fade;

    public AudioSource soundGenerator;
    public AudioClip button;
    public AudioClip buttonDown;
    public AudioClip buttonup;
    public AudioClip turnPageR2L;

    /// <summary>
    /// Scroll speed multiplier. A drag that starts inside the visible area refills it from
    /// _speedIndexSave, and each LateUpdate damps it toward 0 so the list coasts to a stop.
    /// </summary>
    public float speedIndex = 0.2f;

    private Transform _scrollTransform;

    private int _currentAbilityNum;

    private Animation _selectionAni;

    private int _abilityIndex;
    private int _abilityCount;

    /// <summary>
    /// Reciprocal of the starting speedIndex, so speedIndex * _speedIndex2 is 1 right after a
    /// refill and falls toward 0. With 0.2 this is 5, and 0.2 * 5 = 1.
    /// </summary>
    private float _speedIndex2;
    private float _speedIndexSave;

    /// <summary>
    /// Last horizontal touch delta in pixels. It is kept after the finger lifts, which lets the
    /// list keep gliding while speedIndex decays.
    /// </summary>
    private float _dPositionTemp;

    private AbilityShowCase _tempShowCase;

    private tk2dSprite _selectionButtonBody;

    /// <summary>
    /// y and z are captured once in Awake and reused every frame, so only the scroll's x ever
    /// changes.
    /// </summary>
    private Vector3 _scollMovement;

    private bool _hasExit;
    /// <summary>
    /// Cleared as soon as the touch moves, so lifting the finger after a drag is not taken as a
    /// tap.
    /// </summary>
    private bool _selectTouch = true;
    /// <summary>
    /// buttonId of the highlighted showcase, or -1 when nothing is highlighted.
    /// </summary>
    private int _currentSeletedId = -1;

    private SelectionStatus _myStatus;

    private float _velocityForRef;

    private bool _startInsideEffectiveArea;
    
    /// <summary>
    /// Layer 18 holds the tap targets and layer 20 the drag area; both are used as raycast masks.
    /// </summary>
    private readonly LayerMask _buttonLayer = (1 << 18);
    private readonly LayerMask _visiableLayer = (1 << 20);

    /// <summary>
    /// Selection means a list ability is highlighted and can be equipped. DeSelection means an
    /// equipped slot is highlighted and can be removed.
    /// </summary>
    private enum SelectionStatus
    {
        None,
        Selection,
        DeSelection
    }

    private void Awake()
    {
        // Needs an object tagged "Player" that has a Player1 component. It is bound to this
        // scene's body and tower, made uncontrollable and deactivated.
        GameManager.GetInstance.myPlayer = GameObject.FindGameObjectWithTag("Player");
        GameManager.GetInstance.myPlayerTransform = GameManager.GetInstance.myPlayer.transform;
        GameManager.GetInstance.myPlayerScript = GameManager.GetInstance.myPlayer.GetComponent<Player1>();

        GameManager.GetInstance.enemyPower = 0;
        // 2^15 = 32768.
        GameManager.GetInstance.maxEnemyPower = Mathf.Pow(2, 15);
        GameManager.GetInstance.wave = 0;
        GameManager.GetInstance.liveEnemy = 0;
        GameManager.GetInstance.liveBuilding = 0;
        GameManager.GetInstance.currentEnemy.Clear();

        GameManager.GetInstance.myPlayerScript.playerBody = tankBodys;
        GameManager.GetInstance.myPlayerScript.playerTower = tankTowers;

        GameManager.GetInstance.myPlayerScript.canControl = false;
        GameManager.GetInstance.myPlayerScript.reallyCanControl = false;

        GameManager.GetInstance.myPlayer.SetActive(false);

        GameManager.GetInstance.soundGenerator = soundGenerator;

        _selectionAni = selectionIndex.GetComponent<Animation>();
        selectionIndex.SetActive(false);
        _selectionButtonBody = selectionButton.GetComponent<tk2dSprite>();
        selectionButton.SetActive(false);

        _myStatus = SelectionStatus.None;

        _scrollTransform = scroll.transform;
        _scollMovement = _scrollTransform.position;

        // speedIndex must not be 0 here, or the reciprocal becomes infinite.
        _speedIndex2 = 1 / speedIndex;
        _speedIndexSave = speedIndex;
    }

    private void Start()
    {
        // The key for the fourth entry is taken as proof that a full four-entry array was saved.
        // Without it the defaults below are written at once, with -1 marking an empty slot.
        if(PlayerPrefs.HasKey("currentAbility3"))
        {
            GameManager.GetInstance.currentAbility = GameManager.GetInstance.LoadArray("currentAbility", 4);
        }
        else
        {
            GameManager.GetInstance.currentAbility = new int[]{0, 5, -1, -1};
            GameManager.GetInstance.SaveArray("currentAbility", GameManager.GetInstance.currentAbility);
        }

        _abilityCount = GameManager.GetInstance.currentAbility.Length;

        // abilityButton must have at least currentAbility.Length entries.
        for (_abilityIndex = 0; _abilityIndex <= _abilityCount - 1; _abilityIndex++)
        {
            abilityButton[_abilityIndex].SetButton(GameManager.GetInstance.currentAbility[_abilityIndex]);
        }

        ChangeAbilityCount();


        HideText();
    }

    private void Update()
    {
            
    }

    private void LateUpdate()
    {
        if (!_hasExit)
        {
            //**Touch Operation*//
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Began)
                {
                    Ray testray = Camera.main.ScreenPointToRay(touch.position);

                    if (Physics.Raycast(testray, 10f, _visiableLayer))
                    {
                        _startInsideEffectiveArea = true;
                    }
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    _dPositionTemp = touch.deltaPosition.x;

                    // Only drags that began over the visible area refill the speed; other drags
                    // move the list at whatever decayed speed is left.
                    if (_startInsideEffectiveArea)
                    {
                        speedIndex = _speedIndexSave;
                    }

                    _selectTouch = false;

                    // Dragging drops a list highlight, but leaves a DeSelection highlight of an
                    // equipped slot in place.
                    if (_myStatus == SelectionStatus.Selection)
                    {
                        selectionIndex.SetActive(false);

                        _myStatus = SelectionStatus.None;

                        HideText();
                        selectionButton.SetActive(false);

                        _currentSeletedId = -1;
                    }
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    _startInsideEffectiveArea = false;

                    if (_selectTouch == true)
                    {
                        Ray testray = Camera.main.ScreenPointToRay(touch.position);
                        RaycastHit testhit;
                        if (Physics.Raycast(testray, out testhit, 10f, _buttonLayer))
                        {
                            // Tap targets are told apart by GameObject name, so renaming them in
                            // the scene breaks this dispatch.
                            switch (testhit.transform.name)
                            {
                                case "AbilitySelectionButton":
                                    selectionIndex.transform.position = testhit.transform.position;
                                    selectionIndex.transform.localScale = Vector3.one;
                                    selectionIndex.SetActive(true);

                                    _selectionAni.Stop();
                                    _selectionAni.Play();

                                    selectionButton.SetActive(true);

                                    _tempShowCase = testhit.transform.GetComponent<AbilityShowCase>();

                                    ShowText(_tempShowCase.abilityId);

                                    _currentSeletedId = _tempShowCase.buttonId;

                                    if (GameManager.GetInstance.soundSwitch)
                                    {
                                        soundGenerator.PlayOneShot(button);
                                    }

                                    // Ids of 18 and above are equipped slots, so the action button
                                    // switches to its remove form.
                                    if (_tempShowCase.buttonId >= 18)
                                    {
                                        _myStatus = SelectionStatus.DeSelection;
                                        _selectionButtonBody.SetSprite("buttons1");
                                    }
                                    else
                                    {
                                        _myStatus = SelectionStatus.Selection;
                                        _selectionButtonBody.SetSprite("buttons0");
                                    }

                                    break;
                                case "SelectionButton":
                                    switch (_myStatus)
                                    {
                                        case SelectionStatus.None:
                                            text3.text = "n/4";
                                            text3.Commit();

                                            break;
                                        case SelectionStatus.Selection:
                                            // The highlighted list button's buttonId is passed as
                                            // the ability id, so list buttons must use their
                                            // ability id as buttonId. The highlight stays up after
                                            // equipping.
                                            if (_currentSeletedId >= 0)
                                            {
                                                SelectAbility(_currentSeletedId);

                                                _currentSeletedId = -1;
                                            }

                                            if (GameManager.GetInstance.soundSwitch)
                                            {
                                                soundGenerator.PlayOneShot(buttonup);
                                            }

                                            break;

                                        case SelectionStatus.DeSelection:
                                            if (_currentSeletedId >= 0)
                                            {
                                                DeleteAbility(_currentSeletedId);

                                                selectionIndex.SetActive(false);

                                                _myStatus = SelectionStatus.None;

                                                HideText();
                                                selectionButton.SetActive(false);

                                                _currentSeletedId = -1;

                                                if (GameManager.GetInstance.soundSwitch)
                                                {
                                                    soundGenerator.PlayOneShot(buttonDown);
                                                }
                                            }

                                            break;
                                    }

                                    break;
                                case "ReturnButton":
                                    // Set before the coroutine starts, so no more input is handled
                                    // during the fade.
                                    _hasExit = true;
                                    StartCoroutine(Exit());

                                    break;

                                case "SoundSwitch":

                                    SoundSwitch tempSoundSwitch = testhit.transform.GetComponent<SoundSwitch>();

                                    tempSoundSwitch.SwitchOnAndOff();

                                    if (GameManager.GetInstance.soundSwitch)
                                    {
                                        soundGenerator.PlayOneShot(button);
                                    }

                                    break;
                            }
                        }
                    }

                    // Resetting here arms the next touch as a possible tap.
                    _selectTouch = true;
                }
                else if (touch.phase == TouchPhase.Canceled)
                {
                    _selectTouch = true;
                    _startInsideEffectiveArea = false;

                    selectionIndex.SetActive(false);

                    _myStatus = SelectionStatus.None;

                    HideText();
                    selectionButton.SetActive(false);

                    _currentSeletedId = -1;
                }
            }

            // Example: a 10 px delta with speedIndex just refilled to 0.2 (_speedIndex2 5) at
            // deltaTime 0.02 gives 0.8 * 10 * 0.2 * 5 * 0.02 = 0.16 world units, added to the
            // current x and then clamped.
            _scollMovement.x = 0.8f * _dPositionTemp * speedIndex * _speedIndex2 * Time.deltaTime;
            _scollMovement.x += _scrollTransform.position.x;
            _scrollTransform.position = new Vector3(Mathf.Clamp(_scollMovement.x, scrollBoundary.x, scrollBoundary.y), _scollMovement.y, _scollMovement.z);

            // Damps toward 0 with a 0.2 s smooth time. The Max below stops any overshoot from
            // turning the scroll direction around.
            speedIndex = Mathf.SmoothDamp(speedIndex, 0, ref _velocityForRef, 0.2f);

            speedIndex = Mathf.Max(0, speedIndex);
        }
    }

    private int CaclulateCurrentAbility()
    {
        // Counts every entry in abilityButton, not only the first _abilityCount, whose abilityId
        // is 0 or more.
        return abilityButton.Count(buttonScript => buttonScript.abilityId >= 0);
    }

    private void ChangeAbilityCount()
    {
        _currentAbilityNum = CaclulateCurrentAbility();

        if (_currentAbilityNum < 4)
        {
            text3.text = _currentAbilityNum.ToString() + "/4";
            text3.Commit();
        }
        else
        {
            // At four or more the counter shows a fixed full-loadout message instead of the
            // number.
            text3.text = "已满!";
            text3.Commit();
        }
    }

    /// <summary>
    /// Returns without effect when four abilities are already counted or the id is already on a
    /// button. Otherwise it writes the id into the first empty slot (abilityId below 0) among the
    /// first _abilityCount, then refreshes that button and the counter. It reuses the shared
    /// _abilityIndex field as its loop counter.
    /// </summary>
    private void SelectAbility(int abilityId)
    {
        _currentAbilityNum = CaclulateCurrentAbility();

        bool abilityExsittingState = false;

        if (_currentAbilityNum >= 4)
        {
            return;
        }


        if (abilityButton.Any(buttonScript => buttonScript.abilityId == abilityId))
        {
            abilityExsittingState = true;
        }

        if (abilityExsittingState)
        {
            return;
        }

        for (_abilityIndex = 0; _abilityIndex <= _abilityCount - 1; _abilityIndex++)
        {
            if (abilityButton[_abilityIndex].abilityId < 0)
            {
                GameManager.GetInstance.currentAbility[_abilityIndex] = abilityId;
                abilityButton[_abilityIndex].SetButton(GameManager.GetInstance.currentAbility[_abilityIndex]);
                ChangeAbilityCount();
                break;
            }
        }
    }

    private void DeleteAbility(int buttonId)
    {
        // buttonId 18 maps to slot 0 and 21 to slot 3. The remaining slots are not shifted, so the
        // gap stays until SelectAbility fills it.
        _abilityIndex = buttonId - 18;
        GameManager.GetInstance.currentAbility[_abilityIndex] = -1;
        abilityButton[_abilityIndex].SetButton(-1);

        ChangeAbilityCount();
    }

    /// <summary>
    /// Commit applies the new strings to the tk2d meshes; abilityNum must be a valid index into
    /// both message arrays.
    /// </summary>
    private void ShowText(int abilityNum)
    {
        text1.text = message1[abilityNum];
        text2.text = message2[abilityNum];
        text1.Commit();
        text2.Commit();
    }

    private void HideText()
    {
        text1.text = string.Empty;
        text2.text = string.Empty;
        text1.Commit();
        text2.Commit();
    }

    private IEnumerator Exit()
    {
        _hasExit = true;

        Instantiate(fade);

        if (GameManager.GetInstance.soundSwitch)
        {
            soundGenerator.PlayOneShot(turnPageR2L);
        }

        // Saved before the wait so the loadout is stored even while the fade plays.
        GameManager.GetInstance.SaveArray("currentAbility", GameManager.GetInstance.currentAbility);

        // The 0.9 s pause gives the fade object and the page sound time to play before the scene
        // changes.
        yield return new WaitForSeconds(0.9f);

        GameManager.GetInstance.ResetVariables();
        Application.LoadLevel(levelForLoad);
    }
}
