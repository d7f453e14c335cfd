// Stand-in for 2D Toolkit (tk2d): sprites keep their sprite name, animators their clip, text meshes print on Commit (art is a blank placeholder).
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public string spriteName = "";
	public void SetSprite(string spriteName) { this.spriteName = spriteName; }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public string clip = "";
	public bool playing;
	public void Play() { playing = true; }
	public void Play(string name) { clip = name; playing = true; }
	public void Stop() { playing = false; }
	public void Pause() { playing = false; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public void Commit() { Host.Say(name + ": " + text); }
}

public class tk2dSpriteCollectionData { }
