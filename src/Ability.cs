/*
 * Base component that gives derived abilities a public cooldown duration.
 */
using UnityEngine;

public class Ability : MonoBehaviour {
	public float coolDownTime;
}
