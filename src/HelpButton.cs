/*
 * Sets up one help entry. It gives the entry a random frame from "helpBox1" to "helpBox5", since
 * integer Random.Range(1, 6) yields 1 to 5. If helpList[helpButtonId] is 1, it shows the enemy and
 * enables the collider. Otherwise it shows the question mark and disables the collider, so the
 * entry cannot be tapped.
 */
using UnityEngine;

public class HelpButton : MonoBehaviour
{
    public int helpButtonId;

    public GameObject boundary;

    public string text1;
    public string text2;

    public GameObject help;
    public GameObject enemy;
    public GameObject helpQuestion;

    private tk2dSprite _boundarySprite;

    private void Start()
    {
        _boundarySprite = boundary.GetComponent<tk2dSprite>();

        int tempInt = Random.Range(1, 6);

        _boundarySprite.SetSprite("helpBox" + tempInt);

        Collider tempCol = GetComponent<Collider>();
	
        if (GameManager.GetInstance.helpList[helpButtonId] == 1)
        {
            enemy.SetActive(true);
            helpQuestion.SetActive(false);
            tempCol.enabled = true;
        }
        else
        {
            enemy.SetActive(false);
            helpQuestion.SetActive(true);
            tempCol.enabled = false;
        }
    }

    private void Update()
    {
            
    }
}
