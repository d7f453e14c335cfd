/*
 * Drives one slot of the ability bar: SetButton fills the slot with an ability prefab, and
 * SetStatus switches it between the hover, normal, cooldown and empty looks. Update animates a
 * slot only once it has been filled, easing its scale toward 0.75 on hover or toward 1 otherwise.
 * In cooldown, Update also drains a timer that shrinks the cooldown overlay's z scale. Entering
 * CoolDown spawns the ability and disables the collider, and when the timer runs out ResetButton
 * re-enables the collider and returns the slot to Normal. CoolDownSpeedUp acts only on a cooldown
 * already running, and ResetButton puts the speed back to 1.
 */
using UnityEngine;

public class AbilityButton : MonoBehaviour {
	public enum Status{
		Empty,
		Hover,
		Normal,
		CoolDown
	}
	
	public int buttonId;
	public int abilityBodyId;
	public GameObject boundary;
	private tk2dSprite _boundaryBody;
	public GameObject abilityBody;
	private tk2dSprite _abilitySprite;
	
	// public slot
	public Transform coolDownEffect;
	public GameObject ability;
	public bool isCoolingDown;
	// ability have their own cool down time
	public float coolDownTime;
	
	// counter slot
	private float _coolDownTemp;
	private Transform _myTransform;
	private Collider _mycol;
	private Status _status;
	private float _scaleFactor;
	
	// Flag
	private bool _isEmpty = true;
	
	// CoolDown Speed when purchase "CoolDownButton"
	private float _coolDownSpeed = 1f;
	private Vector3 _coolDownEffectFactor = new Vector3(135f, 100f, 0f);
	private readonly float _maxZ = 260f;

	
	// Use this for initialization
	void Awake () {
		_myTransform = transform;
		
		_boundaryBody = boundary.GetComponent<tk2dSprite>();
		_abilitySprite = abilityBody.GetComponent<tk2dSprite>();
		
		_boundaryBody.SetSprite("abilityBoxEmpty");
		_mycol = GetComponent<Collider>();
		// The collider stays off until SetButton fills the slot, so an empty slot takes no clicks.
		_mycol.enabled = false;
		coolDownEffect.localScale = _coolDownEffectFactor;
		abilityBody.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
		

		if(!_isEmpty){
			switch(_status){
			case Status.Hover:
				// The scale eases by multiplying each frame: from 1 it goes 0.9, then 0.81, then
				// clamps at 0.75 on the third frame.
				_scaleFactor *= 0.9f;
				_scaleFactor = Mathf.Max(0.75f,_scaleFactor);
				_myTransform.localScale = Vector3.one*_scaleFactor;
				break;
				
			case Status.Normal:
				_scaleFactor *= 1.2f;
				_scaleFactor = Mathf.Min(1f, _scaleFactor);
				_myTransform.localScale = Vector3.one*_scaleFactor;
				break;
				
			case Status.CoolDown:
				_coolDownTemp -= _coolDownSpeed*Time.deltaTime;
				_scaleFactor *= 1.2f;
				_scaleFactor = Mathf.Min(1f, _scaleFactor);
				_myTransform.localScale = Vector3.one*_scaleFactor;
				
				// The overlay depth tracks the fraction of cooldown left: with coolDownTime 10 and
				// 5 s left at speed 1, z = 260*5/10 = 130, and Max stops it going negative on the
				// last frame.
				_coolDownEffectFactor.z =Mathf.Max(0f, _maxZ*_coolDownTemp/coolDownTime);
				coolDownEffect.localScale = _coolDownEffectFactor;
				if(_coolDownTemp <= 0){
					ResetButton();
				}
				break;
			}
		}

	}
	
	public void SetStatus(Status nextStatus){
		_status = nextStatus;
		
		switch (nextStatus){
		case Status.Empty:
			abilityBody.SetActive(false);
			_boundaryBody.SetSprite("abilityBoxEmpty");
			break;
			
		case Status.Hover:
			// Hover, Normal and CoolDown all restart the easing from the current scale, so a state
			// change partway through the animation does not jump.
			_scaleFactor = _myTransform.localScale.x;
			break;
			
		case Status.Normal:
			_scaleFactor = _myTransform.localScale.x;
			break;
			
		case Status.CoolDown:
			// The ability is spawned at a fixed world position at the moment the cooldown begins.
			Instantiate(ability, new Vector3(0, 0, 20), Quaternion.identity);
			_scaleFactor = _myTransform.localScale.x;
			_coolDownTemp = coolDownTime;
			_boundaryBody.SetSprite("abilityBoxEmpty2");
			_mycol.enabled = false;
			isCoolingDown = true;
			break;
		}
	}
	
	public void ResetButton(){
		_status = Status.Normal;
		isCoolingDown = false;
		_coolDownSpeed = 1f;
		_coolDownTemp = coolDownTime;
		// The integer Random.Range excludes its upper bound, so the box sprite is one of
		// abilityBox0 to abilityBox3.
		_boundaryBody.SetSprite("abilityBox" + Random.Range(0,4).ToString());
		_coolDownEffectFactor.z = 0;
		coolDownEffect.localScale = _coolDownEffectFactor;
		_mycol.enabled = true;
	}
	
	public void CoolDownSpeedUp(){
		if(_status == Status.CoolDown){
			// The timer drains 100 times as fast, so with 8 s left the cooldown ends in 0.08 s.
			_coolDownSpeed = 100f;
		}

	}
	
	public void SetButton(int spriteId, GameObject abilityIn){

		abilityBodyId = spriteId;
		abilityBody.SetActive(true);
		
		_abilitySprite.SetSprite("ability" + abilityBodyId.ToString());
		_boundaryBody.SetSprite("abilityBox" + Random.Range(0,4).ToString());
		
		ability = abilityIn;
		// The prefab must carry an Ability component, and its cooldown length becomes this slot's
		// cooldown.
		coolDownTime = ability.GetComponent<Ability>().coolDownTime;
		_coolDownTemp = coolDownTime;
		_coolDownSpeed = 1f;
		
		_isEmpty = false;
		_mycol.enabled = true;
	}
}
