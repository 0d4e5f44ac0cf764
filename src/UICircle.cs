using UnityEngine;

/// <summary>
/// The circle shown while the player scene loads; the player hides it once it starts.
/// </summary>
public class UICircle : MonoBehaviour
{
    private static UICircle _instance;

    public static UICircle Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UICircle>();
            }

            return _instance;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
