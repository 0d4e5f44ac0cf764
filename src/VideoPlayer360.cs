/*
 * Plays the video at the static videoUrl and mirrors its state in the animator's integer "state"
 * parameter. Awake hooks the player's events and starts preparing; when preparation finishes,
 * playback starts, and an error sets the Error state. Leaving through _GOBACK, through Escape, or
 * two seconds after the end turns VR off, restores portrait and loads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.VR;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(VideoPlayer))]
[RequireComponent(typeof(Animator))]
public class VideoPlayer360 : MonoBehaviour
{
    /// <summary>
    /// Cast to int for the animator, so the order of the members sets the values the animator sees.
    /// </summary>
    public enum VideoState { Loading = 0, Perpared, Playing, Paused, Ended, Error }

    static int stateHash = Animator.StringToHash("state");
    /// <summary>
    /// Read in Awake, so it has to be set before this scene loads.
    /// </summary>
    public static string videoUrl;
    public Material skyboxMaterial;

    public GameObject exitButton;
    public GameObject reticle;

    public GyroCamera gyroCamera;

    VideoPlayer videoPlayer;

    protected Animator animator;

    protected IEnumerator rutinaSalir;

    void Awake()
    {
        videoPlayer = GetComponent<VideoPlayer>();
        animator = GetComponent<Animator>();

        // Playback starts only from OnVideoPrepared.
        videoPlayer.playOnAwake = false;
        videoPlayer.prepareCompleted += OnVideoPrepared;
        videoPlayer.errorReceived += OnVideoError;
        videoPlayer.loopPointReached += OnVideoEnded;

        SetVideo(videoUrl);
    }

    IEnumerator Start()
    {
        UICircle.Instance.Hide();
		yield return new WaitForSeconds(0.5f);

		if (PlayerData.VRModeEnabled)
		{
			VRSettings.LoadDeviceByName("cardboard");
		}

		// VR is enabled a frame after the device is loaded, and the gyro camera is used only when
		// VR mode is off.
		yield return null;
		VRSettings.enabled = PlayerData.VRModeEnabled;

		gyroCamera.enabled = !PlayerData.VRModeEnabled;
    }

	void OnVideoPrepared(VideoPlayer source)
	{
		animator.SetInteger(stateHash, (int)VideoState.Perpared);
		Play();
	}

	void OnVideoEnded(VideoPlayer source)
	{
		Utils.WaitAndDo(this, 2f, ()=>
		{
			_GOBACK();
		});
	}

	void OnVideoError(VideoPlayer source, string message)
	{
		animator.SetInteger(stateHash, (int)VideoState.Error);
	}

    public void SetVideo(string url)
    {
        animator.SetInteger(stateHash, (int)VideoState.Loading);
        videoPlayer.url = url;
        videoPlayer.Prepare();
    }

    public void Play()
    {
        reticle.SetActive(false);
        animator.SetInteger(stateHash, (int)VideoState.Playing);
        videoPlayer.Play();
    }

    public void Pause()
    {
        animator.SetInteger(stateHash, (int)VideoState.Paused);
        videoPlayer.Pause();
    }

    public void Replay()
    {
        videoPlayer.frame = 0;
        videoPlayer.Play();
    }

	public void Retry ()
	{
		videoPlayer.Prepare();
	}

	public void _GOBACK()
	{
		// rutinaSalir is never cleared, so only the first call starts the exit; later calls from
		// Update or the end timer do nothing.
		if (rutinaSalir == null)
		{
			rutinaSalir = RutinaBack();
			StartCoroutine(rutinaSalir);
		}
	}

	IEnumerator RutinaBack()
	{
        if (videoPlayer.isPlaying)
        {
            videoPlayer.Stop();
        }
		Camera.main.clearFlags = CameraClearFlags.SolidColor;
		VRSettings.enabled = false;

		yield return null;
		Screen.orientation = ScreenOrientation.Portrait;
		yield return null;
		Screen.fullScreen = false;
		yield return null;
		// Read by ScrollerController.Init, which reopens the photo viewer at the last rubric and
		// video.
		LoginManager.comeFromVideo = true;
		SceneManager.LoadScene(0);
	}

    void Update ()
    {
        // GetKey is true on every frame the key is held, and _GOBACK ignores the repeats.
        if(Input.GetKey(KeyCode.Escape))
        {
            _GOBACK();
        }
    }
}
