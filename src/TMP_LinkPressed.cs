/*
 * Turns clicks on TextMeshPro link tags into a UnityEvent carrying the clicked link's ID, so links
 * inside text can call handlers set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

public class TMP_LinkPressed : MonoBehaviour, IPointerClickHandler
{
    private TextMeshProUGUI myText;

    public OnLinkPressedEvent onLinkPressed;

    [System.Serializable]
    public class OnLinkPressedEvent : UnityEvent<string> { }

    private void Awake()
    {
        myText = GetComponent<TextMeshProUGUI>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Returns -1 when the click hits no link, so clicks on plain text raise nothing.
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(myText, eventData.position, eventData.enterEventCamera);
        if (linkIndex >= 0)
        {
            string linkID = myText.textInfo.linkInfo[linkIndex].GetLinkID();
            onLinkPressed.Invoke(linkID);
        }
    }
}
