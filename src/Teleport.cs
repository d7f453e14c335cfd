using UnityEngine;

public class Teleport : Ability
{
    public float waitSeconds;
    public float lifeTime;
    private Transform _myTransform;
    private Transform _playerTransform;
    private Vector3 _target;
    private bool _hasTeleported;
    private float _scaleIndex;
    public AudioClip explode;
    // Use this for initialization
    void Start()
    {
        _myTransform = transform;
        _playerTransform = GameManager.GetInstance.myPlayerTransform;
        // Parented to the player so the effect follows the player until the jump.
        _myTransform.parent = _playerTransform;
    }

    // Update is called once per frame
    void Update()
    {
        waitSeconds -= Time.deltaTime;
        // Shrinking starts half a second before the jump; it runs every frame, so the player
        // scales by 0.9 per frame.
        if (waitSeconds <= 0.5f && _hasTeleported == false)
        {
            
            _playerTransform.localScale *= 0.9f;
            if (waitSeconds < 0f)
            {
                _target = new Vector3(Random.Range(-40f, 40f), Random.Range(-27f, 27f), 0);
                // If the random spot overlaps any collider within radius 2, no jump happens; a new
                // spot is tried next frame while the player keeps shrinking. The sound plays once,
                // with the jump.
                if (!Physics.CheckSphere(_target, 2.0f))
                {
                    if (GameManager.GetInstance.soundSwitch)
                    {
                        GameManager.GetInstance.soundGenerator.PlayOneShot(explode);
                    }
                    TeleportPlayer();
                }
            }
            
        }
    }

    void TeleportPlayer()
    {
        
        _playerTransform.position = _target;
        _hasTeleported = true;
        _playerTransform.localScale = Vector3.one;
        Destroy(gameObject);
    }

    /// <summary>
    /// Restores player scale if this object goes away before the jump finishes.
    /// </summary>
    private void OnDisable()
    {
        _playerTransform.localScale = Vector3.one;
    }

}
