/*
 * Section with title text and an optional back button, shown or hidden in Awake per
 * enableBackbutton. Its hooks forward back and push into the parent SubActivity.
 */
using UnityEngine;
using UnityEngine.UI;
public class SectionWithTitle : Section {
	public Text title;
	public GameObject backButton;
	public bool enableBackbutton = true;
	protected override void Awake(){
		base.Awake ();
		if (backButton != null)
			backButton.SetActive (enableBackbutton);
	}
	public virtual void _Back(){
		Back ();
	}
	public void _PushSection(int i){
		((SubActivity)parentSection).PushSection (i);
	}
}
