/*
 * Shows a login message: FeedBack writes the text into either the good or the bad label and plays
 * the matching animator state. The instance property finds the scene's FeedbackManager on first
 * use and caches it.
 */
using UnityEngine;
using TMPro;

public class FeedbackManager : MonoBehaviour
{
    private static FeedbackManager _instance;
    // Singleton
    public static FeedbackManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FeedbackManager>();
            }
            return _instance;
        }
    }
    public Animator myAnim;
    public TMP_Text goodLabel;
    public TMP_Text badLabel;

	public void FeedBack (string mensaje, bool good = false)
    {
        if (good)
        {
            goodLabel.text = mensaje;
            myAnim.Play("LoginFeedbackWelcome");
        }
        else
        {
            badLabel.text = mensaje;
            myAnim.Play("LoginFeedback");
        }
    }
}
