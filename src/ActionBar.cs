/*
 * Holds a scene singleton and opens navigation section 6 on the current NavigationActivity unless
 * section 6 or 7 is already showing.
 */
using UnityEngine;

public class ActionBar : MonoBehaviour
{
	public static ActionBar Instance
	{
		get
		{
			if (ActionBar._instance == null)
			{
				// The found instance is cached, so the scene search only repeats while none has
				// been found.
				ActionBar._instance = Object.FindObjectOfType<ActionBar>();
			}
			return ActionBar._instance;
		}
	}

	public void _OPENSHOP()
	{
	    int sectionIndex = ((NavigationActivity)UIManager.Instance.CurrentSection).sectionList.IndexOf(((NavigationActivity)UIManager.Instance.CurrentSection).CurrentSection);
	    if (!(sectionIndex == 6 || sectionIndex == 7))
	        ((NavigationActivity)UIManager.Instance.CurrentSection).PushSection(6);
	}

	public NavigationDrawerActionBarButton drawerButton;

	private static ActionBar _instance;
}
