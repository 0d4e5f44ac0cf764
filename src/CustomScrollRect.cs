/*
 * A ScrollRect that keeps a drag only when the gesture fits its enabled axes. Otherwise it
 * forwards the begin, drag and end events up its parent's hierarchy, so a nested scroll view
 * passes cross-axis swipes outward. The choice made at drag start is kept in dragTarget and reused
 * until the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class CustomScrollRect : ScrollRect {
	protected GameObject dragTarget;
	public override void OnBeginDrag (PointerEventData eventData)
	{
		// With one axis enabled, the first delta decides: a horizontal rect keeps ties such as
		// (3,3), while a vertical rect needs a strictly larger y.
		if(horizontal && vertical ||
			( horizontal && !vertical && Mathf.Abs(eventData.delta.x) >= Mathf.Abs(eventData.delta.y) ) || 
			( !horizontal && vertical && Mathf.Abs(eventData.delta.x) < Mathf.Abs(eventData.delta.y) ) ){
			dragTarget = null;

			base.OnBeginDrag (eventData);
		}else{
			dragTarget = transform.parent.gameObject;
			ExecuteEvents.ExecuteHierarchy(dragTarget, eventData, ExecuteEvents.beginDragHandler);
		}
	}
	public override void OnDrag (PointerEventData eventData)
	{
		if (dragTarget == null) {
			base.OnDrag (eventData);
		} else {
			ExecuteEvents.ExecuteHierarchy(dragTarget, eventData, ExecuteEvents.dragHandler);
		}
	}
	public override void OnEndDrag (PointerEventData eventData)
	{
		if (dragTarget == null) {
			base.OnEndDrag (eventData);
		} else {
			ExecuteEvents.ExecuteHierarchy(dragTarget, eventData, ExecuteEvents.endDragHandler);
		}
	}
}
