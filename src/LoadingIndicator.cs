/*
 * Full-screen loading spinner kept as a scene singleton. Awake registers the instance, and the
 * getter finds it in the scene if it is read earlier. Show turns on the canvas, restarts the
 * spinner and shows the glasses text only in VR mode; Hide turns the canvas off, and Visible
 * reports the last of the two calls.
 */
using TMPro;
using UnityEngine;

public class LoadingIndicator : MonoBehaviour
{
    public GameObject canvas;
    public Animator animator;

    public TextMeshProUGUI glassesText;

    private bool _visible;

    public bool Visible
    {
        get
        {
            return _visible;
        }
    }

    private static LoadingIndicator _instance;
    public static LoadingIndicator Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LoadingIndicator>();
                _instance.Init();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void Init()
    {

    }

    public void Show()
    {
        canvas.SetActive(true);
        animator.Play("LoadingSpinner");
        _visible = true;
        // The glasses hint follows the VR setting at the moment Show is called, not later changes.
        glassesText.enabled = PlayerData.VRModeEnabled;
    }

    public void Hide()
    {
        canvas.SetActive(false);
        _visible = false;
    }
}
