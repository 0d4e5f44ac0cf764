/*
 * Contact screen that shows the app version and opens external pages for the terms and the store
 * rating.
 */
using TMPro;
using UnityEngine;

public class ContactManager : SubActivity
{
    public TMP_Text version;

    protected override void Awake()
    {
        version.text = Application.version;
        base.Awake();
    }
		
    public void _GoTerms()
    {
        Application.OpenURL("http://home.clipviewer.example/condiciones");
    }

    public void _RateApp()
    {
        // The Google Play link is built from the running application's identifier.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public void _Contact()
    {
    }
}
