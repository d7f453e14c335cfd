/*
 * One ability slot card. SetButton with a negative id empties it, hides the ability sprite and
 * disables the collider, so taps pass through. A non-negative id shows sprite "ability" + id,
 * picks a random frame "abilityBox0" to "abilityBox3" (the integer Random.Range excludes 4) and
 * enables the collider. Awake applies the inspector value of abilityId.
 */
using UnityEngine;

public class AbilityShowCase : MonoBehaviour {

    public int buttonId;
    public int abilityId = -1;

    public GameObject boundary;
    private tk2dSprite _boundaryBody;

    public GameObject abilityBody;
    private tk2dSprite _abilitySprite;

    private Collider _mycol;

    private void Awake()
    {
        _boundaryBody = boundary.GetComponent<tk2dSprite>();
        _abilitySprite = abilityBody.GetComponent<tk2dSprite>();

        _boundaryBody.SetSprite("abilityBoxEmpty");

        _mycol = GetComponent<Collider>();
        _mycol.enabled = false;

        abilityBody.SetActive(false);

        SetButton(abilityId);
    }

    private void Update()
    {
            
    }

    public void SetButton(int spriteId)
    {
        if (spriteId < 0)
        {
            abilityId = -1;

            abilityBody.SetActive(false);

            _boundaryBody.SetSprite("abilityBoxEmpty");

            _mycol.enabled = false;
        }
        else
        {
            abilityId = spriteId;

            abilityBody.SetActive(true);
        
            _abilitySprite.SetSprite("ability" + abilityId);

            _boundaryBody.SetSprite("abilityBox" + Random.Range(0, 4));

            _mycol.enabled = true;
        }
    }
}
