/*
 * Feeds an EnhancedScroller with the videos that share a rubric with a chosen video. Awake
 * registers this as the scroller's delegate, and GetRelatedVideos rebuilds the list and reloads
 * the scroller, which then asks for the count, the fixed 80-unit sizes and the cells.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class RelatedESDelegate : MonoBehaviour, IEnhancedScrollerDelegate
{
	public VideoCellRelated videoCellRelatedPrefab;
	public EnhancedScroller scroller;
	List<Video> relatedVideos = new List<Video>();
	
	private void Awake ()
	{
		scroller.Delegate = this;
	}

	public int GetNumberOfCells (EnhancedScroller scroller)
	{
		return relatedVideos.Count;
	}

	public float GetCellViewSize (EnhancedScroller scroller, int dataIndex)
	{
		return 80;
	}

	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		VideoCell cellView = scroller.GetCellView(videoCellRelatedPrefab) as VideoCell;
		cellView.name = "Cell " + dataIndex.ToString ();
		cellView.SetData (relatedVideos [dataIndex]);
		return cellView;
	}

	public void GetRelatedVideos (Video v)
	{
		// Rubrics are filled before Pairs[0] is read, and the chosen video is dropped by Id.
		v.FillRubrics();
		relatedVideos = Video.GetAllFromRubric(v.Pairs[0].RubricId).Where(x => x.Id != v.Id).ToList();
		scroller.ReloadData();
	}
}
