/*
 * Slides a UI image 190 units left over two seconds while fading its alpha toward 0.1, then snaps
 * back and repeats; Awake records the starting position and alpha that every cycle reuses.
 */
using UnityEngine;
using UnityEngine.UI;
using Controller;

public class SwipeHighlight : MonoBehaviour
{
    #region PRIVATE VARIABLES
    private float animMaxTime = 2f;
    private float finalAlpha = .1f;
    #endregion
    #region PRIVATE METHODS
    private RectTransform rt;
    private Image image;

    private float animTime;
    private Vector2 sourcePos;
    private Vector2 destPos;

    private float initialAlpha;
    void Awake()
    {
        rt = GetComponent<RectTransform>();
        image = GetComponent<Image>();
        Debug.Log("rt.localPosition" + rt.localPosition);
        sourcePos = rt.localPosition;
        destPos = new Vector2(rt.localPosition.x - 190f, rt.localPosition.y);
        initialAlpha = image.color.a;
    }

    // Update is called once per frame
    void Update()
    {
        animTime += Time.deltaTime;
        if (animTime >= animMaxTime)
        {
            animTime = animMaxTime;
        }
        rt.localPosition = Vector2.Lerp(sourcePos, destPos, animTime / animMaxTime);
        // Alpha falls linearly with progress; at one second an image starting at 0.5 shows 0.5 -
        // 0.4 * 0.5 = 0.3.
        image.color = new Color(1, 1, 1, initialAlpha - ((initialAlpha - finalAlpha) * animTime / animMaxTime));
        // The reset happens only after the clamped final frame is drawn, so each cycle visibly
        // ends at destPos.
        if(animTime == animMaxTime)
        {
            animTime = 0;
        }

    }
    #endregion
}
