/*
 * Action bar button that plays sound 0, then acts as back while more than one section is stacked
 * and toggles the drawer otherwise. It exposes its Animator so the drawer can scrub it.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Animator))]
public class NavigationDrawerActionBarButton : MonoBehaviour {
	
	protected NavigationActivity navigationActivity;
	protected Animator anim;
	public Animator Anim{
		get{ 
			return anim;
		}
	}
	public Sprite[] sprites;
	public Image image;

	protected virtual void Awake(){
		
		anim = GetComponent <Animator> ();
		navigationActivity = GetComponentInParent <NavigationActivity> ();
	}

	public virtual void _OnButtonPressed(){
		SoundManager.instance.PlaySound (0);
		if (navigationActivity.sectionStack.Count > 1) {
			UIManager.Instance.BackPressed ();
		} else {
			navigationActivity.drawer.ShowOrHide();
		}
	}
}
