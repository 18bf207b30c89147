/*
 * Each frame, moves this UI element so that its rectangle stays inside the screen bounds.
 */
using UnityEngine;

public class UIKeepInScreen : MonoBehaviour 
{
	void Update () 
	{
        RectTransform rect = GetComponent<RectTransform>();
        Rect rectInScreenSpace = rect.rect;
        Vector2 bottomLeft = transform.TransformPoint(rectInScreenSpace.min);
        Vector2 topRight = transform.TransformPoint(rectInScreenSpace.max);
        Vector2 size = topRight - bottomLeft;

        Vector2 minimum = Vector2.zero;
        Vector2 maximum = new Vector2(Screen.width, Screen.height) - size;

        float xMinClamped = Mathf.Clamp(bottomLeft.x, minimum.x, maximum.x);
        float yMinClamped = Mathf.Clamp(bottomLeft.y, minimum.y, maximum.y);

        // The pivot's offset from the bottom-left corner is added back after the corner is
        // clamped; for example, on an 800-wide screen a 200-wide rect with its corner at 700
        // clamps to 600 and shifts left by 100.
        Vector2 offset = (Vector2)transform.position - bottomLeft;

        transform.position = new Vector2(xMinClamped, yMinClamped) + offset ;
    }
}
