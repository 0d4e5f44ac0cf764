/*
 * Slide-out navigation panel driven by swipes and toggles. OnBeginDrag records the start x, and
 * OnDrag turns the horizontal distance into a 0..1 progress that scrubs the canvas "IdleToShow"
 * and button "Bar" animations. OnEndDrag commits open or closed when progress crosses one half.
 * Drags count only at the root section or when already open, and only with navEnabled set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class NavigationDrawer : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
	
	private Animator canvasAnim;
	private Animator navButtonAnim;
	private NavigationActivity navigationActivity;
	private float x;
	public GameObject[] carrierHiddenButtons;
	public CustomScrollRect scrollRect;
	protected void Start(){
		navigationActivity = GetComponentInParent<NavigationActivity> ();
		if (navigationActivity == null)
			Debug.LogError ("Navigation Drawer needs a parent NavigationActivity");
		canvasAnim = navigationActivity.drawerAnim;
		navButtonAnim = navigationActivity.bar.drawerButton.Anim;

		foreach (GameObject o in carrierHiddenButtons) {
			o.SetActive (false);
		}
	}

	public void OnBeginDrag(PointerEventData eventData){
		if (navigationActivity.sectionStack.Count == 1 || navigationActivity.showedNavigation) {
			if (navigationActivity.navEnabled) {
				if (Mathf.Abs (eventData.delta.x) >= Mathf.Abs (eventData.delta.y))
					x = eventData.position.x;
			}
		}
	}
	public void OnDrag(PointerEventData eventData){

		if (navigationActivity.sectionStack.Count == 1 || navigationActivity.showedNavigation) {
			if (navigationActivity.navEnabled) {
				canvasAnim.SetBool ("swiping", true);
				float s;
				// For example, on a 1280 px wide screen a 440 px swipe right gives 440 / 880 =
				// 0.5.
				s = ((eventData.position.x - x) / (Screen.width * 0.6875f));
				// When open, only leftward motion counts and progress is inverted, so a 440 px
				// swipe left on that screen also gives 0.5.
				if (navigationActivity.showedNavigation) {
					s *= (-1);
					s = Mathf.Clamp (s, 0, 1);
					s = 1 - s;
				}
				s = Mathf.Clamp (s, 0, 1);
				// Speed 0 freezes the button animator so Play only poses it at s; OnEndDrag
				// restores speed 1.
				navButtonAnim.speed = 0;
				navButtonAnim.Play ("Bar", 0, s);
				canvasAnim.Play ("IdleToShow", 0, s);
			}
		}
	}

	public void OnEndDrag(PointerEventData eventData){
		if (navigationActivity.sectionStack.Count == 1 || navigationActivity.showedNavigation) {
			if (navigationActivity.navEnabled) {
				float s;
				s = ((eventData.position.x - x) / (Screen.width * 0.6875f));

				if (navigationActivity.showedNavigation) {
					s *= (-1);
					s = Mathf.Clamp (s, 0, 1);
					s = 1 - s;
				}
				s = Mathf.Clamp (s, 0, 1);

				//s < 0.5 y muestra navegación
				if (navigationActivity.showedNavigation && s < 0.5) {
					canvasAnim.Play ("IdleToShow", 0, s);
					navigationActivity.showedNavigation = false;
				} else if (!navigationActivity.showedNavigation && s > 0.5) {
					//s > 0.5 y oculta navegación
					canvasAnim.Play ("IdleToShow", 0, s);
					navigationActivity.showedNavigation = true;
				}

				// Whatever the outcome, the button animation jumps to the end of the clip for the
				// final state.
				if (navigationActivity.showedNavigation) {
					navButtonAnim.Play ("Bar", 0, 1);
				} else {
					navButtonAnim.Play ("Bar_Back", 0, 1);
				}
				navButtonAnim.speed = 1;
				canvasAnim.SetBool ("navigation", navigationActivity.showedNavigation);
				canvasAnim.SetBool ("swiping", false);
			}
		}

	}
	/// <summary>
	/// Does not check navEnabled or stack depth, so callers that must respect those, such as
	/// NavigationDrawerCloser, check first.
	/// </summary>
	public void ShowOrHide(){
		navButtonAnim.Play (!navigationActivity.showedNavigation? "Bar":"Bar_Back");
		navigationActivity.showedNavigation = !navigationActivity.showedNavigation;
		scrollRect.verticalNormalizedPosition = 1;
		canvasAnim.SetBool ("navigation", navigationActivity.showedNavigation);
	}
	public void ItemPressed(string action){
		navigationActivity.DrawerItemPressed (action);
	}
}
