/*
 * Plays videos in scene 1 from the gallery and checks each way out. A subscriber plays, pauses,
 * replays and returns to the same card; without a subscription the login shows instead; and a
 * failed load under headset mode ends in retry. Subscribe taps the gallery to reach the login
 * form, so it must run after Host.Start.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.VR;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// A store receipt plus the login check button makes the account a subscriber.
    /// </summary>
    static void Subscribe()
    {
        StandInStore.IssueReceipt(Scenes.ProductId);
        Host.Tap(Steps.Gallery);
        Host.Tap(Steps.Login + "/Main/CheckButton");
    }

    /// <summary>
    /// Name of the Player animator's state, used to wait for Playing, Paused or Error.
    /// </summary>
    static string PlayerState { get { return Host.Find("Player").GetComponent<Animator>().currentState; } }

    [Fact]
    public void ASubscriberPlaysTheVideoAndComesBackToItAfterTheEnd()
    {
        using (new Device())
        {
            Host.Start();
            // Flat mode: during play the gyro camera is on and VR is off.
            Host.Tap("Canvas/ChoosePanel/FlatButton");
            Subscribe();
            // Moves to 502 so that the return can be checked against card index 1.
            Host.Swipe(Steps.Gallery, 400);
            Host.Tap(Steps.Gallery);

            // Build index 1 is the player scene, and index 0 is the menu.
            Assert.True(StandInPlayer.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1 && PlayerState == "Playing", 9f));
            Assert.Equal("https://cdn.video-portal.example/files/videos/502.mp4", VideoPlayer360.videoUrl);
            Assert.False(Host.Find("Canvas/UICircle").activeSelf);
            Assert.False(Host.Find("Player/Reticle").activeSelf);
            Host.Tap("Player/Controls/PauseButton");
            Assert.Equal("Paused", PlayerState);
            Host.Tap("Player/Controls/PlayButton");
            Assert.True(Host.Find("Player").GetComponent<UnityEngine.Video.VideoPlayer>().isPlaying);
            StandInPlayer.Run(1f);
            Host.Tap("Player/Controls/ReplayButton");
            // Replay seeks back near the first frame.
            Assert.True(Host.Find("Player").GetComponent<UnityEngine.Video.VideoPlayer>().frame < 5);
            Assert.True(Host.Find("Main Camera").GetComponent<GyroCamera>().enabled);
            Assert.False(VRSettings.enabled);

            // After the video ends, the app returns to scene 0 within 6 s without showing the
            // login or the cover.
            Assert.True(StandInPlayer.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 0, 6f));
            StandInPlayer.Run(0.2f);
            Assert.False(Steps.LoginShown);
            Assert.False(Host.Find("Canvas/Cover").activeSelf);
            var gallery = MainMenuManager.Instance.GetComponent<ScrollerController>();
            Assert.Equal(66079, gallery.idActual);
            // The gallery comes back on the card that was played, index 1.
            Assert.Equal(1, gallery.photoScroller.dataIndex);
        }
    }

    [Fact]
    public void WithoutASubscriptionAVideoShowsTheLogin()
    {
        using (new Device())
        {
            Host.Start();
            Host.Tap(Steps.Gallery);
            StandInPlayer.Run(0.5f);
            Assert.True(Steps.LoginShown);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
    }

    [Fact]
    public void AnUnreachableVideoGivesTheErrorStateAndHeadsetModeTurnsVROn()
    {
        using (var device = new Device())
        {
            Host.Start();
            Host.Tap("Canvas/ChoosePanel/VRButton");
            Subscribe();
            // Deleting the file of 501 makes the load fail, which puts the player in Error.
            System.IO.File.Delete(System.IO.Path.Combine(device.ServerData, "files", "videos", "501.mp4"));
            Host.Tap(Steps.Gallery);

            Assert.True(StandInPlayer.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1 && PlayerState == "Error", 9f));
            StandInPlayer.Run(1f);
            // Headset mode loads the VR device and turns off the gyro camera.
            Assert.Equal("cardboard", VRSettings.loadedDeviceName);
            Assert.True(VRSettings.enabled);
            Assert.False(Host.Find("Main Camera").GetComponent<GyroCamera>().enabled);
            // Writing a 90-byte file back lets the retry reach Playing.
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(device.ServerData, "files", "videos", "501.mp4"), new byte[90]);
            Host.Tap("Player/Controls/RetryButton");
            Assert.True(StandInPlayer.RunUntil(() => PlayerState == "Playing", 9f));

            // Escape leaves the player within 1 s and turns VR off again.
            Host.Key("Escape");
            Assert.True(StandInPlayer.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 0, 1f));
            Assert.False(VRSettings.enabled);
        }
    }
}
