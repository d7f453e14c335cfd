/*
 * Copies the renderSwitch flag to this object's renderer every frame, so setting the flag shows or
 * hides it.
 */
using UnityEngine;

public class Pointer : MonoBehaviour {

    public bool renderSwitch;
    private Transform myTransform;

	void Start () {
        myTransform = transform;
	}

	void Update(){
        if (renderSwitch) {
            myTransform.renderer.enabled = true;
        }else{
            myTransform.renderer.enabled = false;
        }
    }
}
