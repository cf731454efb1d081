/*
 * Draws a branching tree of line segments from a prefab and animates their spread. StartFractal
 * must run first: it removes objects tagged line, then instantiates one LineRenderer per segment,
 * depth-first, into lines. Update moves maxThreshold up and down between 0 and 500. Every third
 * frame it recomputes all points with CreateFractalInitial2, which walks the same depth-first
 * order and reuses the stored renderers by index. Both builds must see the same brachNo and
 * brachDepth, or the indices stop matching lines.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Graphics
{
    public class Fractal : MonoBehaviour
    {
        public GameObject line;
        public int brachNo;
        public int brachDepth;
        public bool tree;
        public bool round;
        public float radius;
        private float degree = 90f;
        /// <summary>
        /// Spread of the child angles; it changes by change each frame and overshoots 0 or 500 by
        /// one step before turning.
        /// </summary>
        private float maxThreshold;
        private float change = 0.2f;
        private Transform bgTransform;
        private GameObject fractal;
        private GameObject fractal1;
        private FractalNode node;
        private FractalNode node1;
        private List<GameObject> lines = new List<GameObject>();
        private Vector3[] points = new Vector3[2];
        private Vector3[] points1 = new Vector3[2];
        private int frameDelay;
        private int lineNo;

        public void StartFractal(Transform bgLayer4)
        {
            bgTransform = bgLayer4;
            GameObject[] oldLines = GameObject.FindGameObjectsWithTag("line");
            foreach (GameObject oldLine in oldLines)
            {
                Destroy(oldLine);
            }
            CreateFractalInitial();
        }

        // Update is called once per frame
        void Update()
        {
            maxThreshold += change;
            if (maxThreshold > 500f)
            {
                change *= -1;
            }
            if (maxThreshold < 0f)
            {
                change *= -1;
            }
            frameDelay++;
            if (frameDelay == 3)
            {
                frameDelay = 0;
                CreateFractalInitial2();
            }
        }

        void CreateFractalInitial()
        {
            foreach (GameObject o in lines)
                Destroy(o);
            lines.Clear();

            fractal = Instantiate(line, transform);
            lines.Add(fractal);

            node = new FractalNode();
            node.renderer = fractal.GetComponent<LineRenderer>();
            // The root starts radius below the background's position; it is drawn only when tree
            // is set, but it always fills lines slot 0.
            node.point1 = new Vector2(0f, -radius) + (Vector2)bgTransform.position;
            node.point2 = UtilitiesCurves.GetCircle(0f, -radius, radius, degree) + (Vector2)bgTransform.position;
            node.level = 1;
            node.degree = degree;

            points[0] = node.point1;
            points[1] = node.point2;
            if (tree)
                node.renderer.SetPositions(points);
            CreateFractal(node);
        }

        void CreateFractal(FractalNode parentNode)
        {
            // Each node makes brachNo children, and children recurse while the parent's level is
            // below brachDepth. So lines holds one root plus brachNo^1 through brachNo^brachDepth
            // segments: brachNo 2 and brachDepth 2 give 1 + 2 + 4 = 7.
            for (int i = 0; i < brachNo; i++)
            {
                float deg = 0;
                // Tree mode spreads children evenly over a maxThreshold-wide span starting 90
                // below the parent's degree: brachNo 2, maxThreshold 300 and parent 90 give 100
                // and 200. Round mode uses a span twice as wide starting 180 below. If both flags
                // are set, round wins; if neither is set, every child gets 0.
                if (tree)
                    deg = parentNode.degree - 90f + maxThreshold / (brachNo + 1) * (i + 1);
                if (round)
                    deg = parentNode.degree - 180f + ((maxThreshold * 2) / (brachNo + 1) * (i + 1));

                fractal1 = Instantiate(line, transform);
                lines.Add(fractal1);
                node1 = new FractalNode();
                node1.renderer = fractal1.GetComponent<LineRenderer>();
                node1.point1 = parentNode.point2;
                // The third argument shrinks as radius / sqrt(parent level + 1): radius 4 gives
                // 2.83 under the root and 2.31 one level further down.
                node1.point2 = UtilitiesCurves.GetCircle(parentNode.point2.x, parentNode.point2.y, radius / Mathf.Pow(parentNode.level + 1, 0.5f), deg);
                node1.level = parentNode.level + 1;
                node1.degree = deg;

                points1[0] = node1.point1;
                points1[1] = node1.point2;
                node1.renderer.SetPositions(points1);
                if (parentNode.level < brachDepth)
                {
                    CreateFractal(node1);
                }
            }
        }

        void CreateFractalInitial2()
        {
            lineNo = 0;
            fractal = lines[lineNo];

            node = new FractalNode();
            node.renderer = fractal.GetComponent<LineRenderer>();
            node.point1 = new Vector2(0f, -radius) + (Vector2)bgTransform.position;
            node.point2 = UtilitiesCurves.GetCircle(0f, -radius, radius, degree) + (Vector2)bgTransform.position;
            node.level = 1;
            node.degree = degree;

            points[0] = node.point1;
            points[1] = node.point2;
            if (tree)
                node.renderer.SetPositions(points);
            CreateFractal2(node);
        }

        void CreateFractal2(FractalNode parentNode)
        {
            for (int i = 0; i < brachNo; i++)
            {
                // lineNo is incremented before each child, so it follows the same depth-first
                // order CreateFractal used to fill lines, with the root at 0.
                lineNo++;
                float deg = 0;
                if (tree)
                    deg = parentNode.degree - 90f + maxThreshold / (brachNo + 1) * (i + 1);
                if (round)
                    deg = parentNode.degree - 180f + ((maxThreshold * 2) / (brachNo + 1) * (i + 1));

                fractal1 = lines[lineNo];
                node1 = new FractalNode();
                node1.renderer = fractal1.GetComponent<LineRenderer>();
                node1.point1 = parentNode.point2;
                node1.point2 = UtilitiesCurves.GetCircle(parentNode.point2.x, parentNode.point2.y, radius / Mathf.Pow(parentNode.level + 1, 0.5f), deg);
                node1.level = parentNode.level + 1;
                node1.degree = deg;

                points1[0] = node1.point1;
                points1[1] = node1.point2;
                node1.renderer.SetPositions(points1);
                if (parentNode.level < brachDepth)
                {
                    CreateFractal2(node1);
                }
            }
        }
    }

    /// <summary>
    /// One segment during a build: its renderer, both endpoints, its depth with the root at 1, and
    /// the degree its children start from.
    /// </summary>
    public class FractalNode
    {
        public LineRenderer renderer;
        public Vector2 point1;
        public Vector2 point2;
        public int level;
        public float degree;
    }
}
