using System;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Animator))]
public class Section: MonoBehaviour, IAnimatedWindow {
	
	protected Animator anim;
	protected Section parentSection;
	[SerializeField]
	protected bool transparent;
	//cuando se termina la animacion de la seccion
	[HideInInspector]
	public Action<Section> OnPushCompleted = delegate{};
	[HideInInspector]
	public Action<Section> OnPopCompleted = delegate {};
	//en los subactivities, pueden tener una seccion que se pushea encimadelas subactivities, dentro de cualquier subactivity.
	//en vez de ser pushead de forma linear y manual, con este bool, la seccion se desappushea sola cuando esta oculta
	public bool popWhenHidden;
	public HeaderScrollHandler[] scrolls;
	public ScrollRect[] scrolls2;

	public virtual bool IsTransparent{
		get{
			return transparent;
		}
	}

	public virtual Section CurrentSection{
		get{
			return this;
		}
	}


	protected virtual void Awake(){
		anim = GetComponent <Animator> ();
		// The search starts at the parent, so this section is never found as its own parent. At
		// the top level the result is null, and Back would throw.
		parentSection = transform.parent.gameObject.GetComponentInParent<Section> ();
	}
	public virtual void InstantShow (bool b){
		// Nothing happens before the Animator is initialized.
		if (anim.isInitialized) {
			anim.SetBool("show",b);
			if (b){
				// Playing at time 1 jumps straight to the end of the clip, with no transition.
				anim.Play("Show", 0, 1);
				ResetPickers();
			}else{
				anim.Play("Hide", 0, 1);
			}
		}
	}
	public virtual void Pop(){
		anim.SetBool ("show", false);
	}
	public virtual void Push(){
		anim.SetBool ("show", true);
		ResetPickers ();
	}
	public virtual void Back(){
		parentSection.Back ();
	}
	public void ResetPickers(){
		for (int i = 0; i < scrolls.Length; i++) {
			scrolls [i].imageAnim.Play ("SlideFoto", 0, 0);
			scrolls [i].OnEnable ();
		}
		for (int i = 0; i < scrolls2.Length; i++) {
			// Both values at 1 put the view at its top left.
			scrolls2[i].normalizedPosition = new Vector2 (1, 1);
		}
	}
	/// <summary>
	/// Called when the show or hide animation finishes. These methods raise the completion
	/// callbacks.
	/// </summary>
	public void Pushed(){
		OnPushCompleted (this);
	}
	public void Poped(){
		OnPopCompleted (this);
	}
}
