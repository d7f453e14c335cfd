/*
 * Shows its level's saved high score. It checks levelUnlocked, which LevelSelection fills in Awake
 * before any Start runs, to either hide the cover or show it with an empty box sprite.
 */
using UnityEngine;

public class LevelSelectionButton : MonoBehaviour {
	
	public int buttonIndex;
	public tk2dSprite buttonBoundary;
	public GameObject cover;
	public tk2dTextMesh scoreText;
	
	public string levelDescription;
	public string unlockCondition;

	// Use this for initialization
	void Start () {
		
		scoreText.text = "HighScore:\n " + GameManager.GetInstance.highScore[buttonIndex].ToString();
		scoreText.Commit();
		
		if(GameManager.GetInstance.levelUnlocked[buttonIndex] == 1)
		{
			cover.SetActive(false);
			
			// Integer Random.Range excludes the upper bound, so one of four sprites, suffixed 0 to
			// 3, is picked.
			buttonBoundary.SetSprite("abilityBox" + Random.Range(0, 4) );
			
		}
		else{
			
			cover.SetActive(true);
			
			buttonBoundary.SetSprite("abilityBoxEmpty");
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
