/*
 * Draws an expanding, fading ring with a LineRenderer, and is driven by a ParticleGenerator that
 * keeps reusable instances. StartFromGenerator must run first: it stores the generator and the
 * line renderer, hides the line, and picks a duration and a start delay. After the delay, the ring
 * appears at a random offset from the parent's position and grows for maxTime seconds. It is then
 * deactivated and added to the generator's inactive list for reuse, or destroyed when that list
 * already holds more than 25.
 */
using UnityEngine;

namespace Graphics
{
    public class ParticleSmilingPond : MonoBehaviour
    {
        LineRenderer lr;
        Vector3[] linePos = new Vector3[360];

        float centerX;
        float centerY;
        float maxTime;
        float time;
        float delay;

        bool started;

        ParticleGenerator generator;

        bool isNewHome;

        public void StartFromGenerator(ParticleGenerator _generator, bool _isNewHome)
        {
            isNewHome = _isNewHome;
            generator = _generator;
            lr = gameObject.GetComponent<LineRenderer>();

            lr.startColor = new Color(1f, 1f, 1f, 0f);
            lr.endColor = new Color(1f, 1f, 1f, 0f);

            // Integer ranges exclude the top value: maxTime is 3 to 5 seconds, and delay is 2 to
            // 29 seconds, or 1 to 4 for the new-home variant.
            maxTime = Random.Range(3, 6);

            if (!isNewHome)
                delay = Random.Range(2, 30);
            else
                delay = Random.Range(1, 5);
        }

        private void Update()
        {
            time += Time.deltaTime;

            if (time > delay)
            {
                if (!started)
                {
                    started = true;
                    StartEffect();
                }

                if (time > maxTime + delay)
                {
                    // Resetting time restarts the delay countdown if this instance is reactivated
                    // from the generator's list.
                    time = 0f;

                    // When more than 25 inactive rings are already kept, this one is destroyed and
                    // removed from the generator's list; otherwise it is parked inactive for
                    // reuse.
                    if (generator.rainListDeactive.Count > 25)
                    {
                        generator.particlesList.Remove(gameObject);
                        Destroy(gameObject);
                    }
                    else
                    {
                        gameObject.SetActive(false);
                        generator.rainListDeactive.Add(gameObject);
                    }
                }

                // Radius grows one unit per second from 1, and alpha fades from 0.2 at the end of
                // the delay toward 0 as time nears maxTime + delay; only the first 90 points are
                // rewritten, at 4-degree steps.
                for (int i = 0; i < 90; i++)
                {
                    linePos[i] = UtilitiesCurves.GetCircle(centerX + transform.parent.position.x, centerY + transform.parent.position.y, 1f + time - delay, i * 4);

                    lr.startColor = new Color(1f, 1f, 1f, 0.2f - ((time - delay) / maxTime) * 0.2f);
                    lr.endColor = new Color(1f, 1f, 1f, 0.2f - ((time - delay) / maxTime) * 0.2f);
                }

                // The full 360-point array is sent each frame, including the points the loop left
                // untouched.
                lr.SetPositions(linePos);
            }
        }

        void StartEffect()
        {
            lr.startColor = new Color(1f, 1f, 1f, 0.2f);
            lr.endColor = new Color(1f, 1f, 1f, 0.2f);

            if (!isNewHome)
            {
                // The centre offset is -40..39 by -60..59 around the parent, or -10..9 on both
                // axes for the new-home variant.
                centerX = Random.Range(-40, 40);
                centerY = Random.Range(-60, 60);
            }
            else
            {
                centerX = Random.Range(-10, 10);
                centerY = Random.Range(-10, 10);
            }

            // The initial ring uses all 360 points at 1-degree steps with radius 1. Later frames
            // rewrite only the first 90, so points 90 to 359 keep this radius-1 circle.
            for (int i = 0; i < 360; i++)
                linePos[i] = UtilitiesCurves.GetCircle(centerX + transform.parent.position.x, centerY + transform.parent.position.y, 1f, i);

            lr.SetPositions(linePos);
        }
    }
}
