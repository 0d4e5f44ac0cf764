/*
 * Related-list cell whose click only plays sound 0 and opens nothing.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.SceneManagement;

public class VideoCellRelated : VideoCell
{
    public override void _ONCLICK ()
    {
		SoundManager.instance.PlaySound (0);
    }
}
