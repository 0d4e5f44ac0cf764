/*
 * Toggle button for one rubric, used both in the top bar and in the drawer. When it is switched on
 * outside a refresh, it tells the ScrollerController to change rubric, and the drawer copy also
 * closes the navigation.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RubricButton : MonoBehaviour
{
    public TextMeshProUGUI text;
    public int rubricId;
    public bool soyDrawer;


    public void _OnPressed(bool b)
    {
        if(b && !RubricSelector.refreshing && GetComponent<Toggle>().isOn)
        {
            MainMenuManager.Instance.GetComponent<ScrollerController>().ChangeRubrikButton(rubricId,soyDrawer);
            if(soyDrawer)
            {
                MainMenuManager.Instance.nav.Back();
            }
        }
    }
    public void SetData(Rubric r, bool isDrawer)
    {
        text.text = r.Label;
        rubricId = r.Id;
        
        soyDrawer = isDrawer;
    }
}
