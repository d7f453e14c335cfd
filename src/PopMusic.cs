/*
 * Ability subclass whose Start and Update do nothing.
 */
using UnityEngine;

public class PopMusic : Ability {

	void Start () {
        
	}
	
	void Update () {
	
	}
}
