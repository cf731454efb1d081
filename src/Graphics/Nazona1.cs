/*
 * Sweeps the 20 points of a LineRenderer back and forth, each sweep taking speed seconds, by
 * recomputing them from UtilitiesCurves.GetCircle with a phase that moves between 0 and 1. Start
 * must set up the buffer and renderer first; time is public, so the starting phase can be set from
 * outside.
 */
using UnityEngine;

namespace Graphics
{
    public class Nazona1 : MonoBehaviour
    {
        public float degree;
        public float scaler;
        public Vector2 center;
        public float speed;
        private int lrCount = 20;
        private bool rightToLeft = true;
        private LineRenderer lr;
        private Vector3[] lrPoints;
        public float time;
        private Transform tree;

        void Start()
        {
            lrPoints = new Vector3[lrCount];
            lr = GetComponent<LineRenderer>();
            lr.SetPositions(lrPoints);
        }
        void Update()
        {
            if (rightToLeft)
            {
                time += (Time.deltaTime / speed);
                // At either end, the phase is clamped, the direction flips and the frame returns
                // without a redraw.
                if (time >= 1f)
                {
                    time = 1f;
                    rightToLeft = false;
                    return;
                }
                for (int i = 0; i < lrCount; i++)
                {
                    // The fourth argument runs from degree to -degree across the sweep, scaled by
                    // i/20, then offset by 90.
                    lrPoints[i] = UtilitiesCurves.GetCircle(center.x, center.y, i * scaler, ((degree - (time * degree * 2)) * i / lrCount) + 90f);
                    lr.SetPositions(lrPoints);
                }
            }
            else
            {
                time -= (Time.deltaTime / speed);
                if (time <= 0f)
                {
                    time = 0f;
                    rightToLeft = true;
                    return;
                }
                for (int i = 0; i < lrCount; i++)
                {
                    lrPoints[i] = UtilitiesCurves.GetCircle(center.x, center.y, i * scaler, ((degree - (time * degree * 2)) * i / lrCount) + 90f);
                    lr.SetPositions(lrPoints);
                }
            }
        }

    }
}
