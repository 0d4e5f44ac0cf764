/*
 * Checks that each Host.Start syncs rubrics and videos from the device's copy of the server JSON
 * into the menu tabs, the gallery and local storage. Other tests cover a video dropped from the
 * server, an empty catalogue, an error reply and a stopped server. Tests edit those files before
 * or between starts on one device.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SyncTests
{
    static ScrollerController Gallery { get { return MainMenuManager.Instance.GetComponent<ScrollerController>(); } }

    [Fact]
    public void TheStartSyncsTheTabsAndTheGallery()
    {
        using (new Device())
        {
            Host.Start();

            var tabs = MainMenuManager.Instance.rSelector.rubricButtons;
            Assert.Equal(new[] { "Nuevo", "Electro", "Pop Rock" }, tabs.Select(t => t.text.text));
            Assert.Equal(new[] { 501, 502, 505 }, Gallery._data.Select(v => v.Id));
            Assert.Equal(new[] { 501, 504 }, Video.GetAllFromRubricOrdered(1337).Select(v => v.Id));
            Assert.Equal("https://cdn.video-portal.example/files/videos/501.mp4", Gallery._data[0].VideoUrl);
            Assert.False(Host.Find("Canvas/Cover").activeSelf);
        }
    }

    [Fact]
    public void ASecondSyncDropsWhatTheServerNoLongerLists()
    {
        using (var device = new Device())
        {
            Host.Start();
            string videos = Path.Combine(device.ServerData, "content", "videos.json");
            var json = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(videos));
            // The last entry of the inner data array is video 505, as the asserts after the second
            // start show.
            json["data"]["data"].Last.Remove();
            File.WriteAllText(videos, json.ToString());

            Host.Start();

            Assert.DoesNotContain(Video.GetAll(), v => v.Id == 505);
            Assert.Equal(new[] { 501, 502 }, Gallery._data.Select(v => v.Id));
        }
    }

    [Fact]
    public void AnEmptyCatalogueSelectsTheNuevoTab()
    {
        using (var device = new Device())
        {
            // Both files answer code 200 with an empty data array, so the sync succeeds with
            // nothing to add. The Nuevo tab is still built and selected, with gallery id 1337.
            const string empty = "{\"code\":200,\"error\":0,\"data\":{\"data\":[]}}";
            File.WriteAllText(Path.Combine(device.ServerData, "content", "rubrics.json"), empty);
            File.WriteAllText(Path.Combine(device.ServerData, "content", "videos.json"), empty);

            Host.Start();

            var tabs = MainMenuManager.Instance.rSelector.rubricButtons;
            Assert.Equal(new[] { "Nuevo" }, tabs.Select(t => t.text.text));
            Assert.True(tabs[0].GetComponent<UnityEngine.UI.Toggle>().isOn);
            Assert.Equal(1337, Gallery.idActual);
        }
    }

    [Fact]
    public void AFailedSyncKeepsTheDataAndTheCover()
    {
        using (var device = new Device())
        {
            Host.Start();
            // A code 500 reply with error 1 makes the next sync fail, which logs ERROR and leaves
            // the stored data alone.
            File.WriteAllText(Path.Combine(device.ServerData, "content", "rubrics.json"), "{\"code\":500,\"error\":1}");
            using (var output = new Steps.Output())
            {
                Host.Start();
                Assert.Contains("ERROR", output.Text);
            }
            Assert.True(Host.Find("Canvas/Cover").activeSelf);
            Assert.Equal(5, Video.GetAll().Count);

            // With the server stopped, the next start cannot sync and keeps the cover and stored
            // rubrics.
            device.StopServer();
            Host.Start();
            Assert.True(Host.Find("Canvas/Cover").activeSelf);
            Assert.Equal(3, Rubric.GetAll().Count);
        }
    }
}
