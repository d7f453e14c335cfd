/*
 * Plays the explode clip once if sound is on, then removes itself after lifeTime seconds (0.2 by
 * default).
 */
using UnityEngine;

public class ColdJoke : Ability {
    public AudioClip explode;
    public float lifeTime = 0.2f;
    void Start() {
        if (GameManager.GetInstance.soundSwitch) {
            GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
        }
        Destroy(gameObject, lifeTime);
    }

    void Update() {

    }
}
