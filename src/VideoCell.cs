/*
 * Scroller cell that shows one Video's image; clicking it opens that video through MainMenuManager
 * and plays sound 0.
 */
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class VideoCell : EnhancedScrollerCellView 
{
    public ImageURL imagen;
    protected Video video;

    public virtual void SetData(Video video)
    {
        // The image is requested again only when a different Video is given.
        if (this.video != video)
        {
			
            this.video = video;
			imagen.SetImage (video.ImageUrl, true);
        }
    }

    public virtual void _ONCLICK()
    {
        MainMenuManager.Instance._GoToSong(video);
		SoundManager.instance.PlaySound (0);
    }
}
