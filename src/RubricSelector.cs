/*
 * Builds the rubric toggle buttons: each rubric gets a button in the horizontal bar and a twin in
 * the drawer, each list in its own ToggleGroup. RefreshList adds the fixed news rubric first, then
 * stored rubrics sorted by Order, and selects one. RefreshToggles syncs the bar with an id chosen
 * elsewhere. The static refreshing flag is raised during both so RubricButton ignores the toggle
 * changes they cause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// clase para seleccionar que rubrica mostramos de las existentes
/// </summary>
public class RubricSelector : MonoBehaviour
{
    public RubricButton rbPrefab,rbDrawerPrefab;
    public Transform container,containerDrawer;
    public ScrollRect scroll;
    public List<RubricButton> rubricButtons = new List<RubricButton>();
    public List<RubricButton> drawerButtons = new List<RubricButton>();
    //cuando está refrescando, evitamos cambiar de rubrica
    public static bool refreshing;

    //refrescalas
    public void RefreshList()
    {
        refreshing = true;
        List<Rubric> newRubrics = Rubric.GetAll();
        // Labels starting with NEW_ are dropped; OrderBy is stable, so rubrics with equal Order
        // keep the order GetAll returned.
        newRubrics = newRubrics.Where(x => !x.Label.StartsWith("NEW_")).OrderBy(y => y.Order).ToList();
        AddNewsRub();
        newRubrics.ForEach(r =>
        {
            AddRubric(r);
        });
        // The first stored rubric is selected, or "Nuevo" when there is none.
        RubricButton first = rubricButtons[Math.Min(1, rubricButtons.Count - 1)];
        // Because refreshing is still true, turning the toggle on does not call
        // ChangeRubrikButton, so the id is written to the scroller directly.
        MainMenuManager.Instance.GetComponent<ScrollerController>().idActual = first.rubricId;
        first.GetComponent<Toggle>().isOn = true;
        refreshing = false;
    }

    public void AddNewsRub()
    {
        // Built from API.NEWSRUBRICID and the fixed label Nuevo, so it exists even when no rubrics
        // are stored.
        AddRubric(new Rubric(API.NEWSRUBRICID, "Nuevo", 1, DateTime.Now));
    }

    public void AddRubric(Rubric r)
    {
        // worldPositionStays false keeps the prefab's local layout under the container.
        RubricButton rb = Instantiate(this.rbPrefab, container, false);
        rb.SetData(r,false);
        rb.GetComponent<Toggle>().group = container.GetComponent<ToggleGroup>();
        rubricButtons.Add(rb);

        RubricButton rbD = Instantiate(this.rbDrawerPrefab, containerDrawer, false);
        rbD.SetData(r,true);
        rbD.GetComponent<Toggle>().group = containerDrawer.GetComponent<ToggleGroup>();
        drawerButtons.Add(rbD);
    }

    void DeleteAllButtons()
    {
        for (int i = 0; i < rubricButtons.Count; i++)
        {
            GameObject.Destroy(rubricButtons[i].gameObject);
        }
        rubricButtons.Clear();
    }

    public void RefreshToggles(int idActual)
    {
        refreshing = true;
        //en el array de rubricas por id, buscamos la que tiene el id dado y ponemos su toggle a true
        for (int i = 0; i < rubricButtons.Count; i++)
        {
            rubricButtons[i].GetComponent<Toggle>().isOn = rubricButtons[i].rubricId==idActual;
            if (rubricButtons[i].rubricId == idActual)
            {
                // Scrolls the bar to the selected button: its left edge (local x minus half its
                // width) divided by the content width, clamped to 0..1. Example: x 300, width 100,
                // content width 1000 gives (300 - 50) / 1000 = 0.25.
                scroll.horizontalNormalizedPosition = Mathf.Clamp01((rubricButtons[i].transform.localPosition.x-rubricButtons[i].GetComponent<RectTransform>().sizeDelta.x/2) / (rubricButtons[i].transform.parent.GetComponent<RectTransform>().sizeDelta.x));
            }
        }
        refreshing = false;
    }
}
