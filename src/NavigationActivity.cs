/*
 * Activity that hosts a NavigationDrawer. While only the root section is stacked, horizontal drags
 * starting over the drawer's rect are relayed to it. Each stack change switches the action bar
 * button sprite, and drawer item presses open a sub-activity chosen by the action string.
 * showedNavigation is the open/closed flag that the drawer, its button and the closer read and
 * toggle.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class NavigationActivity : Activity, IBeginDragHandler, IDragHandler, IEndDragHandler {
	private RectTransform navDrawer;
	private float x;
	protected bool passingToDrawer;
	protected Camera cam;
	public NavigationDrawer drawer;
	public ActionBar bar;
	public Animator drawerAnim;
	[HideInInspector]
	public bool showedNavigation;
	public bool navEnabled;
	protected override void Awake ()
	{
		base.Awake ();
		navDrawer = drawer.GetComponent<RectTransform> ();
		// cam stays null for a ScreenSpaceOverlay canvas, which is what
		// RectangleContainsScreenPoint takes for overlay canvases.
		if (navDrawer.GetComponentInParent<Canvas>().renderMode != RenderMode.ScreenSpaceOverlay)
			cam = navDrawer.GetComponentInParent<Canvas> ().worldCamera;
	}
	public void OnBeginDrag(PointerEventData eventData){
		// Reset at every drag start, so OnDrag and OnEndDrag forward only drags that began over
		// the drawer with a horizontal lean.
		passingToDrawer = false;
		if (sectionStack.Count == 1 ) {
			if (Mathf.Abs (eventData.delta.x) >= Mathf.Abs (eventData.delta.y)) {
				passingToDrawer = RectTransformUtility.RectangleContainsScreenPoint (navDrawer,eventData.position , cam);
				if (passingToDrawer){
					ExecuteEvents.ExecuteHierarchy (navDrawer.gameObject, eventData, ExecuteEvents.beginDragHandler);
				}
			}
		}
	}
	public void OnDrag(PointerEventData eventData){
		if (passingToDrawer) {
			ExecuteEvents.ExecuteHierarchy (navDrawer.gameObject, eventData, ExecuteEvents.dragHandler);
		}
	}

	public void OnEndDrag(PointerEventData eventData){
		if (passingToDrawer) {
			ExecuteEvents.ExecuteHierarchy (navDrawer.gameObject, eventData, ExecuteEvents.endDragHandler);
		}else if (eventData.selectedObject != null) {
			var caseRect = eventData.selectedObject.GetComponent<RectTransform> ();
			bool contains = RectTransformUtility.RectangleContainsScreenPoint (caseRect, eventData.position, cam);
			if (contains) {
				ExecuteEvents.ExecuteHierarchy (eventData.selectedObject, eventData, ExecuteEvents.pointerClickHandler);
			}
		}
	}

	public override void PushSection (Section section)
	{
		base.PushSection (section);
		// sprites[1] is used while more than one section is stacked, when the bar button acts as
		// back; sprites[0] is used at the root, where it toggles the drawer.
		if (sectionStack.Count > 1) {
			bar.drawerButton.image.sprite = bar.drawerButton.sprites [1];
		} else {
			bar.drawerButton.image.sprite = bar.drawerButton.sprites [0];
		}
	}
	public override void Pop ()
	{
		base.Pop();
		// Same sprite rule as PushSection, applied after the stack shrinks.
		if (sectionStack.Count > 1) {
			bar.drawerButton.image.sprite = bar.drawerButton.sprites [1];
		} else {
			bar.drawerButton.image.sprite = bar.drawerButton.sprites [0];
		}
	}
	public override void PopAllSubSections ()
	{
		base.PopAllSubSections ();
		if (sectionStack.Count > 1) {
			bar.drawerButton.image.sprite = bar.drawerButton.sprites [1];
		} else {
			bar.drawerButton.image.sprite = bar.drawerButton.sprites [0];
		}
	}
	public override void PopTopSection ()
	{
		base.PopTopSection();
		if (sectionStack.Count > 1) {
			bar.drawerButton.image.sprite = bar.drawerButton.sprites [1];
		} else {
			bar.drawerButton.image.sprite = bar.drawerButton.sprites [0];
		}
	}
	public override void PushSubActivityWithSection (int subactivity, int section)
	{
		base.PushSubActivityWithSection (subactivity, section);
		if (sectionStack.Count > 1) {
			bar.drawerButton.image.sprite = bar.drawerButton.sprites [1];
		} else {
			bar.drawerButton.image.sprite = bar.drawerButton.sprites [0];
		}
	}
	public virtual void DrawerItemPressed(string action){
		// The drawer is closed and the stack popped to its root section before the chosen
		// sub-activity is pushed.
		drawer.ShowOrHide ();
		PopAllSubSections ();
		// Actions "0" to "4" map to the same index, but "5" to "8" map one higher ("5" opens 6),
		// so this switch never opens index 5. Unknown strings only close the drawer and pop
		// sub-sections.
		switch(action){
			case "0":
				PushSubActivityWithSection (0, 0);
				break;
			case "1":
				PushSubActivityWithSection (1, 0);
				break;
			case "2":
				PushSubActivityWithSection (2, 0);
				break;
			case "3":
				PushSubActivityWithSection (3, 0);
				break;
			case "4":
				PushSubActivityWithSection (4, 0);
				break;
			case "5":
				PushSubActivityWithSection (6, 0);
				break;
			case "6":
				PushSubActivityWithSection (7, 0);
				break;
			case "7":
				PushSubActivityWithSection (8, 0);
				break;
			case "8":
				PushSubActivityWithSection (9, 0);
				break;
		}
	}
	public override void Back ()
	{
		// An open drawer takes the back action; only when it is closed does base.Back navigate.
		if (showedNavigation) {
			drawer.ShowOrHide ();
		} else {
			base.Back();
		}
	}
}
