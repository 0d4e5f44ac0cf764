/*
 * Keeps a Toggle in step with PlayerData.VRModeEnabled. Only switching the toggle on writes its
 * isVR value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleVR : MonoBehaviour {

	public bool isVR = true;
	void Awake () {
		GetComponent<Toggle>().isOn = (PlayerData.VRModeEnabled == isVR);
	}

	public void OnChange(bool b)
	{
		if(b)
		{
			PlayerData.VRModeEnabled = isVR;
		}
	}
}
