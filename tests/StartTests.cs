/*
 * Checks the first start on a new device: the menu shows, the login and black screen stay hidden,
 * and the mode chooser opens. Tapping the flat button closes the chooser and turns on the
 * flat-mode toggle in settings.
 */
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartShowsTheMenuAndTheModeChooserOnTheFirstAccessOnly()
    {
        using (new Device())
        {
            Host.Start();

            Assert.True(Host.Shown(Host.Find(Steps.Menu)));
            Assert.False(UIManager.Instance.blackScreen.activeSelf);
            // Before any sign-in the login stays closed until a video is tapped.
            Assert.False(Steps.LoginShown);
            Assert.True(Host.Find("Canvas/ChoosePanel").activeSelf);

            Host.Tap("Canvas/ChoosePanel/FlatButton");
            Assert.False(Host.Find("Canvas/ChoosePanel").activeSelf);
            Assert.True(Host.Find("Canvas/NavigationActivity/MainView/Settings/Section/Mode/FlatToggle").GetComponent<Toggle>().isOn);

            Host.Tap(Steps.Gallery);
            Assert.True(Steps.LoginShown);

            // This second start runs on the same device and data folder, so the mode chosen
            // earlier still holds and the chooser stays closed.
            Host.Start();
            Assert.False(Host.Find("Canvas/ChoosePanel").activeSelf);
        }
    }
}
