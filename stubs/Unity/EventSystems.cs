// Stands in for Unity's engine: UnityEngine.EventSystems (UIBehaviour, and EventSystem's check whether a pointer is over the UI).
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable()
        {
            current = this;
        }

        /// <summary>
        /// True when the touch with this finger id lies on the rect of an active, enabled Graphic under a Canvas.
        /// A Graphic's rect is placed on the screen from its root Canvas: the Canvas's local origin is the screen's
        /// centre and one local unit is scaleFactor pixels.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            Vector2? point = null;
            for (int i = 0; i < Input.touchCount; i++)
                if (Input.GetTouch(i).fingerId == pointerId)
                    point = Input.GetTouch(i).position;
            if (point == null)
                return false;
            foreach (Graphic g in FindObjectsOfType<Graphic>())
            {
                RectTransform rt = g.transform as RectTransform;
                Canvas canvas = g.GetComponentInParent<Canvas>();
                if (!g.enabled || rt == null || canvas == null)
                    continue;
                Rect r = rt.rect;
                Vector3 a = Place(canvas, rt.TransformPoint(new Vector3(r.x, r.y, 0f)));
                Vector3 b = Place(canvas, rt.TransformPoint(new Vector3(r.x + r.width, r.yMax, 0f)));
                Vector2 p = point.Value;
                if (p.x >= Mathf.Min(a.x, b.x) && p.x <= Mathf.Max(a.x, b.x) && p.y >= Mathf.Min(a.y, b.y) && p.y <= Mathf.Max(a.y, b.y))
                    return true;
            }
            return false;
        }

        static Vector3 Place(Canvas canvas, Vector3 world)
        {
            Vector3 local = canvas.transform.InverseTransformPoint(world);
            return new Vector3(Screen.width * 0.5f + local.x * canvas.scaleFactor, Screen.height * 0.5f + local.y * canvas.scaleFactor, 0f);
        }
    }
}
