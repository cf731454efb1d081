/*
 * Moves the object along UtilitiesCurves.GetOvale with a phase that wraps at 360. The phase
 * advances 1 unit per second between 50 and 130 and 40 units per second elsewhere.
 */
using UnityEngine;

namespace Graphics
{
    public class Moon : MonoBehaviour
    {
        private float time = 70f;
        private float multipleir = 1f;
        private Vector2 center = new Vector2(0f, -40f);

        void Update()
        {
            time = (time + Time.deltaTime * multipleir) % 360;
            transform.localPosition = UtilitiesCurves.GetOvale(center.x, center.y, 100, 70f, time);
            if (time > 50 && time < 130f)
                multipleir = 1f;
            else
                multipleir = 40f;
        }
    }
}
