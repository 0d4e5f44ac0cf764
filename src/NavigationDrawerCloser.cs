/*
 * Closes the drawer only when navigation is enabled and the drawer is open, so it never opens it.
 */
using UnityEngine;

public class NavigationDrawerCloser : MonoBehaviour {
	private NavigationActivity navigationActivity;
	public void Awake(){
		navigationActivity = GetComponentInParent<NavigationActivity> ();
	}
	public void CloseDrawer(){
		if (navigationActivity.navEnabled && navigationActivity.showedNavigation) {
			navigationActivity.drawer.ShowOrHide ();
		}
	}
}
