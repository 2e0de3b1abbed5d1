/*
 * Forwards pointer events from this UI element to uiJoystick. A press snaps the joystick to the
 * touch and starts its drag, and drag moves are passed on. The drag ends on the end-drag event or,
 * if the pointer lifts without dragging, on pointer up.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class JoystickHelper : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler {
	public Joystick uiJoystick;
	bool isDragStarted;

	void Start() {

	}

	void Update() {

	}

	#region IPointerDownHandler implementation

	public void OnPointerDown(PointerEventData eventData) {
		uiJoystick.SnapToPosition(eventData.position);
		uiJoystick.OnBeginDrag(eventData);
	}

	#endregion

	#region IPointerUpHandler implementation

	public void OnPointerUp(PointerEventData eventData) {
		// Unity sends no end-drag event when no drag began, so this is the only place such a press
		// is closed; after a real drag, OnEndDrag ends it instead.
		if (!isDragStarted)
			uiJoystick.OnEndDrag(eventData);
	}

	#endregion

	#region IBeginDragHandler implementation

	public void OnBeginDrag(PointerEventData eventData) {
		isDragStarted = true;
	}

	#endregion

	#region IEndDragHandler implementation

	public void OnEndDrag(PointerEventData eventData) {
		isDragStarted = false;
		uiJoystick.OnEndDrag(eventData);
	}

	#endregion

	#region IDragHandler implementation

	public void OnDrag(PointerEventData eventData)
    {
		uiJoystick.OnDrag(eventData);
	}

	#endregion
}
