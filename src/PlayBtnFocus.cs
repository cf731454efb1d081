/*
 * Pulses a button highlight image: after a 2 s wait it plays three 1.5 s pulses in which the image
 * grows and fades, then hides for 2 s and repeats. isInitial, isDelay and animCount select the
 * phase inside Update. Every pulse after the first restarts from scale one at 0.6 alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayBtnFocus : MonoBehaviour
{
    float animTime;
    float delayTime;
    float initialDelayTime;
    bool isInitial = true;
    bool isDelay;
    RectTransform rt;
    Image image;
    int animCount;

    Color transparent = new Color(1, 1, 1, 0);
    Color semiTransparent = new Color(1, 1, 1, 0.6f);
    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        image = GetComponent<Image>();
    }
    private void Update()
    {
        if (isInitial)
        {
            initialDelayTime += Time.deltaTime;
            if (initialDelayTime > 2f)
            {
                isInitial = false;
            }
        }
        else
        {
            if (!isDelay)
            {
                animTime += Time.deltaTime;
                if (animTime > 1.5f)
                {
                    // The image is cleared at the end of every pulse, and it stays clear through
                    // the pause after the last one.
                    image.color = transparent;
                    animTime = 0;
                    animCount++;
                    // animCount reaches 3 when the third pulse finishes, which switches to the
                    // hidden pause instead of setting up a fourth pulse.
                    if (animCount > 2)
                    {
                        isDelay = true;
                    }
                    else
                    {
                        rt.localScale = Vector3.one;
                        image.color = semiTransparent;
                    }
                }
                else
                {
                    // Steps per second, so a 1.5 s pulse raises scale by about 0.63 and lowers
                    // alpha by 0.9 at any frame rate.
                    rt.localScale = new Vector3(rt.localScale.x + 0.42f * Time.deltaTime, rt.localScale.y + 0.42f * Time.deltaTime, 1);
                    image.color = new Color(1, 1, 1, image.color.a - 0.6f * Time.deltaTime);
                }
            }
            else
            {
                delayTime += Time.deltaTime;
                // Restoring scale, alpha and the count makes each cycle start the same way.
                if (delayTime > 2f)
                {
                    rt.localScale = Vector3.one;
                    image.color = semiTransparent;
                    animCount = 0;
                    delayTime = 0;
                    isDelay = false;
                }
            }


        }

    }
}
