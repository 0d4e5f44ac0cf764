/*
 * Button hook that hands its action string to the NavigationDrawer above it.
 */
using UnityEngine;

public class DrawerItem : MonoBehaviour {
	private NavigationDrawer navigationDrawer;
	private void Awake(){
		navigationDrawer = GetComponentInParent<NavigationDrawer> ();
	}

	public void _ButtonPressed(string action){
		navigationDrawer.ItemPressed (action);
	}

}
