using UnityEngine;

/// <summary>
/// Holds the menu's root activity and the black screen, and routes the back key and the bar's
/// back button to the section on top.
/// </summary>
public class UIManager : MonoBehaviour
{
    private static UIManager _instance;

    public static UIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIManager>();
            }

            return _instance;
        }
    }

    public Section activity;
    public GameObject blackScreen;

    public Section CurrentSection
    {
        get
        {
            return activity;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        // Showing the activity pushes its default section, and that one its own.
        activity.InstantShow(true);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackPressed();
        }
    }

    /// <summary>
    /// The back of the section on top, which hands it to its parent when it has nothing to pop.
    /// </summary>
    public void BackPressed()
    {
        CurrentSection.CurrentSection.Back();
    }

    /// <summary>
    /// Back at the root: the app closes.
    /// </summary>
    public void Back()
    {
        Application.Quit();
    }
}
