/*
 * Drives a slider and two time labels. While playback is flagged on, each frame resets the slider
 * and blanks the current-time label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TimeBar : MonoBehaviour
{
	public Slider m_srcSlider;
	public TextMeshProUGUI currentSongTime;
	public TextMeshProUGUI songTime;
	
    bool playingSong;
    public void SetVideoTime()
	{
	    // The second argument is empty, so the label reads "0".
	    songTime.text = string.Format("{0}{1}", 0, string.Empty);
	}
    

	public void PlaySongBar(bool value)
	{
        playingSong = value;
	}

	public void Reset()
	{
		m_srcSlider.value = 0f;
        // With both arguments zero, the label reads "00:00".
        currentSongTime.text = string.Format("{0:#00}:{1:00}",0, 0);
    }

	private void Update()
	{
        if (playingSong)
        {
        	m_srcSlider.value = 0;
        	currentSongTime.text = string.Empty;
        }
	}
}
