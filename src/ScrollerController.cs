using System.Collections.Generic;
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using System.Linq;
using System;

/// <summary>
/// Fills both the list scroller and the card gallery with the videos of the selected rubric, and
/// swaps between the two views.
/// </summary>
public class ScrollerController : MonoBehaviour, IEnhancedScrollerDelegate, IPhotoViewHandler{
    public CanvasGroup cv;
    public List<Video> _data;
    public EnhancedScroller scroller;
    public PhotoViewManager photoScroller;
    public RubricSelector rubricsS;
    public List<Video> _busqueda = new List<Video>();
    public EnhancedScrollerCellView videoCellPrefab;
    public int idActual = 74575;
    public Sprite[] listImageIcon;
    public bool lista;
    public bool listaNews;
    private float scrollPos;
    private int photoPos;
    List<Video> allSongs;

    public void Init()
    {
        ChangeRubrik(idActual, false);
        if(photoScroller != null)
		{
			photoScroller.SetDelegate (this);
		}
		scroller.Delegate = this;
		// With no videos for the rubric, both views stay hidden.
		scroller.gameObject.SetActive(lista && _data != null && _data.Count > 0);
		if(photoScroller != null)
		{
			photoScroller.gameObject.SetActive(!lista && _data != null && _data.Count > 0);
		}
		_busqueda = new List<Video>();
		// On return from the player, the last rubric and video are restored in the gallery.
		if (LoginManager.comeFromVideo)
		{
			InitPhotoViewer();
		}
	}

	public void InitPhotoViewer ()
	{
        ChangeRubrikButton(PlayerData.LastRubrik, true);
        photoScroller.SetIndex(PlayerData.LastVideoID);
    }
    public void _CHANGEVIEW()
    {
		if(_data != null && _data.Count > 0)
		{
			lista = !lista;
			scroller.gameObject.SetActive(lista);
			photoScroller.gameObject.SetActive(!lista);
			if (lista)
			{
				if (scroller.started)
				{
					// Carries the gallery position over to the list, clamped to a valid row.
					scroller.JumpToDataIndex(Mathf.Clamp(photoScroller.dataIndex, 0, _data.Count - 1), 0, 0, true, EnhancedScroller.TweenType.immediate, 0);
				}
				else
				{
					// A scroller that has not started yet can only jump a frame later, once it is
					// active in the hierarchy.
					Utils.WaitAFrameAndDo(this, () =>
					{
						if (scroller != null && scroller.gameObject.activeInHierarchy)
						{
							scroller.JumpToDataIndex(Mathf.Clamp(photoScroller.dataIndex, 0, _data.Count - 1), 0, 0, true, EnhancedScroller.TweenType.immediate, 0);
							scroller.started = true;
						}
					});
				}
			}
			else
			{
				// The small offset makes sure the row found is the one at the top edge; the modulo
				// and clamp keep it inside the data range.
				photoScroller.SetIndex(Mathf.Clamp(scroller.GetCellViewIndexAtPosition(scroller.ScrollPosition + 0.01f) % _data.Count, 0, _data.Count - 1));
			}
		}
    }

    void SavePos()
    {
        if (lista)
        {
            scrollPos = scroller.ScrollPosition;
        }
        else
        {
            photoPos = photoScroller.dataIndex;
        }
    }

    void LoadPos()
    {
        if (lista)
        {
            Utils.WaitAFrameAndDo(this, () => {
                scroller.ScrollPosition = scrollPos;
                // The "Nuevo" rubric alone nudges the scroller content up by one unit after the
                // position is restored.
                if(idActual == API.NEWSRUBRICID)
                {
                    RectTransform r = scroller.transform.GetChild(0).GetComponent<RectTransform>();
                    r.localPosition = new Vector3(r.localPosition.x, r.localPosition.y + 1f, r.localPosition.z);
                }
            });
        }
        else
        {
            photoScroller.dataIndex = photoPos;
        }
    }
        
	public void ChangeRubrikButton(int rubrica, bool drawer)
	{
		if (rubrica != idActual) 
		{
			ChangeRubrik (rubrica, drawer);
		}
	}

	public void ChangeRubrik (int rubrica, bool drawer)
    {
        // Reselecting the current rubric reloads its data but keeps the scroll or gallery
        // position. Choosing another rubric plays a click and starts at the top.
        bool sameRubric = rubrica == idActual;

        if (sameRubric)
        {
            SavePos();
        }
        else
        {
			SoundManager.instance.PlaySound (0);
        }
        scroller.started = false;
        idActual = rubrica;
        if (!sameRubric)
        {
            if (drawer)
            {
                rubricsS.RefreshToggles (idActual);
            }
        }

		_data = Video.GetAllFromRubricOrdered (idActual);
		RefreshItems ();

        if (sameRubric)
        {
            LoadPos();
        }
    }

    public void RefreshItems()
    {
        // The list on screen asks for its cells again, so it shows the videos of the rubric now
        // chosen; a hidden list reloads when it is shown.
        if (scroller.gameObject.activeInHierarchy)
        {
            scroller.ReloadData();
        }
        if (photoScroller != null)
        {
            // Always puts the gallery back at the first video; ChangeRubrik restores the position
            // afterwards when needed.
            photoScroller.ReloadDataAndIndex();
        }
    }

    #region EnhancedScroller Handlers

    /// <summary>
    /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the data size</param>
    /// <returns>The number of cells</returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }

    /// <summary>
    /// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have
    /// to be uniform. For vertical scrollers the cell size will be the height. For horizontal scrollers the
    /// cell size will be the width.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell size</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <returns>The size of the cell</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 80;
    }

    /// <summary>
    /// Gets the cell to be displayed. You can have numerous cell types, allowing variety in your list.
    /// Some examples of this would be headers, footers, other grouping cells, etc.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <param name="cellIndex">The index of the list. This will likely be different from the dataIndex if the scroller is looping</param>
    /// <returns>The cell for the scroller to use</returns>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        VideoCell cellView = scroller.GetCellView(videoCellPrefab) as VideoCell;
        cellView.name = "Cell " + dataIndex.ToString();
		cellView.SetData (_data [dataIndex]);
        return cellView;
    }

	public void SetCellViewData (GameObject cell, int dataIndex)
	{
		VideoCell v = cell.GetComponent<VideoCell> ();
		v.SetData (_data[dataIndex]);
    }

	public int GetDataLength ()
	{
		// A null list counts as empty, so the gallery skips setting up its cards.
		return _data == null ? 0 : _data.Count;
	}

    #endregion
}
