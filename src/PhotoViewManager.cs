/*
 * Runs a swipeable stack of photo cards over a ring of reused animators, filled with items from
 * the delegate given to SetDelegate. pageIndex marks the front card in the ring, dataIndex the
 * item shown on it, and pageRotationIndex walks rotationsName to choose each card's animation.
 * OnDrag scrubs the swipe animation by pointer distance. OnEndDrag then either commits the swipe,
 * shifting the indexes by one, or plays a cancel, and a tap opens the front card's video.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Video;

public class PhotoViewManager : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerClickHandler {
    
    public Animator[] animators;
	public string[] rotationsName;

	public IPhotoViewHandler _delegate;
	public int dataIndex = 0;
	private float animTime = 0;
	/// <summary>
	/// Right edge for the drag math and the swipe threshold, read once when the component is
	/// created.
	/// </summary>
	private float posRight = Screen.width;
	private float posLeft = 0;
    protected int pageIndex = 0;
	private int pageRotationIndex = 0;

    private void Awake()
    {
        // A 3:4 screen gives 768 × 100 / 1024 = 75, and only that shape shrinks the view to 0.8.
        if (Mathf.Round(Screen.width * 100f / Screen.height) == 75)
        {
            GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    /// <summary>
    /// Fills the ring from the front card onward with consecutive items, wrapping both the ring and
    /// the data. Example: with six animators, pageIndex 2, dataIndex 7 and ten items, animator 2
    /// gets item 7 and animator 3 gets item 8, ending at animator 1 with item 2. Nothing happens
    /// without a delegate or without items.
    /// </summary>
    private void InitPhotos()
    {
		if (_delegate != null && _delegate.GetDataLength () > 0)
		{
			for (int i = 0; i < animators.Length; i++)
			{
				_delegate.SetCellViewData (animators [(pageIndex + i) % animators.Length].gameObject, (dataIndex + i) % _delegate.GetDataLength ());
			}
            PageSelected();
		}
    }

	public void SetDelegate(IPhotoViewHandler d)
	{
		_delegate = d;
        InitPhotos();
	}

	public void ReloadData()
	{
        InitPhotos();
	}

    public void SetIndex(int i)
    {
        dataIndex = i;
        ReloadData();
    }

    public void ReloadDataAndIndex()
    {
        dataIndex = 0;
        InitPhotos();
    }

	public void OnEndDrag (PointerEventData eventData)
	{
		// Only pointer ids 0 and -1 (first touch and left mouse button) are handled, so other
		// fingers and buttons are ignored.
		if(eventData.pointerId != 0 && eventData.pointerId != -1)
		{
			return;
		}

		float end = eventData.position.x;

		// A swipe commits only past a quarter of the screen width, which is 270 pixels on a
		// 1080-wide screen.
		if (Mathf.Abs(end - eventData.pressPosition.x) > posRight/4) 
		{
			SoundManager.instance.PlaySound(4);
			if (eventData.position.x >= eventData.pressPosition.x) 
			{
				animators [pageIndex].SetTrigger ("PhotoForward");
				if (_delegate != null && _delegate.GetDataLength () > 0)
				{
					// The card before the front is refilled with the item five ahead of dataIndex,
					// the offset InitPhotos gives the slot five after the front, which is this
					// card when there are six animators.
					int videoIndex = (dataIndex + 5) % _delegate.GetDataLength ();
					_delegate.SetCellViewData (animators [pageIndex - 1 >= 0 ? pageIndex - 1 : animators.Length - 1].gameObject, videoIndex);
				}
				animators [pageIndex - 1 >= 0 ? pageIndex - 1 : animators.Length - 1].GetComponent<RectTransform>().SetAsFirstSibling ();
				animators [pageIndex - 1 >= 0 ? pageIndex - 1 : animators.Length - 1].Play ("PhotoLastItem_" + rotationsName[pageRotationIndex]);
				// Only the front card takes input; interactable and raycast blocking follow
				// pageIndex.
				animators [pageIndex].GetComponent<CanvasGroup> ().interactable = false;
				animators [pageIndex].GetComponent<CanvasGroup> ().blocksRaycasts = false;
				pageIndex = ++pageIndex % animators.Length;
				animators [pageIndex].GetComponent<CanvasGroup> ().interactable = true;
				animators [pageIndex].GetComponent<CanvasGroup> ().blocksRaycasts = true;
                PageSelected();
                if (_delegate != null && _delegate.GetDataLength () > 0)
				{
					dataIndex = ++dataIndex % _delegate.GetDataLength ();
				}
				animators [pageIndex].Play (rotationsName[pageRotationIndex]);
				pageRotationIndex = ++pageRotationIndex % rotationsName.Length;
				SetPhotosAlphas (1.0f);
            }
            else
            {
				// Going backward brings back the card before the front, which OnDrag already
				// loaded with the previous item and raised to the top.
				animators [pageIndex - 1 >= 0 ? pageIndex - 1 : animators.Length - 1].SetTrigger ("PhotoBackward");
				pageRotationIndex--;
				if (pageRotationIndex < 0)
				{
					pageRotationIndex = rotationsName.Length - 1;
				}
				animators [pageIndex].Play ("Invert_" + rotationsName[pageRotationIndex]);
				animators [pageIndex].GetComponent<CanvasGroup> ().interactable = false;
				animators [pageIndex].GetComponent<CanvasGroup> ().blocksRaycasts = false;
				pageIndex--;
				if (pageIndex < 0)
				{
					pageIndex = animators.Length - 1;
				}
				animators [pageIndex].GetComponent<CanvasGroup> ().interactable = true;
				animators [pageIndex].GetComponent<CanvasGroup> ().blocksRaycasts = true;
                PageSelected();
                if (_delegate != null)
				{
					dataIndex = (dataIndex - 1 >= 0) ? dataIndex - 1 : _delegate.GetDataLength () - 1;
				}
				animators [pageIndex - 1 >= 0 ? pageIndex - 1 : animators.Length - 1].GetComponent<RectTransform>().SetAsFirstSibling ();
				animators [pageIndex - 1 >= 0 ? pageIndex - 1 : animators.Length - 1].Play ("PhotoLastItemInvert_" + rotationsName[pageRotationIndex]);
				SetPhotosAlphas (0.2f);
			}
		}
		else
		{
			// A short drag plays a cancel from 1 - animTime, so the card runs back from where the
			// drag left it; after 30% of the swipe the cancel starts at 0.7.
			if (eventData.position.x >= eventData.pressPosition.x) 
			{
				animators[pageIndex].Play ("PhotoForward1Cancel", 0, 1-animTime);
			}
			else
			{
				animators[pageIndex - 1 >= 0 ? pageIndex - 1 : animators.Length - 1].Play ("PhotoBackward1Cancel", 0, 1-animTime);
				animators[pageIndex - 1 >= 0 ? pageIndex - 1 : animators.Length - 1].GetComponent<RectTransform>().SetAsFirstSibling();
			}
		}
	}

	/// <summary>
	/// Restores the stack pose when the view is shown again by playing each card's last animation
	/// at normalized time 1, its final frame. If the front card is at sibling index 4, the cards
	/// are posed as after a forward swipe; otherwise they are posed as after a backward swipe.
	/// </summary>
	private void OnEnable()
	{
		if (animators [pageIndex].transform.GetSiblingIndex () == 4)
		{
			animators [(pageIndex - 1 + animators.Length) % animators.Length].Play ("PhotoForward2", 0, 1f);
			animators [pageIndex].Play (rotationsName [(pageRotationIndex - 1 + rotationsName.Length) % rotationsName.Length], 0, 1f);
			for (int i = 2; i < animators.Length; i++) 
			{
				animators [(pageIndex + i - 1) % animators.Length].Play ("PhotoLastItem_" + rotationsName [(pageRotationIndex + i - 2) % rotationsName.Length], 0, 1f);
			}
		}
		else
		{
			animators [pageIndex].Play ("PhotoBackward2", 0, 1f);
			animators [(pageIndex - 1 + animators.Length) % animators.Length].Play ("PhotoLastItemInvert_" + rotationsName [pageRotationIndex], 0, 1f);
			for (int i = 1; i < animators.Length - 1; i++) 
			{
				animators [(pageIndex + i) % animators.Length].Play ("Invert_" + rotationsName [(pageRotationIndex + i - 1) % rotationsName.Length], 0, 1f);
			}
		}
	}

	public void OnDrag (PointerEventData eventData)
	{
		if(eventData.pointerId != 0 && eventData.pointerId != -1)
		{
			return;
		}

		float position;
		position = eventData.position.x;

		if (eventData.position.x >= eventData.pressPosition.x)
		{
			// Progress is the drag's share of the distance from the press point to the right edge:
			// a press at 200 on a 1000-wide screen with the pointer at 600 gives 400 / 800 = 0.5.
			animTime = (position - eventData.pressPosition.x) / (posRight - eventData.pressPosition.x);
			animators[pageIndex].Play ("PhotoForward1", 0, animTime);
		}
		else
		{
			if (_delegate != null)
			{
				int videoIndex = dataIndex - 1;
				if (videoIndex < 0)
				{
					videoIndex = _delegate.GetDataLength () + videoIndex;
				}
				_delegate.SetCellViewData (animators [pageIndex - 1 >= 0 ? pageIndex - 1 : animators.Length - 1].gameObject, videoIndex);
			}
			// Leftward progress is measured against the distance to the left edge: a press at 600
			// with the pointer at 300 gives 0.5. The incoming card, loaded with the previous item
			// and wrapping from item 0 to the last, is raised to the top and made fully opaque.
			animTime = (eventData.pressPosition.x - position) / (eventData.pressPosition.x - posLeft);
			animators[pageIndex - 1 >= 0 ? pageIndex - 1 : animators.Length - 1].Play ("PhotoBackward1", 0, animTime);
			animators[pageIndex - 1 >= 0 ? pageIndex - 1 : animators.Length - 1].GetComponent<RectTransform> ().SetAsLastSibling ();
			animators[pageIndex - 1 >= 0 ? pageIndex - 1 : animators.Length - 1].GetComponent<CanvasGroup>().alpha = 1.0f;
		}
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.pointerId != 0 && eventData.pointerId != -1)
        {
            return;
        }
            
        // A tap that ended a drag does not open the video.
        if (eventData.dragging == false)
        {
            animators[pageIndex].GetComponent<VideoCell>()._ONCLICK();
        }
    }

    /// <summary>
    /// Hook for subclasses, called after the cards are refilled and after each committed swipe.
    /// </summary>
    protected virtual void PageSelected()
    {
        
    }

    /// <summary>
    /// Sets card opacity by offset from the front: 1, 0.8, 0.6, 0.4 and 0.2 for offsets 0 to 4, and
    /// the given value for offset 5. Offsets wrap around the ring, so with fewer than six animators
    /// the later lines overwrite the earlier ones.
    /// </summary>
    private void SetPhotosAlphas (float last)
	{
		animators [pageIndex                    ].GetComponent<CanvasGroup> ().alpha = 1f;
		animators [(pageIndex + 1) % animators.Length].GetComponent<CanvasGroup> ().alpha = 0.8f;
		animators [(pageIndex + 2) % animators.Length].GetComponent<CanvasGroup> ().alpha = 0.6f;
		animators [(pageIndex + 3) % animators.Length].GetComponent<CanvasGroup> ().alpha = 0.4f;
		animators [(pageIndex + 4) % animators.Length].GetComponent<CanvasGroup> ().alpha = 0.2f;
		animators [(pageIndex + 5) % animators.Length].GetComponent<CanvasGroup> ().alpha = last;
	}
}
