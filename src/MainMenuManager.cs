/*
 * Main menu screen. It initializes the ScrollerController and restores the system sleep timeout
 * whenever the menu is shown, and it starts the 360 video scene when a video is chosen.
 * PlayerData.LoggedInBefore decides between playing the video and reopening the login content
 * through LoginManager. The back key closes the navigation drawer while it is open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class MainMenuManager : SubActivity
{

    private static MainMenuManager _instance;

    public NavigationActivity nav;

    public RubricSelector rSelector;

    const int TEXTMAXLENGTH = 15;

    public GameObject canvas;
    public static MainMenuManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MainMenuManager>();
            }

            return _instance;
        }
    }

    protected override void ShowDefaultSection()
    {
        GetComponent<ScrollerController>().Init();
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        base.ShowDefaultSection();
    }

    public override void InstantShow(bool b)
    {
        if (b)
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            GetComponent<ScrollerController>().Init();
        }
        base.InstantShow(b);
    }

    //funcion que se llama cuando se clica a una cancion
    Video lockedSong;
    /// <summary>
    /// Saves the current rubric and scroll index so the menu can return to the same video, then
    /// switches to landscape fullscreen behind the black screen and loads scene index 1
    /// asynchronously.
    /// </summary>
    public void _GoToSong(Video s)
    {
        if (PlayerData.LoggedInBefore)
        {
            VideoPlayer360.videoUrl = s.VideoUrl;
            LoadingIndicator.Instance.Show();
            //guarda en que rubrica y que video está para que al volver vaya a dicho video
            PlayerData.LastRubrik = GetComponent<ScrollerController>().idActual;
            PlayerData.LastVideoID = GetComponent<ScrollerController>().photoScroller.dataIndex;

            UIManager.Instance.blackScreen.SetActive(true);
            Screen.orientation = ScreenOrientation.Landscape;
            Screen.fullScreen = true;

            SceneManager.LoadSceneAsync(1);
        }
        else
        {
            //si el usuario no es premium, vuelve al login
            LoginManager.Instance.Show(true);
        }
    }

    /// <summary>
    /// Removes itself from sceneLoaded on its first call, makes the loaded scene active and hides
    /// the loading indicator.
    /// </summary>
    void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= SceneLoaded;
        SceneManager.SetActiveScene(scene);
        LoadingIndicator.Instance.Hide();
    }
    
    // Use this for initialization
    void Start()
    {
        
    }
    //tecla de ir para atrás
    public override void Back()
    {
        // The current section is cast to NavigationActivity, which throws if it is another type;
        // while the drawer is shown, back toggles it instead of leaving the menu.
        if (((NavigationActivity)UIManager.Instance.CurrentSection).showedNavigation)
        {
            ((NavigationActivity)UIManager.Instance.CurrentSection).drawer.ShowOrHide();
        }
        else
        {
            base.Back();
        }
    }
}
