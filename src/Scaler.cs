/*
 * Sets a uniform scale at wake from the screen height: 1080 pixels halves to 540, and 540/160
 * truncates to 3, so the scale becomes 3.
 */
using UnityEngine;

public class Scaler : MonoBehaviour
{
    public bool fixedYPosition;
    public bool fixedXPosition;
    public bool fixedYPositionByPercentage;
    public float percentage = 0.3f;
    void Awake()
    {
        Vector3 oldScale = gameObject.transform.localScale;
        float height = Screen.height  / 2;
        int scaleFactor = (int)(height / 160f);
        print(oldScale);
        gameObject.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
    }
}
