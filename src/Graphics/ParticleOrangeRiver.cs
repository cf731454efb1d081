/*
 * Drifts an orange trail particle down from y 60 in a sine wave, starting in a random band left or
 * right of centre. It destroys itself once its scaled clock passes 50.
 */
using UnityEngine;

namespace Graphics
{
    public class ParticleOrangeRiver : MonoBehaviour
    {
        float time;
        float timePhase;

        float initialX;
        float initialY = 60f;

        private void Awake()
        {
            // Integer ranges give a phase of 0 to 4 radians. Range(0, 2) picks a side evenly, so x
            // starts in -35..-16 or 15..34.
            timePhase = Random.Range(0, 5);

            if (Random.Range(0, 2) == 0)
                initialX = Random.Range(-35, -15);
            else
                initialX = Random.Range(15, 35);

            transform.position = new Vector2(initialX, initialY);

            // randomized alpha
            var alpha = Random.Range(0.2f, 0.3f);

            TrailRenderer tr = GetComponent<TrailRenderer>();
            Gradient gradient = new Gradient();
            GradientColorKey[] gradientColorKeys = new GradientColorKey[3];
            GradientAlphaKey[] gradientAlphaKeys = new GradientAlphaKey[3];

            gradientColorKeys[0] = new GradientColorKey(new Color(254f / 255f, 182f / 255f, 44f / 255f), 0f);
            gradientColorKeys[1] = new GradientColorKey(new Color(254f / 255f, 182f / 255f, 44f / 255f), 0.5f);
            gradientColorKeys[2] = new GradientColorKey(new Color(254f / 255f, 182f / 255f, 44f / 255f), 1f);

            // Alpha rises from 0 at the start of the trail to the random peak in the middle and
            // falls back to 0, so both ends of the trail fade out.
            gradientAlphaKeys[0] = new GradientAlphaKey(0f, 0f);
            gradientAlphaKeys[1] = new GradientAlphaKey(alpha, 0.5f);
            gradientAlphaKeys[2] = new GradientAlphaKey(0f, 1f);

            gradient.SetKeys(gradientColorKeys, gradientAlphaKeys);

            tr.colorGradient = gradient;
        }

        private void Update()
        {
            // The clock runs at three times real time. The particle falls 7 units per clock unit,
            // or 21 per second, and sways ±3 around initialX. At clock 50, about 16.7 real
            // seconds, it is 350 units below its start.
            time += Time.deltaTime * 3f;

            transform.position = new Vector2(initialX + Mathf.Sin(time + timePhase) * 3f, initialY - time * 7f);

            if (time > 50f)
                Destroy(gameObject);
        }
    }
}
