/*
 * Keeps a saved sound on/off setting in step across the PlayerPrefs key "soundSwitch",
 * GameManager's soundSwitch flag and the soundCross object, which is active only while sound is
 * off. Awake loads the setting, and SwitchOnAndOff flips all three together.
 */
using UnityEngine;

public class SoundSwitch : MonoBehaviour {

	public GameObject soundCross;

	private int _mySoundSwitch;

	void Awake() {

		if (PlayerPrefs.HasKey ("soundSwitch")) {
			
			if (PlayerPrefs.GetInt ("soundSwitch") == 1) {
				
				GameManager.GetInstance.soundSwitch = true;
				soundCross.SetActive (false);

			} else {

				GameManager.GetInstance.soundSwitch = false;	
				soundCross.SetActive (true);

			}
				
		} else {
			
			GameManager.GetInstance.soundSwitch = true;
			soundCross.SetActive (false);
			// First run: sound defaults to on, and saving 1 makes later launches read the stored
			// value.
			PlayerPrefs.SetInt ("soundSwitch", 1);

		}

	}

	void Update () {

	}

	public void SwitchOnAndOff() {

		if (GameManager.GetInstance.soundSwitch == true) {

			GameManager.GetInstance.soundSwitch = false;
			soundCross.SetActive (true);
			PlayerPrefs.SetInt ("soundSwitch", 0);

		} else {
			
			GameManager.GetInstance.soundSwitch = true;
			soundCross.SetActive (false);
			PlayerPrefs.SetInt ("soundSwitch", 1);

		}

	}

}
