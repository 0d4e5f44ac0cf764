/*
 * First-launch panel that lets the user pick VR or non-VR mode. It appears only while
 * PlayerData.FirstAccess is set, and choosing clears that flag, turns on the matching toggle and
 * closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoosePanel : MonoBehaviour
{
    public GameObject toggle1;
    public GameObject toggle2;

    public void Awake()
    {
        gameObject.SetActive(PlayerData.FirstAccess);
    }

    public void ChooseMode(int i)
    {
        if(PlayerData.FirstAccess)
        {
            PlayerData.FirstAccess = false;
        }
        // Index 0 means VR mode; any other value selects the second toggle.
        PlayerData.VRModeEnabled = i == 0;

        if(PlayerData.VRModeEnabled)
        {
            toggle1.GetComponent<Toggle>().isOn = true;
        }
        else
        {
            toggle2.GetComponent<Toggle>().isOn = true;
        }

        gameObject.SetActive(false);
    }
}
