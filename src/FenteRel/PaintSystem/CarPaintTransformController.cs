/*
 * Moves, turns and resizes a decal target on the car from user input: the mouse wheel in the
 * Windows and macOS editors, and on other platforms a two-finger pinch and twist plus a
 * one-pointer drag. For pan and scale, input handlers never write the transform directly; they
 * change the targets m_PanPostion and m_SacleVector, and Update eases position and scale toward
 * them each frame, while rotation is applied at once. When the paint manager is Tilable, scale
 * drives the brush sprite's size instead of the target's localScale. OnEnable records the starting
 * scale as the baseline for the lower clamp and subscribes to DragGesture events; OnDisable
 * unsubscribes.
 */
using UnityEngine;
using FenteRel.Utils;

using UnityEngine.EventSystems;

namespace FenteRel.PaintSystem
{
    public partial class CarPaintTransformController : MonoBehaviour
    {
        public Transform target;

        /// <summary>
        /// Taken from the same GameObject in Awake, so this component needs a CarPaintManager
        /// beside it.
        /// </summary>
        private CarPaintManager m_CarPaintManager;

        private SpriteRenderer m_Brush;

        /// <summary>
        /// Number of pointers currently down, raised on pointer down and lowered on pointer up;
        /// panning reacts only while it is exactly one.
        /// </summary>
        private int m_TouchCount;

        [Header("Pinch Scale")]
        public float pinchScaleSpeed       = 0.5f;
        public float scrollScaleSpeed      = 1.0f;
        public float pinchScaleSmoothing   = 10f;
        public float scrollScaleSmoothing  = 10f;
        public Vector2 scaleLimit          = new Vector2(0.1f, 10.0f);

        private float m_Scale;
        private bool m_IsTouch;
        /// <summary>
        /// m_SacleVector is the scale Update eases toward; m_SacleVectorRaw is the scale at enable
        /// time and sets the lower clamp in CalculateScale.
        /// </summary>
        private Vector3 m_SacleVector, m_SacleVectorRaw;

        [Header("Spin Rotate")]
        public float minSpinAngle;
        public float scrollSpinSpeed = 50f;
        public float scrollSpinSmoothing = 8f;

        private float m_Scroll;
        private float m_SpinAngleDelta;
        private float m_SpinAngle;

        [Header("Pan Move")]
        public float panSpeed      = 1f;
        public float panSmoothing  = 8f;
        /// <summary>
        /// Position that Update eases the target toward; drag events move it.
        /// </summary>
        private Vector3 m_PanPostion;
        private void Awake()
        {
            m_CarPaintManager = GetComponent<CarPaintManager>();
            m_Brush           = m_CarPaintManager.brushCursor;
        }

        private void OnEnable()
        {
            m_Scale = 1f;
            m_SpinAngle = m_SpinAngleDelta = 0f;
            // Starting the pan target at the current position keeps the decal from sliding back to
            // an old target when the controller is enabled again.
            m_PanPostion = target.position;
            if (m_CarPaintManager.Tilable)
            {
                m_SacleVector = m_Brush.size;
            }
            else
            {
                m_SacleVector = target.localScale;
            }

            // Snapshot of the starting scale; with scaleLimit.x = 0.1, each axis can shrink to a
            // tenth of its value here.
            m_SacleVectorRaw = m_SacleVector;

            m_IsTouch = false;

            RegisterDragEvents();
        }

        private void OnDisable()
        {
            m_Scale = 1f;
            m_SpinAngle = m_SpinAngleDelta = 0f;

            DeRegisterDragEvents();
        }

        private void Update()
        {
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                ProcessStandaloneTransformation();
            }
            else
            {
                // Outside the editor, gestures are read only while at least one pointer is down
                // through DragGesture.
                if (m_IsTouch)
                {
                    ProcessTouchTransformation();
                }
            }

            // Lerp with Time.deltaTime * smoothing covers a fixed share of the remaining gap each
            // frame; at 60 fps with panSmoothing 8 that is about 13%, so the motion slows as it
            // nears the target.
            target.position  = Vector3.Lerp(target.position, m_PanPostion, Time.deltaTime * panSmoothing);
            if (m_CarPaintManager.Tilable)
            {
                // Tilable decals resize the brush cursor's sprite size rather than the target
                // transform.
                m_Brush.size =  Vector2.Lerp(m_Brush.size, m_SacleVector, Time.deltaTime * scrollScaleSmoothing);
            }
            else
            {
                target.localScale = Vector3.Lerp(target.localScale, m_SacleVector, Time.deltaTime * scrollScaleSmoothing);
            }
        }

