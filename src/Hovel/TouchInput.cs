/*
 * Turns left mouse button presses into touch events on this object. Update polls the button each
 * frame and calls StartTouch, UpdateTouch or EndTouch, and each of them goes through
 * UpdatePosition. UpdatePosition raycasts from the main camera through the mouse and passes the
 * hit point's x and y to a callback once the UI and collider checks pass. The shared currentTouch
 * is created at the start, refreshed with drag angle, distance and timing on each update, and
 * handed to the ended event. isMouseDown keeps these calls in the order start, updates, end.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Hovel
{
    [System.Serializable]
    public class Touch
    {
        public Vector3 position;
        public Vector3 deltaPosition;
        public Vector3 startPosition;
        public Vector3 eulerAngles;

        public float distance;
        public float time;
        public float startTime;
        public float deltaTime;
    }

    [System.Serializable]
    public class TouchEvent : UnityEvent<Touch>
    {
    }

    public class TouchInput : MonoBehaviour
    {
        public bool allowOverUIElements;

        /// <summary>
        /// Upper bound for Touch.distance, which is the drag length divided by 3.
        /// </summary>
        public float maxDistance = 100;

        public TouchEvent touchStarted;
        public TouchEvent touchUpdated;
        public TouchEvent touchEnded;
        public Touch currentTouch;

        /// <summary>
        /// Set only when a touch has really started, so a press that missed the collider never
        /// leads to updates or an end event.
        /// </summary>
        bool isMouseDown;

        void StartTouch()
        {
            // A touch starts only when the ray hits this object's own collider; if it misses,
            // the press is ignored until it is released.
            UpdatePosition(false, (float x, float y) =>
            {
                isMouseDown = true;
                currentTouch = new Touch();
                currentTouch.startPosition = new Vector2(x, y);
                currentTouch.startTime = Time.realtimeSinceStartup;
                touchStarted.Invoke(currentTouch);
            });
        }

        void EndTouch()
        {
            isMouseDown = false;
            // Passing true skips the collider match, so the end fires even when the pointer has
            // left the object, but only if the UI check passes.
            UpdatePosition(true, (float x, float y) =>
            {
                touchEnded.Invoke(currentTouch);
            });
        }

        void UpdateTouch()
        {
            UpdatePosition(false, (float x, float y) =>
            {
                Vector2 diff = new Vector2(x, y);
                // Points from the current hit back to the start. For a start of (0,0) and a hit of
                // (3,-4), direction is (-3,4), the angle is about 126.9 degrees and gets clamped
                // to 90, and distance is 5/3, about 1.67.
                Vector2 direction = (Vector2)currentTouch.startPosition - diff;

                float angle = Mathf.Atan2(direction.y, direction.x);
                angle = angle * 180 / Mathf.PI;

                angle = Mathf.Clamp(angle, -90, 90);

                currentTouch.eulerAngles = new Vector3(0, 0, angle);

                float distance = 0;

                distance = direction.magnitude / 3;
                distance = Mathf.Clamp(distance, 0, maxDistance);

                currentTouch.position = diff;
                currentTouch.distance = distance;
                // Uses the time stored by the previous update before overwriting it. On the first
                // update time is still 0, so deltaTime is the whole time since the start.
                currentTouch.deltaTime = Time.realtimeSinceStartup - currentTouch.startTime - currentTouch.time;
                currentTouch.time = Time.realtimeSinceStartup - currentTouch.startTime;
                currentTouch.deltaPosition = direction;

                touchUpdated.Invoke(currentTouch);
            });
        }

        void UpdatePosition(bool ignoreColliders, System.Action<float, float> onHit)
        {
            float x = 0;
            float y = 0;

            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // On a miss, x and y stay 0 and hit.collider stays null.
            if (Physics.Raycast(ray, out hit, 1000.0f))
            {
                x = hit.point.x;
                y = hit.point.y;
            }

            bool pointerOverUI = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();

            Collider collider = GetComponent<Collider>();

            // Same as allowOverUIElements || !pointerOverUI.
            if (allowOverUIElements || (!allowOverUIElements && !pointerOverUI))
            {
                if (ignoreColliders || collider == hit.collider)
                {
                    onHit(x, y);
                }
            }
        }

        void Update()
        {
            if (!isMouseDown && Input.GetMouseButtonDown(0))
            {
                StartTouch();
            }
            else if (isMouseDown && Input.GetMouseButton(0))
            {
                UpdateTouch();
            }
            else if (isMouseDown && Input.GetMouseButtonUp(0))
            {
                EndTouch();
            }
            else if (isMouseDown)
            {
                EndTouch();
            }
        }
    }
}
