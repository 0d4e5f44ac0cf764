/*
 * Scrubs a header image's slide animation with vertical drags, then hands the drag to the
 * HeaderScrollableScrollRect under the same parent once the header is fully collapsed. Mostly
 * horizontal drags go to the parent instead. currentPos, from 0 to 1 along the animation, is read
 * by both classes through MinSize.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class HeaderScrollHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
	private HeaderScrollableScrollRect scroll;
	public Animator imageAnim;
	private float currentPos;
	private bool dragging;
	private Vector2 initialPos;

	protected virtual void Awake(){
		scroll = transform.parent.gameObject.GetComponentInChildren<HeaderScrollableScrollRect> ();
	}

	public void OnEnable(){
		currentPos = 0;
		dragging = false;
	}
	public void OnBeginDrag(PointerEventData eventData){
		if (Mathf.Abs(eventData.delta.y) >= Mathf.Abs(eventData.delta.x)) {
			dragging = true;
			initialPos = eventData.pressPosition;
			if (MinSize (eventData.delta.y)) {
				ExecuteEvents.ExecuteHierarchy(scroll.gameObject, eventData, ExecuteEvents.beginDragHandler);
			}
		}
		else {
			ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.beginDragHandler);
		}
	}
	/// <summary>
	/// True only when currentPos is exactly 1 and either the finger moves up or the list is already
	/// below its top. For example, with delta -3 and verticalNormalizedPosition 1 it returns false,
	/// so the header expands again.
	/// </summary>
	public bool MinSize(float delta){
		return ((currentPos == 1 && delta >= 0) ||
				(currentPos == 1 && delta < 0 && scroll.verticalNormalizedPosition < 1));
	}
	public void OnDrag(PointerEventData eventData){
		if (dragging) {
			if (MinSize(eventData.delta.y)) {
				//el chabon ya esta arriba de todo
				imageAnim.Play ("SlideFoto", 0, 1);
				//cuando el drag le pega a la imagen
				eventData.pressPosition = eventData.position - initialPos;

				// inited is cleared whenever the header moves, so the first step after collapsing
				// must begin a new drag on the scroll rect.
				if (!scroll.inited)
					ExecuteEvents.ExecuteHierarchy (scroll.gameObject, eventData, ExecuteEvents.beginDragHandler);
				else
					ExecuteEvents.ExecuteHierarchy (scroll.gameObject, eventData, ExecuteEvents.dragHandler);
			} else {
				//el chabon arrastra la imagen y no llegamos a volver arriba
				scroll.inited = false;
				scroll.verticalNormalizedPosition = 1;
				// For example, 30 px on a 300 px tall header adds 0.1 to currentPos, clamped to
				// 0..1.
				float s = eventData.delta.y / GetComponent<RectTransform> ().rect.height;
				currentPos = Mathf.Clamp01 (currentPos + s);
				imageAnim.Play ("SlideFoto", 0, currentPos);
			}
		} else {
			ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.dragHandler);
		}
	}

	public void OnEndDrag(PointerEventData eventData){
		if (dragging) {
			if (MinSize (eventData.delta.y)) {
				ExecuteEvents.ExecuteHierarchy(scroll.gameObject, eventData, ExecuteEvents.endDragHandler);
			}
			dragging = false;
		}
		else {
			ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.endDragHandler);
		}
	}

}
