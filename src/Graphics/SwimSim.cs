/*
 * Swims a sprite toward targetPosition in local space with a pulsing, stroke-like motion, and
 * destroys it within 5 units of the target. StartAnim sets a start delay, a random size, a speed
 * and fade derived from that size, and turns the sprite toward the target. Until StartAnim runs,
 * speedX is zero, so MoveTowards leaves the sprite where it is.
 */
using UnityEngine;

namespace Graphics
{
    public class SwimSim : MonoBehaviour
    {
        public Vector2 targetPosition;

        float time;

        TrailRenderer tr;

        float speedX;
        float colorX;

        float delay;
        float delayTime;

        Vector3 initialScaleVector;

        public void StartAnim()
        {
            delay = Random.Range(0f, 0.5f);

            float scale = Random.Range(0.6f, 1f);

            // Smaller sprites move faster and fade more. Scale 0.8 gives speedX 1.25 and colorX
            // 1.5625, so the sprite's alpha is divided by about 1.56.
            speedX = 1 / scale;
            colorX = 1 / (scale * scale);

            transform.localScale = new Vector3(scale, scale, scale);

            // Rotates the sprite's right axis to point from its local position toward the target.
            transform.rotation = Quaternion.FromToRotation(Vector3.right, targetPosition - (Vector2)transform.localPosition);

            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, GetComponent<SpriteRenderer>().color.a / colorX);

            tr = GetComponent<TrailRenderer>();

            if (tr != null)
            {
                // The trail starts three times as wide as the sprite and narrows to its width.
                tr.startWidth = transform.localScale.x * 3;
                tr.endWidth = transform.localScale.x;
                tr.startColor = new Color(1f, 1f, 1f, tr.startColor.a / colorX);
            }

            // Stores the starting x scale for both x and y with z 1, so each cycle resets to this
            // shape.
            initialScaleVector = new Vector3(transform.localScale.x, transform.localScale.x, 1);
        }

        void Update()
        {
            delayTime += Time.deltaTime;

            if (delayTime > delay)
            {
                time += Time.deltaTime;

                // Base drift per frame is 0.07 × speedX units, not scaled by frame time.
                transform.localPosition = Vector2.MoveTowards(transform.localPosition, targetPosition, 0.07f * speedX);

                // Four-second stroke cycle: before 2 s the sprite narrows along x; from 2 to 2.3 s
                // it stretches and dashes an extra 0.2 × speedX per frame; from 2.3 to 4 s it
                // keeps stretching with a 0.1 × speedX boost. After that the x scale snaps back
                // and the cycle restarts.
                if (time > 4f)
                {
                    transform.localScale = initialScaleVector;
                    time = 0f;
                }
                else if (time > 2.3f)
                {
                    transform.localScale = new Vector3(transform.localScale.x + 0.005f / speedX, transform.localScale.y, transform.localScale.z);
                    transform.localPosition = Vector2.MoveTowards(transform.localPosition, targetPosition, 0.1f * speedX);
                }
                else if (time > 2f)
                {
                    transform.localScale = new Vector3(transform.localScale.x + 0.005f / speedX, transform.localScale.y, transform.localScale.z);
                    transform.localPosition = Vector2.MoveTowards(transform.localPosition, targetPosition, 0.2f * speedX);
                }
                else
                {
                    transform.localScale = new Vector3(transform.localScale.x - 0.005f / speedX, transform.localScale.y, transform.localScale.z);
                }

                // Distance is measured from the world position to targetPosition.
                if (Vector2.Distance(transform.position, targetPosition) < 5f)
                    Destroy(gameObject);
            }
        }
    }
}
