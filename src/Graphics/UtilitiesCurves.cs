/*
 * Converts between degrees and radians and returns points on a circle or an axis-aligned ellipse.
 * Each point comes from a centre, one or two radii, and an angle in degrees measured from the
 * positive x axis.
 */
using UnityEngine;

namespace Graphics
{
    // This class brings utilities for curve description
    public static class UtilitiesCurves
    {
        public static float DegreeToRadian(float angle)
        {
            return (Mathf.PI * angle) / 180.0f;
        }

        public static float RadianToDegree(float angle)
        {
            return angle * (180.0f / Mathf.PI);
        }

        public static Vector2 GetCircle(float centerX, float centerY, float radius, float degree)
        {
            return new Vector2(centerX + radius * Mathf.Cos(DegreeToRadian(degree)), centerY + radius * Mathf.Sin(DegreeToRadian(degree)));
        }

        public static Vector2 GetOvale(float centerX, float centerY, float radiusA, float radiusB, float degree)
        {
            // Example: centre (0, 0), radii 20 and 10 at 90 degrees gives about (0, 10); at 0
            // degrees it gives (20, 0).
            return new Vector2(centerX + radiusA * Mathf.Cos(DegreeToRadian(degree)), centerY + radiusB * Mathf.Sin(DegreeToRadian(degree)));
        }
    }
}
