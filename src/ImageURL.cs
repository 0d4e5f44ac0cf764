/*
 * Shows a remote image in a UI Image through one of the shared SpriteLoaders. SetImage releases
 * the previous path and any pending subscription, then subscribes to the chosen loader and
 * requests the new path. CheckLoadedSprite ignores events for other paths, since a loader raises
 * every load to all listeners. OnDestroy undoes the subscription and the reference the same way.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageURL : MonoBehaviour
{
    public Image myImage;
    public bool isIcon = true;
    private string filePath;
    private bool waiting;
    private SpriteLoader loader;

    private void Awake()
    {
        myImage = GetComponent<Image>();
    }

    public virtual void SetImage(string s, bool isIcon)
    {
        // The previous path is released on the loader that loaded it.
        if (loader != null)
        {
            loader.UnloadSprite(filePath);
        }

        if (waiting)
        {
            loader.OnSpriteLoaded -= CheckLoadedSprite;
            waiting = false;
        }

        // Reassigned only after the old loader has been released and unsubscribed, so both steps
        // act on the loader that held the old path.
        loader = !isIcon ? ImageManager.Instance.imageLoader : ImageManager.Instance.iconLoader;
        // Cleared so the previous sprite isn't shown while the new one loads; an empty path leaves
        // the image blank.
        myImage.sprite = null;
        filePath = s;

        if (!string.IsNullOrEmpty(s))
        {
            loader.OnSpriteLoaded += CheckLoadedSprite;
            waiting = true;
            // A cached path raises OnSpriteLoaded during this call, so the subscription has to
            // exist first.
            loader.LoadSprite(filePath);
        }
    }

    private void CheckLoadedSprite(string loadedPath, Sprite s)
    {
        // Events for paths this image no longer wants, or that other images asked for, fall
        // through here.
        if (loadedPath.Equals(filePath))
        {
            loader.OnSpriteLoaded -= CheckLoadedSprite;
            waiting = false;
            myImage.sprite = s;
        }
    }

    private void OnDestroy()
    {
        if(waiting)
        {
            loader.OnSpriteLoaded -= CheckLoadedSprite;
            waiting = false;
        }

        // Releases the reference this image holds, so the sprite can be evicted.
        if (loader != null)
        {
            loader.UnloadSprite(filePath);
        }
    }
}
