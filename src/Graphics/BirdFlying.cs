/*
 * Each frame recomputes the 10 points of a LineRenderer from UtilitiesCurves.GetCircle, using a
 * phase that moves from 0 to 1 and back, while center steps toward target and scaler slowly grows.
 * Start must allocate the point buffer and fetch the LineRenderer before Update writes to them.
 * When right is false, every point is mirrored across center.x. The object destroys itself once
 * center is within 2 units of target.
 */
using UnityEngine;

namespace Graphics
{
    public class BirdFlying : MonoBehaviour
    {
        public bool right;
        public float degree;
        public float scaler;
        public Vector2 center;
        public Vector2 target;
        private int lrCount = 10;
        private LineRenderer lr;
        private bool upToDown = true;
        private Vector3[] lrPoints;
        /// <summary>
        /// Phase in 0..1; it rises over 1.2 seconds and falls over 1 second.
        /// </summary>
        private float time;

        void Start()
        {
            lrPoints = new Vector3[lrCount];
            lr = GetComponent<LineRenderer>();
            lr.SetPositions(lrPoints);
        }
        Vector2 circlePoint;
        // Update is called once per frame
        void Update()
        {
            if (upToDown)
            {
                time += (Time.deltaTime / 1.2f);
                // On the frame the phase reaches an end, it is clamped and the direction flips
                // without a redraw, so the line keeps the previous frame's points.
                if (time >= 1f)
                {
                    time = 1f;
                    upToDown = false;
                }
                else
                {
                    if (right)
                        for (int i = 0; i < lrCount; i++)
                        {
                            // The fourth argument runs from degree at phase 0 to -degree at phase
                            // 1, scaled by i/10. With degree 30 and phase 0, point 9 gets 27; at
                            // phase 0.5, every point gets 0.
                            lrPoints[i] = UtilitiesCurves.GetCircle(center.x, center.y, i * scaler, ((degree - (time * degree * 2)) * i / lrCount));
                        }
                    else
                        for (int i = 0; i < lrCount; i++)
                        {
                            circlePoint = UtilitiesCurves.GetCircle(center.x, center.y, i * scaler, ((degree - (time * degree * 2)) * i / lrCount));
                            // Mirrors across center.x: the x equals 2 * center.x - circlePoint.x.
                            lrPoints[i] = new Vector3(circlePoint.x - 2 * (circlePoint.x - center.x), circlePoint.y);
                        }
                    lr.SetPositions(lrPoints);
                }
            }
            else
            {
                time -= Time.deltaTime;
                if (time <= 0f)
                {
                    time = 0f;
                    upToDown = true;
                }
                else
                {
                    if (right)
                        for (int i = 0; i < lrCount; i++)
                        {
                            lrPoints[i] = UtilitiesCurves.GetCircle(center.x, center.y, i * scaler, ((degree - (time * degree * 2)) * i / lrCount));
                        }
                    else
                        for (int i = 0; i < lrCount; i++)
                        {
                            circlePoint = UtilitiesCurves.GetCircle(center.x, center.y, i * scaler, ((degree - (time * degree * 2)) * i / lrCount));
                            lrPoints[i] = new Vector3(circlePoint.x - 2 * (circlePoint.x - center.x), circlePoint.y);
                        }
                    lr.SetPositions(lrPoints);
                }
            }
            // Center moves a fixed 0.05 units and scaler grows a fixed step per frame, not per
            // second, so the speed depends on frame rate.
            center = Vector2.MoveTowards(center, target, 0.05f);
            scaler += 0.00012f;
            if (Vector2.Distance(center, target) < 2f)
            {
                Destroy(gameObject);
            }
        }
    }
}
