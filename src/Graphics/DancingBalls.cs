/*
 * Animates three child sprites that circle around fixed base points while the parent spins, after
 * a random delay. StartDancing must be called first: it takes the first three children, scales
 * them, fixes their base points around the object's current position and hides them. Update then
 * spins the parent 100 degrees per frame and waits out the delay. It then shows the children at
 * alpha 0.04 and drives them with a shared time value until it has advanced 360 units, when the
 * object is destroyed.
 */
using UnityEngine;

namespace Graphics
{
    public class DancingBalls : MonoBehaviour
    {
        public float radius = 0.3f;
        private bool working = true;
        /// <summary>
        /// Start value of the dance phase; the dance ends at 570, so one run covers 360 units.
        /// </summary>
        private float time = 210f;
        private float maxIdleTime;
        private Transform child1;
        private Transform child2;
        private Transform child3;
        private Vector2 pos1;
        private Vector2 pos2;
        private Vector2 pos3;
        private float restTime;
        private float idleTime;
        private bool idlePassed;

        public void StartDancing(float scale)
        {
            // Delay in seconds before the children appear, drawn once per call between 0 and 8.
            maxIdleTime = Random.Range(0f, 8f);
            child1 = transform.GetChild(0);
            child2 = transform.GetChild(1);
            child3 = transform.GetChild(2);

            child1.localScale = new Vector3(scale, scale);
            child2.localScale = new Vector3(scale, scale);
            child3.localScale = new Vector3(scale, scale);

            // Base points use arguments 30, 150 and 270, each 120 apart, and are taken from the
            // position at call time, so later moves of the object do not shift them.
            pos1 = UtilitiesCurves.GetCircle(transform.position.x, transform.position.y, radius, 30f);
            pos2 = UtilitiesCurves.GetCircle(transform.position.x, transform.position.y, radius, 150f);
            pos3 = UtilitiesCurves.GetCircle(transform.position.x, transform.position.y, radius, 270f);
            Transparent();
        }

        private void Transparent()
        {
            child1.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f, 0f);
            child2.gameObject.GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 0f, 0f);
            child3.gameObject.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 1f, 0f);
        }

        private void UNTransparent()
        {
            child1.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f, 0.04f);
            child2.gameObject.GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 0f, 0.04f);
            child3.gameObject.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 1f, 0.04f);
        }

        // Update is called once per frame
        void Update()
        {
            transform.Rotate(new Vector3(0f, 0f, 100f));
            if (!idlePassed)
            {
                idleTime += Time.deltaTime;
                if (idleTime > maxIdleTime)
                {
                    idlePassed = true;
                    UNTransparent();
                }
                return;
            }
            if (working)
            {
                // Advances 30 units per second, so going from 210 to 570 takes 12 seconds; each
                // child adds its own offset of 0, 120 or 240.
                time += (Time.deltaTime * 30);
                child1.position = UtilitiesCurves.GetCircle(pos1.x, pos1.y, radius, time);
                child2.position = UtilitiesCurves.GetCircle(pos2.x, pos2.y, radius, time + 120f);
                child3.position = UtilitiesCurves.GetCircle(pos3.x, pos3.y, radius, time + 240f);
                if (time >= 570)
                {
                    working = false;
                    Transparent();
                    Destroy(gameObject);
                }
            }
            else
            {
                restTime += Time.deltaTime;
                if (restTime > 10f)
                {
                    time = 210f;
                    restTime = 0f;
                    working = true;
                    UNTransparent();
                }
            }
        }
    }
}
