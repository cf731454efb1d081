/*
 * Moves a sprite around an ellipse centred on the origin, with its semi-axes, starting angle,
 * angular speed, size and opacity randomized in Awake. SetNewHomeParams switches to a smaller
 * ellipse placed in local space and masks the sprite. Call it after Awake, because Awake sets the
 * same fields and would overwrite it.
 */
using UnityEngine;

namespace Graphics
{
    public class ParticleNightMars : MonoBehaviour
    {
        public bool isNewHome;

        private float speed;
        private float degree = 0f;

        private float a;
        private float b;

        private void Awake()
        {
            // Integer Random.Range excludes the maximum, so b is 20 to 39 and a is 20 to 59. speed
            // is in degrees added per frame, not per second.
            b = Random.Range(20, 40);
            a = Random.Range(20, 60);
            degree = Random.Range(0, 360);
            speed = Random.Range(0.02f, 0.06f);

            float scale = Random.Range(0.1f, 0.5f);
            transform.localScale = new Vector3(scale, scale, scale);

            // Alpha follows size, so a particle at scale 0.3 is drawn at 0.4 opacity.
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, scale + 0.1f);
        }

        public void SetNewHomeParams()
        {
            isNewHome = true;
            b = Random.Range(8, 15);
            a = Random.Range(10, 20);
            speed = Random.Range(0.03f, 0.07f);

            float scale = Random.Range(0.1f, 0.4f);
            transform.localScale = new Vector3(scale, scale, scale);

            GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        }

        private void Update()
        {
            // degree grows without bound, which the cosine and sine in GetOvale wrap naturally.
            degree += speed;

            if (!isNewHome)
                transform.position = UtilitiesCurves.GetOvale(0f, 0f, a, b, degree);
            else
                transform.localPosition = UtilitiesCurves.GetOvale(0f, 0f, a, b, degree);
        }
    }
}
