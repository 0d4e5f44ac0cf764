/*
 * Scroll rect paired with a HeaderScrollHandler. It scrolls its content only while the handler's
 * MinSize reports the header collapsed, and otherwise routes drag events to the handler so the
 * header animation moves instead. inited marks that the base ScrollRect has begun a drag, and the
 * handler clears it whenever the header moves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class HeaderScrollableScrollRect : CustomScrollRect {
	protected HeaderScrollHandler headerScrollHandler;
	[HideInInspector]
	public bool inited;
	protected override void Awake ()
	{
		base.Awake ();
		headerScrollHandler = transform.parent.GetComponentInChildren<HeaderScrollHandler>();
	}
	public override void OnBeginDrag (PointerEventData eventData)
	{
		if(horizontal && vertical ||
			( horizontal && !vertical && Mathf.Abs(eventData.delta.x) >= Mathf.Abs(eventData.delta.y) ) || 
			( !horizontal && vertical && Mathf.Abs(eventData.delta.x) < Mathf.Abs(eventData.delta.y) ) ){
			dragTarget = null;
			if(headerScrollHandler.MinSize(eventData.delta.y)){
				inited = true;
				base.OnBeginDrag (eventData);
			}else{
				ExecuteEvents.ExecuteHierarchy(headerScrollHandler.gameObject, eventData, ExecuteEvents.beginDragHandler);
			}
		}else{
			dragTarget = transform.parent.gameObject;
			ExecuteEvents.ExecuteHierarchy(dragTarget, eventData, ExecuteEvents.beginDragHandler);
		}
	}
	public override void OnDrag (PointerEventData eventData)
	{
		if (dragTarget == null) {
			if (headerScrollHandler.MinSize (eventData.delta.y)) {
				// A drag that started while the header was still moving arrives with inited false,
				// so the base drag is begun through OnBeginDrag before it is continued.
				if (!inited)
					OnBeginDrag (eventData);
				else
					base.OnDrag (eventData);
			} else {
				ExecuteEvents.ExecuteHierarchy(headerScrollHandler.gameObject, eventData, ExecuteEvents.dragHandler);
			}
		} else {
			ExecuteEvents.ExecuteHierarchy(dragTarget, eventData, ExecuteEvents.dragHandler);
		}
	}
	public override void OnEndDrag (PointerEventData eventData)
	{
		if (dragTarget == null) {
			// A base drag that was started is always ended, even if the header has grown again.
			if (inited || headerScrollHandler.MinSize (eventData.delta.y)) {
				inited = false;
				base.OnEndDrag (eventData);
			} else {
				ExecuteEvents.ExecuteHierarchy(headerScrollHandler.gameObject, eventData, ExecuteEvents.endDragHandler);
			}
		} else {
			ExecuteEvents.ExecuteHierarchy(dragTarget, eventData, ExecuteEvents.endDragHandler);
		}
	}
}
