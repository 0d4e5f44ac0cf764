/*
 * Opens external web pages through Application.OpenURL: _ShowTerms and MoreInfo open the terms
 * page, and _ShowCancelation opens the cancellation help page.
 */
using UnityEngine;
using UnityEngine.UI;

public class TermsManager : MonoBehaviour {
    public const string appleCancelationURL = "https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/manageSubscriptions";

    public const string termsURL = "http://home.portal.example/condiciones";
    public const string cancelationURL = "http://home.portal.example/ayudaPortalWifi";
    /// <summary>
    /// Holds the same address as termsURL.
    /// </summary>
    public const string privacyURL = "http://home.portal.example/condiciones";

    public void _ShowTerms()
    {
        Application.OpenURL(termsURL);
    }

    public void MoreInfo()
    {
        Application.OpenURL(termsURL);
    }

    public void _ShowCancelation()
    {
        if (PlayerData.SubscribedThroughStore || DVLoginMcm.IsTestUser())
        {
            Application.OpenURL(cancelationURL);
        }
        else
        {
            Application.OpenURL(cancelationURL);
        }
    }
}
