/*
 * Covers settings-side features: choosing flat or VR viewing and its effect on the loading hint,
 * the addresses the links open, and the Android call made by the cast button. The link and cast
 * tests read Steps.Output, which collects the lines the app writes, such as "OpenURL: ..." and
 * "Java: ...".
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ExtrasTests
{
    /// <summary>
    /// Ends with a slash so that toggle names can be appended directly.
    /// </summary>
    const string Mode = "Canvas/NavigationActivity/MainView/Settings/Section/Mode/";

    [Fact]
    public void TheViewingModeIsChosenSwitchedAndShownByTheLoadingHint()
    {
        using (new Device())
        {
            Host.Start();
            // Picking VR on the first-run panel sets the preference, turns on the settings toggle
            // and hides the panel.
            Host.Tap("Canvas/ChoosePanel/VRButton");
            Assert.True(PlayerData.VRModeEnabled);
            Assert.True(Host.Find(Mode + "VRToggle").GetComponent<Toggle>().isOn);
            Assert.False(Host.Find("Canvas/ChoosePanel").activeSelf);

            // A store receipt plus the login check makes the user a subscriber, so _GoToSong can
            // start loading.
            UnityEngine.Purchasing.StandInStore.IssueReceipt(Scenes.ProductId);
            Host.Tap(Steps.Gallery);
            Host.Tap(Steps.Login + "/Main/CheckButton");
            MainMenuManager.Instance._GoToSong(Video.Get(501));
            // The glasses hint shows only while VR mode is on.
            Assert.True(LoadingIndicator.Instance.glassesText.enabled);
            StandInPlayer.Run(6f);
            Host.Tap("Canvas/NavigationActivity/MainView/ActionBar/DrawerButton");
            // Item1 opens Settings.
            Host.Tap("Canvas/NavigationActivity/Drawer/Items/Item1");
            Host.Tap(Mode + "FlatToggle");
            Assert.False(PlayerData.VRModeEnabled);
            Assert.False(Host.Find(Mode + "VRToggle").GetComponent<Toggle>().isOn);
            MainMenuManager.Instance._GoToSong(Video.Get(501));
            Assert.False(LoadingIndicator.Instance.glassesText.enabled);
        }
    }

    [Fact]
    public void TheLinksPrintTheAddressesTheyOpen()
    {
        using (new Device())
        using (var output = new Steps.Output())
        {
            Host.Start();
            Host.Tap(Steps.Gallery);
            // The extra argument names the link inside the tapped text.
            Host.Tap(Steps.Login + "/Main/StoreText", "ios");
            Host.Tap(Steps.Login + "/Main/LegalText", "info");
            Assert.True(Host.Shown(Host.Find(Steps.Login + "/InfoSection")));
            Host.Tap(Steps.Login + "/BackButton");

            string nav = "Canvas/NavigationActivity/";
            Host.Tap(nav + "MainView/ActionBar/DrawerButton");
            // Item2 opens Terms. Its terms and more-info buttons both open termsURL, which is why
            // two consecutive termsURL lines are asserted.
            Host.Tap(nav + "Drawer/Items/Item2");
            foreach (var b in new[] { "TermsButton", "MoreInfoButton", "CancelButton" }) Host.Tap(nav + "MainView/Terms/Section/" + b);
            // Two taps: the first goes back from Terms, and the second opens the drawer.
            Host.Tap(nav + "MainView/ActionBar/DrawerButton");
            Host.Tap(nav + "MainView/ActionBar/DrawerButton");
            Host.Tap(nav + "Drawer/Items/Item3");
            Host.Tap(nav + "MainView/Contact/Section/TermsButton");
            Host.Tap(nav + "MainView/Contact/Section/RateButton");

            string text = output.Text;
            Assert.Contains("OpenURL: https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/manageSubscriptions", text);
            // Carriage returns are removed so the check holds with either line ending.
            Assert.Contains("OpenURL: " + TermsManager.termsURL + "\n" + "OpenURL: " + TermsManager.termsURL, text.Replace("\r", ""));
            Assert.Contains("OpenURL: " + TermsManager.cancelationURL, text);
            Assert.Contains("OpenURL: http://home.clipviewer.example/condiciones", text);
            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=" + Application.identifier, text);
            // The Contact section shows the app version.
            Assert.Equal(Application.version, Host.Find(nav + "MainView/Contact/Version").GetComponent<TMPro.TMP_Text>().text);
        }
    }

    [Fact]
    public void TheCastButtonStartsTheCastSettingsIntent()
    {
        using (new Device())
        using (var output = new Steps.Output())
        {
            Host.Start();
            Host.Tap("Canvas/NavigationActivity/MainView/ActionBar/CastButton");
            Assert.Contains("Java: com.unity3d.player.UnityPlayer.currentActivity.startActivity(new android.content.Intent(\"android.provider.Settings.ACTION_CAST_SETTINGS\"))", output.Text);
        }
    }
}