        void ProcessTouchTransformation()
        {
            if (Input.touchCount == 2)
            {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne  = Input.GetTouch(1);

                // One of the two touches must have moved this frame; fingers held still leave
                // scale and rotation alone.
                if (touchZero.phase == TouchPhase.Moved || touchOne.phase == TouchPhase.Moved)
                {
                    PinchScale(touchZero, touchOne);
                    SpinRotate(touchZero, touchOne);
                }
            }
        }

        void ProcessStandaloneTransformation()
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                // With Left Shift held, the wheel rotates instead: m_Scroll eases toward wheel *
                // scrollSpinSpeed, so a wheel axis value of 0.1 aims at 5 degrees per frame, and
                // the turn keeps going, fading, for a few frames after the wheel stops.
                m_Scroll = Mathf.Lerp(m_Scroll, GetInputForAxis("Mouse ScrollWheel") * scrollSpinSpeed, Time.deltaTime * scrollSpinSmoothing);
                    m_SpinAngleDelta  = m_Scroll;
                Quaternion rotation   = target.rotation;
                    
                if (Mathf.Abs(m_SpinAngleDelta) > 0f)
                {
                    Vector3 temp = Vector3.zero;
                            temp.z = m_SpinAngleDelta;
                            rotation *= Quaternion.Euler(temp);
                }

