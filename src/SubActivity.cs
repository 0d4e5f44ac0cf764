using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
//subactivity base
//contanenr de secciones
public class SubActivity : Section {
	public int defaultSectionIndex;
	public List<Section> sectionList;
	//sectionstack es el contenedor real de las secciones
	public Stack<Section> sectionStack = new Stack<Section>();
	//si esta en true las secciones se resetean cuando se cierra el subactivity.
	public bool resetOnDisable;

	//override porque el current section de un subactivity es el top de sectionstack, en el de section es el propio objeto section.
	//necesario para manejar las acctiones, se trata en cada section o subactivity por separado
	public override Section CurrentSection {
		get {
			if (sectionStack.Count > 0) {
				return sectionStack.Peek();
			}
			return null;
		}
	}

	//Se pushea una nueva seccion encima e la que ya está (sectionStack.Peek ())
	//sectionstack solo contendrá varias secciones cuando una sea transparente

	//master call de onSectionPushComplete
	protected virtual void OnSectionPushCompleted(Section pushedSection){
		//dejamos de escuchar los eventos
		pushedSection.OnPushCompleted -= OnSectionPushCompleted;

		//Si se confirma que la ultima seccion pusheda de la stack es esta y no es transparente, se oculta la segunda seccion, que será anterior a la recien pusheada y que ocupará su lugar, y si esta marcada, se quita directamente de la pila para asi tener una ultima seccion solo ocultable con la que hay arriba
		if (!pushedSection.IsTransparent && sectionStack.Peek () == pushedSection) {
			sectionStack.ElementAt (1).InstantShow (false);
			if (sectionStack.ElementAt (1).popWhenHidden) {
				// Both sections are popped and the new one pushed back, which removes the covered
				// section from the stack.
				sectionStack.Pop ();
				sectionStack.Pop ();
				sectionStack.Push (pushedSection);
			}
		}
	}
	protected virtual void  ShowDefaultSection(){
		// Moved to last sibling so it draws above the other sections.
		sectionList [defaultSectionIndex].transform.SetAsLastSibling ();
		sectionStack.Push (sectionList [defaultSectionIndex]);
		sectionList [defaultSectionIndex].InstantShow (true);
	}
	//empuja una seccion a la pila, apunta a ella, la activa y se registra para el metodo OnSectionPushCompleted.
	public virtual void PushSection(Section section){
		section.OnPushCompleted += OnSectionPushCompleted;
		sectionStack.Push (section);
		// Moved to last sibling so it draws above the section it covers. It stays below until its
		// own animation runs.
		section.transform.SetAsLastSibling ();
		section.Push ();
	}
	//para ir hacia atras: desactiva la seccion de arriba, la quita de la pila y muestra la anterior
	public virtual void PopTopSection(){
		// The bottom section is never popped.
		if (sectionStack.Count > 1) {
			sectionStack.Pop ().Pop ();
			sectionStack.Peek ().InstantShow (true);
		}
	}
	public virtual void Reset(){
		while (sectionStack.Count > 0) {
			//sin transition porque la activity anterior es invisible
			sectionStack.Pop ().InstantShow (false);
		}
	}
	//se usa para volver a la primera seccion general
	public virtual void PopAllSubSections(){
		while (sectionStack.Count > 1) {
			sectionStack.Pop ().Pop();
		}
		// Throws if the stack is empty.
		sectionStack.Peek ().InstantShow (true);
	}
	public virtual void PushSection(int i){
		PushSection (sectionList [i]);
	}
	public override void InstantShow (bool b)
	{
		base.InstantShow (b);
		if( b) {
			ShowTopOrDefault ();
		} else if (sectionStack.Count > 0) {
			// Only the top section is hidden here. The ones below were already hidden when they
			// were covered.
			sectionStack.Peek ().InstantShow (false);
			if (resetOnDisable)
				Reset();
		}
	}
	public virtual void ShowTopOrDefault(){
		if (sectionStack.Count == 0) {
			ShowDefaultSection ();
		} else {
			sectionStack.Peek().InstantShow(true);
		}
	}
	public override void Push ()
	{
		base.Push ();
		ShowTopOrDefault ();
	}
	public override void Back ()
	{
		//hablamos de seccion general, poner la general no cuenta
		if (sectionStack.Count > 1) {
			PopTopSection ();
		} else if (parentSection != null) {
			parentSection.Back ();
		} else {
			UIManager.Instance.Back ();
		}
	}
	public override void Pop(){
		//cuando el subactivity se oculta, el actbar llama a mostrar su siguiente sub activity.
		//no se puede desactivar directamente, en la correcion se desactivan las secciones de la pila de forma correcta, gestionadasd por OnSectionPopCompleted
		OnPopCompleted += OnSectionPopCompleted;
		base.Pop ();
	}
	protected void OnSectionPopCompleted(Section s){
		OnPopCompleted -= OnSectionPopCompleted;
		// The stack is reset only if the parent did not show this subactivity again while the hide
		// animation was running. A subactivity with no parent is always reset.
		if (parentSection == null || parentSection.CurrentSection != this)
			Reset ();
	}
}
