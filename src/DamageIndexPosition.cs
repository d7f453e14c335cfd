/*
 * Places two markers once at start, using local positions worked out as fractions of the screen
 * size. Example: at width 1000, indexL.x = (77 - 48 + 32) / 1000 = 0.061.
 */
using UnityEngine;

public class DamageIndexPosition : MonoBehaviour
{
    public Transform indexL;
    public Transform indexR;

    private void Start()
    {
        Vector3 tempV3 = indexL.localPosition;

        tempV3.x = ((0.077f * Screen.width) - 48 + 32) / Screen.width;
        tempV3.y = ((0.55f * Screen.height) - 160 + 64) / Screen.height;

        indexL.localPosition = tempV3;

        tempV3 = indexR.localPosition;

        tempV3.x = ((0.917f * Screen.width) + 48 + 32) / Screen.width;
        tempV3.y = ((0.55f * Screen.height) - 160 + 64) / Screen.height;

        indexR.localPosition = tempV3;
    }

    private void Update()
    {
            
    }
}