                target.rotation = rotation;
            }
            else
            {
                // Without Shift the wheel resizes; the value is recomputed every frame, so zero
                // wheel input adds nothing in CalculateScale.
                m_Scale  = GetInputForAxis("Mouse ScrollWheel") * scrollScaleSpeed;
                
                CalculateScale();
            }
        }

        void PinchScale(Touch touchZero, Touch touchOne)
        {
            // Each touch's previous position is rebuilt by subtracting this frame's movement from
            // it.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos  = touchOne.position - touchOne.deltaPosition;

            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag     = (touchZero.position - touchOne.position).magnitude;

            // The difference is positive when the fingers spread: a gap that grows from 100 to 110
            // pixels gives 10, times pinchScaleSpeed 0.5, so 5 is added to the target scale.
            float deltaMagnitudeDiff = touchDeltaMag - prevTouchDeltaMag;
            
            m_Scale = deltaMagnitudeDiff * pinchScaleSpeed;

            CalculateScale();
        }

        void SpinRotate(Touch touchZero, Touch touchOne)
        {
            float deltaMagnitude = Vector2.Distance(touchZero.position - touchZero.deltaPosition, touchOne.position - touchOne.deltaPosition);

            m_SpinAngle = Angle(touchZero.position, touchOne.position);

            float prevSpinAngle = Angle(touchZero.position - touchZero.deltaPosition, touchOne.position - touchOne.deltaPosition);
            
            // DeltaAngle handles the wrap at 0/360: a line moving from 359 to 1 degree gives +2,
            // not -358.
            m_SpinAngleDelta = Mathf.DeltaAngle(prevSpinAngle, m_SpinAngle);

            // The delta stays in degrees, as Quaternion.Euler below takes them, so the decal turns
            // as far as the fingers do.
            if (Mathf.Abs(m_SpinAngleDelta) <= minSpinAngle)
            {
                // A turn of at most minSpinAngle degrees counts as no turn; with the default of 0,
                // only an exact zero is dropped.
                m_SpinAngle = m_SpinAngleDelta = 0f;
            }

            Debug.Log(m_SpinAngle+" : "+m_SpinAngleDelta);

            Quaternion rotation = target.rotation;

            if (Mathf.Abs(m_SpinAngleDelta) > 0f)
            {
                Vector3 temp = Vector3.zero;
                temp.z = m_SpinAngleDelta;
                // Multiplying on the right turns the target about its own local z axis.
                rotation *= Quaternion.Euler(temp);
            }
            
            target.rotation = rotation;
        }

        float GetInputForAxis(string axisName)
        {
            // A null or empty axis name reads as no input and skips the Unity axis lookup.
            return string.IsNullOrEmpty(axisName) ? 0f : Input.GetAxis(axisName);
        }

        void CalculateScale()
        {
            float indexX = m_SacleVector.x;
            float indexY = m_SacleVector.y;

            switch (m_CarPaintManager.ScaleMode)
            {
                case ScaleMode.Uniform:
                    // Uniform growth scales x by the current aspect ratio so the ratio holds: x=2,
                    // y=1 and m_Scale 0.1 give x=2.2, y=1.1.
                    m_SacleVector.x += m_Scale * (indexX/indexY);
                    m_SacleVector.y += m_Scale;
                    break;
                case ScaleMode.Horizontal:
                    m_SacleVector.x += m_Scale;
                    // The axis left alone is reset to the live current size, not the eased target,
                    // so any pending change on that axis stops where it is.
                    m_SacleVector.y = m_CarPaintManager.Tilable ? m_Brush.size.y : target.localScale.y;
                    break;
                case ScaleMode.Vertical:
                    m_SacleVector.x = m_CarPaintManager.Tilable ? m_Brush.size.x : target.localScale.x;
                    m_SacleVector.y += m_Scale;
                    break;
            }

            // The lower bound is relative to the starting scale but the upper bound scaleLimit.y
            // is an absolute size; with raw x=2 and limits (0.1,10), x stays between 0.2 and 10.
            m_SacleVector.x = Mathf.Clamp(m_SacleVector.x, m_SacleVectorRaw.x * scaleLimit.x, scaleLimit.y);
            m_SacleVector.y = Mathf.Clamp(m_SacleVector.y, m_SacleVectorRaw.y * scaleLimit.x, scaleLimit.y);
        }

        float Angle(Vector2 pos1, Vector2 pos2)
        {
            // Returns the direction of the line from pos1 to pos2, measured counterclockwise from
            // +x, in [0,360). Vector2.Angle gives only 0 to 180, and the cross product's z, which
            // equals -from.y, is positive when the line points below the axis, so (0,-1) yields
            // 360-90 = 270.
            Vector2 from = pos2 - pos1;
            Vector2 to   = new Vector2(1, 0);
     
            float result = Vector2.Angle(from, to );
     
            Vector3 cross = Vector3.Cross(from, to);
 
            if (cross.z > 0)
                result = 360f - result;
     
            return result;
        }
        
        #region Drag
        void RegisterDragEvents()
        {
            // Skipped when no DragGesture instance exists; the pan target and the touch flag then
            // never change.
            if (DragGesture.Instance)
            {
                DragGesture.Instance.OnPointerUpEvent.AddListener(DragGesture_OnPointerUp);
                DragGesture.Instance.OnPointerDownEvent.AddListener(DragGesture_OnPointerDown);
                DragGesture.Instance.OnBeginDragEvent.AddListener(DragGesture_OnBeginDrag);
                DragGesture.Instance.OnDragEvent.AddListener(DragGesture_OnDrag);
            }
        }

        void DeRegisterDragEvents()
        {
            if (DragGesture.Instance)
            {
                // Removes the same handlers added on enable, so a disabled controller no longer
                // receives drag calls.
                DragGesture.Instance.OnPointerUpEvent.RemoveListener(DragGesture_OnPointerUp);
                DragGesture.Instance.OnPointerDownEvent.RemoveListener(DragGesture_OnPointerDown);
                DragGesture.Instance.OnBeginDragEvent.RemoveListener(DragGesture_OnBeginDrag);
                DragGesture.Instance.OnDragEvent.RemoveListener(DragGesture_OnDrag);
            }
        }

        void DragGesture_OnPointerUp(PointerEventData data)
        {
            m_TouchCount--;
            if (m_TouchCount == 0 && m_IsTouch)
            {
                m_IsTouch = false;
            }
        }

        void DragGesture_OnPointerDown(PointerEventData data)
        {
            if (!m_IsTouch)
            {
                m_IsTouch      = true;
            }

            m_TouchCount++;
        }

        void DragGesture_OnBeginDrag(PointerEventData data)
        {
            // Resetting the target to the current position at drag start drops any unfinished
            // eased movement, so the drag starts from where the decal is shown.
            m_PanPostion = target.position;
        }

        void DragGesture_OnDrag(Vector3 data)
        {
            // Only single-pointer drags pan, which leaves two-finger gestures to pinch and spin.
            if (m_TouchCount ==1)
            {
                switch (m_CarPaintManager.PaintCameraModeRaw)
                {
                    // Each camera mode maps the screen drag onto the target's x/y differently:
                    // Right mirrors both axes, Hood and Back swap the axes with one sign flipped,
                    // and Left, Top and any other mode pass them through unchanged.
                    case PaintCameraMode.Left:
                        m_PanPostion.x += data.x * panSpeed;
                        m_PanPostion.y += data.y * panSpeed;
                    break;
                    case PaintCameraMode.Right:
                        m_PanPostion.x -= data.x * panSpeed;
                        m_PanPostion.y -= data.y * panSpeed;
                    break;
                    case PaintCameraMode.Top:
                        m_PanPostion.x += data.x * panSpeed;
                        m_PanPostion.y += data.y * panSpeed;
                    break;
                    case PaintCameraMode.Hood:
                        m_PanPostion.x += data.y * panSpeed;
                        m_PanPostion.y -= data.x * panSpeed;
                    break;
                    case PaintCameraMode.Back:
                        m_PanPostion.x -= data.y * panSpeed;
                        m_PanPostion.y += data.x * panSpeed;
                    break;
                    default:
                        m_PanPostion.x += data.x * panSpeed;
                        m_PanPostion.y += data.y * panSpeed;
                    break;
                }
            }
        }

        #endregion
    }
}
