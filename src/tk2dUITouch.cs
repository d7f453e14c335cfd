/*
 * Touch record that code outside the struct can only read. It is built either by copying a Unity
 * Touch or from explicit values, so that a source other than a touch, with its own finger id, can
 * fill in the same fields.
 */
using UnityEngine;

public struct tk2dUITouch {
	public const int MOUSE_POINTER_FINGER_ID = 9999;
	
  /// <summary>
  /// Calling this() first assigns the auto-property backing fields, which a struct constructor must
  /// do before it can use the private setters.
  /// </summary>
  public tk2dUITouch(TouchPhase phase, int fingerID, Vector2 position, Vector2 deltaPosition, float deltaTime) : this()
  {
		this.phase = phase;
		this.fingerId = fingerID;
		this.position = position;
    this.deltaPosition = deltaPosition;
    this.deltaTime = deltaTime;
  }
  
  public tk2dUITouch(Touch touch) : this()
  {
    this.phase = touch.phase;
    this.fingerId = touch.fingerId;
    this.position = touch.position;
    this.deltaPosition = touch.deltaPosition;
    this.deltaTime = touch.deltaTime;
  }
  
  public TouchPhase phase { get; private set; }
  public int fingerId { get; private set; }
  public Vector2 position { get; private set; }
	public Vector2 deltaPosition { get; private set; }
	public float deltaTime { get; private set; }

	public override string ToString()
	{
		// Gives all five fields comma-separated, in declaration order.
		return phase.ToString() + "," + fingerId + "," + position + "," + deltaPosition + "," + deltaTime;
	}
}
