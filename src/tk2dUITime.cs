/*
 * Gives UI code a frame delta that does not depend on the game's time scale.
 */
using UnityEngine;

public static class tk2dUITime {
  private static double lastRealTime;
  private static float _deltaTime = 1.0f / 60.0f;
  
	public static float deltaTime {
		get { return _deltaTime; }
	}
	
  public static void Init() {
    lastRealTime = Time.realtimeSinceStartup;
    _deltaTime = Time.maximumDeltaTime;
  }
  
  public static void Update() {
    double rt = Time.realtimeSinceStartup;
    // Near zero scale the real elapsed time is used, capped at 0.0667; otherwise dividing by the
    // scale undoes it, so 0.01 at scale 0.5 gives 0.02.
    if (Time.timeScale < 0.001f) {
      _deltaTime = Mathf.Min(0.066666666f, (float)(rt - lastRealTime));
    }
    else {
      _deltaTime = Time.deltaTime / Time.timeScale;
    }
    lastRealTime = rt;
  }
}
