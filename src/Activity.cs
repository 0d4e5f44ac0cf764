/*
 * Makes pushing the section already on top clear that section's subsections instead of stacking it
 * twice, and lets a subactivity open directly at one of its own sections. Both pushes do nothing
 * while sectionStack is empty.
 */
using UnityEngine;

public class Activity : SubActivity
{
	protected override void Awake()
	{
		base.Awake();
		// InstantShow toggles the first child, so that child must be the main view and Awake must
		// run first.
		this.mainView = base.transform.GetChild(0).gameObject;
	}

	public override void PushSection(Section section)
	{
		if (this.sectionStack.Count > 0)
		{
			if (section == this.sectionStack.Peek())
			{
				((SubActivity)section).PopAllSubSections();
			}
			else
			{
				base.PushSection(section);
			}
		}
	}

	public virtual void PushSubActivityWithSection(int subactivity, int section)
	{
		if (this.sectionStack.Count > 0)
		{
			if (this.sectionList[subactivity] == this.sectionStack.Peek())
			{
				// If the subactivity is already on top and already showing the requested section,
				// nothing changes.
				if (this.sectionList[subactivity].CurrentSection != null && ((SubActivity)this.sectionList[subactivity]).sectionList[section] == this.sectionList[subactivity].CurrentSection)
				{
					return;
				}
				((SubActivity)this.sectionList[subactivity]).Reset();
				((SubActivity)this.sectionList[subactivity]).sectionStack.Push(((SubActivity)this.sectionList[subactivity]).sectionList[section]);
				// Since the subactivity is already on top, it is pushed again without being added
				// to this stack a second time.
				this.sectionList[subactivity].Push();
			}
			else
			{
				((SubActivity)this.sectionList[subactivity]).Reset();
				((SubActivity)this.sectionList[subactivity]).sectionStack.Push(((SubActivity)this.sectionList[subactivity]).sectionList[section]);
				base.PushSection(this.sectionList[subactivity]);
			}
		}
	}

	public override void InstantShow(bool b)
	{
		this.mainView.SetActive(b);
		base.InstantShow(b);
	}

	private GameObject mainView;
}
