/*
 * Animates a UI element as a repeating flash: after a random 0–4 s start, it grows to a square,
 * spins briefly, shrinks to nothing, waits 4 s and grows again. Awake picks the peak size and
 * starts the delay coroutine, and Update then steps through states 0 to 3. State -1 keeps Update
 * idle until StartEffect sets it to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlashLight : MonoBehaviour
{
    public bool specialFlash;

    RectTransform flash;

    float sizeIndex = 0;
    float rotationIndex = 0;

    float delay;

    float maxGrowth;

    int state = -1;

    private void Awake()
    {
        flash = GetComponent<RectTransform>();
        flash.sizeDelta = new Vector2(0, 0);

        // Peak size is in units of 100 px, so a special flash reaches 300 px and the others
        // 120–160 px. At 3 units per second, a peak of 1.5 is reached in 0.5 s.
        if (specialFlash)
        {
            maxGrowth = 3;
        }
        else
        {
            maxGrowth = Random.Range(1.2f, 1.6f);
        }

        StartCoroutine(StartEffect());
    }
    IEnumerator StartEffect()
    {
        yield return new WaitForSeconds(Random.Range(0f, 4f));
        state = 0;
    }
    void Update()
    {
        // Grow
        if (state == 0)
        {
            sizeIndex += Time.deltaTime * 3;
            flash.sizeDelta = new Vector2(sizeIndex * 100, sizeIndex * 100);
            if (sizeIndex >= maxGrowth)
            {
                sizeIndex = maxGrowth;
                state = 1;
            }
        }
        // Turn
        else if (state == 1)
        {
            rotationIndex += Time.deltaTime;
            flash.Rotate(new Vector3(0, 0, 10));

            if (rotationIndex >= 0.5)
            {
                rotationIndex = 0;
                state = 2;
            }
        }
        // Shrink
        else if (state == 2)
        {
            sizeIndex -= Time.deltaTime * 3;
            flash.sizeDelta = new Vector2(sizeIndex * 100, sizeIndex * 100);
            if (sizeIndex <= 0)
            {
                sizeIndex = 0;
                state = 3;
            }
        }
        // Delay
        else if (state == 3)
        {
            delay += Time.deltaTime;
            if(delay >= 4f)
            {
                delay = 0;
                state = 0;
            }
        }
    }
}
