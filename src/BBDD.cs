/*
 * Acts as the app's database entry point. A static accessor resolves the scene's SQLManager. Init
 * migrates the schema before anything reads it. Start then either triggers a remote refresh or,
 * when returning from a video, rebuilds the menu lists straight away. A loading cover stays on
 * from Refresh until the API reports completion; the handler then unsubscribes itself and, on
 * success, hides the cover and reinitialises the rubric selector and scroller.
 */
using UnityEngine;

public class BBDD : MonoBehaviour
{
    /// <summary>
    /// Schema version this build expects; Init writes it to PlayerData after any migration has run.
    /// </summary>
    private const int CURRENTDATABASEVERSION = 2;
    public GameObject tapadillo;
    private static SQLManager _instance;
    public ScrollerController mainScrollerController;

	public static SQLManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SQLManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// The first BBDD to wake claims its own SQLManager as the shared instance and migrates. A
    /// later object whose SQLManager differs is destroyed, so only one database component survives.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = GetComponent<SQLManager>();
            Init();
        }
        else if (_instance != GetComponent<SQLManager>())
        {
            Destroy(gameObject);
        }
    }

    private void OnRefreshCompleted(bool b)
    {
        // Unsubscribes first, so the next Refresh, which subscribes again, does not get this
        // handler twice.
        API.OnRefreshCompleted -= OnRefreshCompleted;

        if(b)
        {
            Debug.Log("BBDD Actualizada");
            tapadillo.SetActive(false);
            MainMenuManager.Instance.rSelector.RefreshList();
            mainScrollerController.Init();
        }
        else
        {
            Debug.Log("ERROR");
        }
    }

    /// <summary>
    /// Migrations run only when a version key already exists and is below the current one. Example:
    /// stored version 1 adds the Order column, defaulting to 0, to VideoRubricPair, sets the
    /// version to 2 and commits. A fresh install with no key runs no migration.
    /// </summary>
    private void Init()
    {
        if (PlayerPrefs.HasKey("database.version"))
        {
            if (PlayerData.DatabaseVersion < CURRENTDATABASEVERSION)
            {
                _instance.BeginTransaction();
                if (PlayerData.DatabaseVersion == 1 || PlayerData.DatabaseVersion == 0)
                {
                    _instance.Execute("ALTER TABLE `VideoRubricPair` ADD COLUMN `Order` INTEGER DEFAULT 0");
                    PlayerData.DatabaseVersion = 2;
                    Debug.Log("Actualizo la BBDD a la version 2");
                }
				_instance.Commit();
            }
        }

        // Stamped unconditionally, including on a first launch where no key exists yet. Init runs
        // from Start and also from Awake when Awake claims the instance; a second run finds the
        // version current and does nothing else.
        PlayerData.DatabaseVersion = CURRENTDATABASEVERSION;
    }

    // Use this for initialization
    void Start()
    {
        Input.multiTouchEnabled = false;
        UnityThreadHelper.EnsureHelper();
        Application.targetFrameRate = 60;
        Init();
        // When coming back from a video, the network refresh is skipped and the lists are rebuilt
        // from stored data.
        if(!LoginManager.comeFromVideo)
        {
            Refresh();
        }
        else
        {
            tapadillo.SetActive(false);
            MainMenuManager.Instance.rSelector.RefreshList();
            mainScrollerController.Init();
        }
    }

    public void Refresh()
    {
        // The cover is shown before the call, and only OnRefreshCompleted hides it, on success. A
        // failed refresh leaves it visible.
        tapadillo.SetActive(true);
        API.OnRefreshCompleted += OnRefreshCompleted;
        API.Refresh();
    }
}
