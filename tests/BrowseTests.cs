/*
 * Drives rubric browsing in the main menu through Host taps and swipes, each test inside its own
 * Device scope. The tests check which video ids the gallery holds, which card is in front, and how
 * thumbnails load, reload and are released. The static helpers read state through
 * MainMenuManager.Instance, so they can only be read after Host.Start inside a test. The asserts
 * expect ids 501 to 505 spread over three tabs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BrowseTests
{
    /// <summary>
    /// Prefix for the cloned tab buttons. Tests append an index such as [1] to pick one clone.
    /// </summary>
    const string Tabs = Steps.Menu + "/Tabs/Content/RubricButton(Clone)";
    const string DrawerTabs = "Canvas/NavigationActivity/Drawer/Rubrics/Content/DrawerRubricButton(Clone)";
    static ScrollerController Gallery { get { return MainMenuManager.Instance.GetComponent<ScrollerController>(); } }
    /// <summary>
    /// Ids of the videos the gallery currently holds, in order. The tab asserts compare this whole
    /// array.
    /// </summary>
    static int[] Shown { get { return Gallery._data.Select(v => v.Id).ToArray(); } }

    /// <summary>The thumbnail of the card in front, the one that takes taps.</summary>
    static string FrontCard
    {
        get
        {
            // First() throws if no card's CanvasGroup is interactable, so a test fails here when
            // no card takes taps.
            var card = Gallery.photoScroller.animators.First(a => a.GetComponent<CanvasGroup>().interactable);
            // The sprite name ends with the thumbnail file name, so callers match it with
            // EndsWith, for example "/502.png".
            return card.GetComponentInChildren<Image>().sprite.name;
        }
    }

    [Fact]
    public void TheTabsTheDrawerAndTheViewsShowEachRubricsVideosInOrder()
    {
        using (new Device())
        {
            Host.Start();
            Assert.True(Host.Find(Tabs + "[1]").GetComponent<Toggle>().isOn);

            // Tab 2 holds 503 and 504, and tab 0 holds 501 and 504. Video 504 belongs to both
            // tabs.
            Host.Tap(Tabs + "[2]");
            Assert.Equal(new[] { 503, 504 }, Shown);
            Host.Tap(Tabs + "[0]");
            Assert.Equal(new[] { 501, 504 }, Shown);

            Host.Tap("Canvas/NavigationActivity/MainView/ActionBar/DrawerButton");
            // Picking tab 1 in the drawer loads 501, 502 and 505. It also moves the top tab toggle
            // to match and closes the drawer.
            Host.Tap(DrawerTabs + "[1]");
            Assert.Equal(new[] { 501, 502, 505 }, Shown);
            Assert.True(Host.Find(Tabs + "[1]").GetComponent<Toggle>().isOn);
            Assert.False(MainMenuManager.Instance.nav.showedNavigation);

            // A 400 swipe moves one card forward, from 501 at index 0 to 502 at index 1.
            Host.Swipe(Steps.Gallery, 400);
            Assert.EndsWith("/502.png", FrontCard);
            // A list two cells high, so that it can scroll to the second video.
            Host.Find(Steps.Menu + "/Gallery/List").GetComponent<RectTransform>().rect = new Rect(0, 0, 1080, 160);
            // Switches to the list view. After 0.1 s the first active cell is Cell 1, so the list
            // has scrolled to the front video at index 1.
            Host.Tap(Steps.Menu + "/Gallery/ViewButton");
            StandInPlayer.Run(0.1f);
            Assert.Equal("Cell 1", Host.Find(Steps.Menu + "/Gallery/List/Container").transform.Cast<Transform>().First(t => t.gameObject.activeSelf).name);
            // Going back to the gallery keeps index 1, with 502 in front.
            Host.Tap(Steps.Menu + "/Gallery/ViewButton");
            Assert.Equal(1, Gallery.photoScroller.dataIndex);
            Assert.EndsWith("/502.png", FrontCard);

            // Another tab while the list is shown: the list shows that tab's videos.
            Host.Tap(Steps.Menu + "/Gallery/ViewButton");
            Host.Tap(Tabs + "[2]");
            // The query is lazy, so RunUntil and the final assert re-read the active cells each
            // time they evaluate it.
            var cells = Host.Find(Steps.Menu + "/Gallery/List/Container").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponentInChildren<Image>());
            Assert.True(StandInPlayer.RunUntil(() => cells.All(i => i.sprite != null), 9f));
            // Strips the path and ".png" so that only bare ids are compared.
            Assert.Equal(new[] { "503", "504" }, cells.Select(i => i.sprite.name.Split('/').Last().Replace(".png", "")));
        }
    }

    [Fact]
    public void TheGalleryWrapsAroundBothWays()
    {
        using (new Device())
        {
            Host.Start();
            // Three forward swipes over three videos wrap from the last one back to index 0.
            for (int i = 0; i < 3; i++) Host.Swipe(Steps.Gallery, 400);
            Assert.Equal(0, Gallery.photoScroller.dataIndex);
            Assert.EndsWith("/501.png", FrontCard);

            // A backward swipe from index 0 wraps to the last video, index 2 (505).
            Host.Swipe(Steps.Gallery, -400);
            Assert.Equal(2, Gallery.photoScroller.dataIndex);
            Assert.EndsWith("/505.png", FrontCard);

            // A 100 swipe is too short to change the card, so the index stays at 2.
            Host.Swipe(Steps.Gallery, 100);
            Assert.Equal(2, Gallery.photoScroller.dataIndex);
        }
    }

    [Fact]
    public void ACellGivenAnotherVideoReleasesItsSpriteAndAFullCacheDropsTheUnusedOnes()
    {
        using (new Device())
        {
            Host.Start();
            var card = Host.Find(Steps.Gallery + "/Card0/Image").GetComponent<Image>();
            Assert.True(StandInPlayer.RunUntil(() => card.sprite != null, 9f));
            var first = card.sprite;
            Host.Tap(Tabs + "[2]");
            // Unity's overloaded null test: first is still alive after the card shows 503.
            Assert.True(first != null);
            Assert.True(StandInPlayer.RunUntil(() => card.sprite != null && card.sprite != first, 9f));
            Assert.EndsWith("/503.png", card.sprite.name);

            var second = card.sprite;
            // With a cap of 3 sprites, going back to tab 1 overfills the cache. The sprite of 503,
            // no longer shown, is destroyed, while first is shown again and survives.
            ImageManager.Instance.iconLoader.maxSpriteCount = 3;
            Host.Tap(Tabs + "[1]");
            Assert.True(StandInPlayer.RunUntil(() => second == null, 9f));
            Assert.True(first != null);
        }
    }

    [Fact]
    public void AnImageReleasesItsSpriteOnceWhenItChangesAndWhenItIsDestroyed()
    {
        using (new Device())
        {
            Host.Start();
            // Cards 0 and 3 both show the first video.
            var shared = Host.Find(Steps.Gallery + "/Card3/Image").GetComponent<Image>();
            Assert.True(StandInPlayer.RunUntil(() => shared.sprite != null, 9f));
            var sprite = shared.sprite;
            // A cap of 1 lets any sprite that no image holds be dropped.
            ImageManager.Instance.iconLoader.maxSpriteCount = 1;

            var image = Host.Find(Steps.Gallery + "/Card0/Image").GetComponent<ImageURL>();
            // Clearing Card0 and then giving it 503 releases its hold on the shared sprite. Card3
            // still holds it, so it survives.
            image.SetImage("", true);
            image.SetImage(Video.Get(503).ImageUrl, true);
            StandInPlayer.Run(0.1f);
            Assert.True(sprite != null);

            // Destroying Card3 removes the last holder, and within 0.1 s the sprite is destroyed.
            Object.Destroy(Host.Find(Steps.Gallery + "/Card3"));
            StandInPlayer.Run(0.1f);
            Assert.True(sprite == null);
        }
    }

    [Fact]
    public void AThumbnailThatFailedToLoadIsFetchedWhenAskedForAgain()
    {
        using (var device = new Device())
        {
            Host.Start();
            // With the server stopped, the thumbnail requests for tab 2 fail. The wait ends once
            // none is pending.
            device.StopServer();
            Host.Tap(Tabs + "[2]");
            Assert.True(StandInPlayer.RunUntil(() => !ImageManager.Instance.iconLoader.HasPendingRequests, 9f));
            device.StartServer();

            // The Nuevo tab shows 504 on the same cards as Pop Rock did.
            Host.Tap(Tabs + "[0]");
            // Card1 first tried 504 while the server was down. Asking again must fetch it rather
            // than keep the failure.
            var card = Host.Find(Steps.Gallery + "/Card1/Image").GetComponent<Image>();
            Assert.True(StandInPlayer.RunUntil(() => card.sprite != null, 9f));
            Assert.EndsWith("/504.png", card.sprite.name);
        }
    }

    [Fact]
    public void TheRelatedListHoldsTheOtherVideosOfTheFirstRubric()
    {
        using (new Device())
        {
            Host.Start();
            var related = Object.FindObjectOfType<RelatedESDelegate>();
            // The related list for 502 holds the other videos of its first rubric, 501 and 505.
            // They are sorted because cell order is not asserted.
            related.GetRelatedVideos(Video.Get(502));
            var cells = related.scroller.transform.GetChild(0).Cast<Transform>().Where(t => t.gameObject.activeSelf);
            Assert.Equal(new[] { "501", "505" }, cells.Select(c => c.GetComponentInChildren<ImageURL>().myImage.sprite.name.Split('/').Last().Replace(".png", "")).OrderBy(n => n));
        }
    }
}
