/*
 * Runs the end-of-level panel. It slides to local position (0,0,2) over 2 seconds and shows the
 * score and comment through SetText. A touch on Exit or Restart fades out, waits, resets
 * GameManager, and then loads the opening scene or reloads the current level.
 */
using UnityEngine;
using System.Collections;

public class EndBox: MonoBehaviour 
{
	public GameObject fade;
	public string currentLevel;
	public string openingScene;
	
	public tk2dTextMesh scoreText;
	public tk2dTextMesh commentText;
	
	private bool _hasExit;
	private GameObject _joyStick;
	private readonly LayerMask _buttonLayer = 1 << 18;
	private readonly Vector3 _endLocation = new Vector3(0.0f,0.0f,2.0f);
	
	void Start () 
	{
		currentLevel = Application.loadedLevelName;
		_joyStick = GameObject.Find("MyJoyStick");
		
		iTween.MoveTo(gameObject,iTween.Hash("position",_endLocation,"islocal",true,"time",2.0f));
	}
	
	void Update()
	{
		if(_hasExit)
		{
			return;
		}
		if(Input.touchCount > 0)
		{
			// Only the first touch is checked.
			Touch touch = Input.touches[0];
			if(touch.phase == TouchPhase.Began)
			{
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
			
				if (Physics.Raycast (ray, out hit, 10, _buttonLayer))
				{
					if(hit.transform.name == "Exit")
					{
						StartCoroutine(Exit(openingScene));
					}
					else if(hit.transform.name == "Restart")
					{
						StartCoroutine(Exit(currentLevel));
					}
				}	
			}
		}
	}
	
	/// <summary>
	/// tk2d text meshes show changed text only after Commit.
	/// </summary>
	public void SetText(string score,string comments)
	{
		scoreText.text = score;
		scoreText.Commit();
		commentText.text = comments;
		commentText.Commit();
	}
	
	IEnumerator Exit(string nextScene)
	{
		_hasExit = true;
		
		_joyStick.SetActive(false);
		Instantiate(fade);
		
		// WaitForSeconds runs on scaled time, so it counts down only while Time.timeScale is above
		// 0. The scale is restored to 1 after the wait.
		yield return new WaitForSeconds(0.9f);
		
		Time.timeScale = 1;
		
		// Clears the per-level state held by the singleton, which lives on across scene loads
		// because it is a plain object kept in a static field.
		GameManager.GetInstance.ResetVariables();
		
		Application.LoadLevel(nextScene);
	}
}
