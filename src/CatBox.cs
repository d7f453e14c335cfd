/*
 * A timed heal pickup. On Start it rolls a random heal amount, bobs its body in a ping-pong loop,
 * and grows in with its collider off. At full size the collider turns on. When the player touches
 * it, it spawns a Note carrying the heal amount, shrinks, and is destroyed 2 seconds later. If it
 * is not picked up, it is destroyed after lifeTime seconds.
 */
using UnityEngine;

public class CatBox : MonoBehaviour
{
	public float healPoint = 30.0f;
	public float lifeTime = 60.0f;
	
	public Transform note;
	public GameObject body;
	public GameObject halo;
	public Vector3 bodyMovement = new Vector3(0.0f,0.7f,-1.5f);
	
	private enum Status
	{
		Start, Normal, Triggered
	}
	private Status _myStatus;
	private Note _noteScript;
	private float _scaleIndex;
	
	void Start()
	{
		_scaleIndex = body.transform.localScale.x;
		_myStatus = Status.Start;
		Destroy(gameObject, lifeTime);
		// Scales the heal by a factor from 0.2 to 2 and rounds it up. For example, 30*0.73 is
		// 21.9, which becomes 22, so the heal falls between 6 and 60.
		healPoint *= Random.Range(0.2f,2.0f);
		healPoint = Mathf.Ceil(healPoint);
		
		collider.enabled = false;
		iTween.MoveTo(body, iTween.Hash("position", bodyMovement, "time", 1.0f, "looptype", iTween.LoopType.pingPong,"islocal",true));
	}
	
	void Update() 
	{		
		switch(_myStatus)
		{
			case Status.Normal:
				break;
			case Status.Triggered:
				// Shrinks by 20% each frame until the delayed Destroy removes the box.
				body.transform.localScale *= 0.8f;
				break;
			case Status.Start:
				// Grows by 20% each frame, for example 0.5, then 0.6, then 0.72, capped at 1. The
				// body needs a positive starting scale to ever reach 1.
				_scaleIndex *= 1.2f;
				if(_scaleIndex >= 1.0f)
				{
					_myStatus = Status.Normal;
					collider.enabled = true;
				}
				_scaleIndex = Mathf.Min(_scaleIndex,1.0f);
				body.transform.localScale = Vector3.one * _scaleIndex;
				halo.transform.localScale = Vector3.one * _scaleIndex;
				break;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Matches the player by object name.
		if(other.name == "Player")
		{
			_myStatus = Status.Triggered;
			Transform tempObject = Instantiate(note,Vector3.zero,Quaternion.identity) as Transform;
			_noteScript = tempObject.GetComponent<Note>();
			_noteScript.healPoint = healPoint;
			collider.enabled = false;
			halo.SetActive(false);
			Destroy(gameObject, 2.0f);
		}
	}
}
