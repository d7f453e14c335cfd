/*
 * Drives a sliding dialogue board. The coroutine ShowBoard slides this object in from x -30 to
 * -5.5 and shows a portrait and text for showTime seconds. It then slides the board back and
 * returns control to the player unless the player is dead. The three-argument ShowBoard shows both
 * text boxes in place without moving, and HideBoard clears them. In ability selection scenes Start
 * also tweens two boards from offset starts to their end positions over 2 seconds.
 */
using UnityEngine;
using System.Collections;

public class StoryBoard : MonoBehaviour {
	
	public	GameObject				portraitBox;
	public	GameObject				textBox;
	
	public	GameObject				board1;
	public	GameObject				board2;
	public	GameObject				textBox2;
	
	public	float					showTime;
	
	public	bool					isThisAbilitySelectionScene	= false;
	
	public	Vector3					startLocationForAbilityBoard1;
	public	Vector3					startLocationForAbilityBoard2;
	
	public 	Vector3					endLocationForAbilityBoard1;
	public 	Vector3					endLocationForAbilityBoard2;
	
	public 	bool					isOnShow;
	
	
	private tk2dTextMesh				_textMesh;
	private tk2dTextMesh				_textMesh2;
	private	tk2dSprite				_portraitSprit;
	private Transform 					_myTransform;
	
	private	readonly	Vector3			_startLocation					= new Vector3(-30f, 5.6f, 5f);
	private readonly	Vector3			_showLocation					= new Vector3(-5.5f, 5.6f, 5f);

	

	// Use this for initialization
	void Start () {
		
		_myTransform = transform;
		
		_textMesh = textBox.GetComponent<tk2dTextMesh>();
		
		_textMesh2 = textBox2.GetComponent<tk2dTextMesh>();
		
		_portraitSprit = portraitBox.GetComponent<tk2dSprite>();
		
		
		if(isThisAbilitySelectionScene){

			
			// TransformPoint treats the start vector as an offset in the board's own space. The
			// tween target is local to the board's parent because islocal is set.
			board1.transform.position = board1.transform.TransformPoint(startLocationForAbilityBoard1);
			board2.transform.position = board2.transform.TransformPoint(startLocationForAbilityBoard2);
			
			iTween.MoveTo(board1, iTween.Hash("position", endLocationForAbilityBoard1, "islocal", true, "time", 2f));
			iTween.MoveTo(board2, iTween.Hash("position", endLocationForAbilityBoard2, "islocal", true, "time", 2f));
			
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
		
	
	}
	
	public IEnumerator ShowBoard(string text, int portraitNum){
	
		board2.SetActive(false);
		
		isOnShow = true;
		
		_myTransform.localPosition = _startLocation;
		
		// The sprite name is "portrait" followed by the number, so a matching sprite must exist.
		_portraitSprit.SetSprite("portrait" + portraitNum);
		
		_textMesh.text = text;
		_textMesh.Commit();
		
		iTween.MoveTo(gameObject, iTween.Hash("position", _showLocation, "islocal", true, "time", 2.2f));
		
		// showTime counts from the start of the 2.2 second slide-in, not from its arrival.
		yield return new WaitForSeconds(showTime);
		
		iTween.MoveTo(gameObject, iTween.Hash("position", _startLocation, "islocal", true, "time", 2.2f));
		
		// Control comes back as soon as the slide-out begins, not when it ends.
		if(!GameManager.GetInstance.myPlayerScript.death){
			GameManager.GetInstance.myPlayerScript.canControl = true;
			GameManager.GetInstance.myPlayerScript.reallyCanControl = true;
		}
		
		isOnShow = false;
	}
	
	/// <summary>
	/// Does not move the board or clear isOnShow. HideBoard resets the flag.
	/// </summary>
	public void ShowBoard(string text, int portraitNum, string text2)
	{
		board2.SetActive(true);
		isOnShow = true;
		_portraitSprit.SetSprite("portrait" + portraitNum);
		
		_textMesh.text = text;
		_textMesh2.text = text2;
		
		_textMesh.Commit();
		_textMesh2.Commit();
	}
	
	
	
	public void HideBoard()
	{
		_textMesh.text = string.Empty;
		_textMesh2.text = string.Empty;
		
		_textMesh.Commit();
		_textMesh2.Commit();
		isOnShow = false;
	}
}
