/*
 * Turns a drag across this UI rectangle into an aim line and a launch. The drag start and current
 * points are projected into world space on the rectangle, drawn with Line and sent to PongScript,
 * and releasing launches and clears the line. The start tutorial hides on the first drag and,
 * through a static flag, stays hidden for later instances.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ControllSystem
{
    public class ToucherScript : MonoBehaviour, IPointerClickHandler, IDragHandler, IEndDragHandler, IBeginDragHandler
    {
        public Transform Cam;
        public LineRenderer Line;
        public GameObject StartTutor;

        private RectTransform ThisRect;
        private Vector3 PointerPosition = Vector3.zero;

        private float Strength;
        private Vector3 BeginPoint = Vector2.zero;
        private Vector3 DragPoint = Vector2.zero;

        private static bool ShowStartTutor = true;

        void Start()
        {
            ThisRect = GetComponent<RectTransform>();

            if (!ShowStartTutor)
            {
                StartTutor.SetActive(false);
            }
        }

        public void OnPointerClick(PointerEventData ped)
        {
        }

        public void OnBeginDrag(PointerEventData ped)
        {
            // If the point cannot be projected, the drag start is ignored and BeginPoint keeps its
            // last value.
            if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(ThisRect, ped.position, ped.pressEventCamera, out BeginPoint)) 
            {
                return;
            }

            if (StartTutor != null)
            {
                ShowStartTutor = false;
                StartTutor.SetActive(false);
            }
        }

        public void OnDrag(PointerEventData ped)
        {
            if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(ThisRect, ped.position, ped.pressEventCamera, out DragPoint))
            {
                return;
            }

            Line.SetPosition(0, BeginPoint);
            Line.SetPosition(1, DragPoint);
            // PongScript receives the points scaled down by 4.
            PongScript.Instance.DrawLine(BeginPoint / 4, DragPoint / 4);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Putting both ends at the origin collapses the drawn line.
            Line.SetPosition(0, Vector3.zero);
            Line.SetPosition(1, Vector3.zero);
            PongScript.Instance.Launch();
            PongScript.Instance.ClearLine();
        }
    }
}
