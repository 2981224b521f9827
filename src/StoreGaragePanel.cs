/*
 * Builds the garage scroll list from the player's taxis each time the panel is shown or a taxi is
 * sold, and keeps the diagnosis paper matched to the focused taxi.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(ScrollNextPrev))]
public class StoreGaragePanel : MonoBehaviour {

    public GameObject _elementObject;
    public GameObject _elementGroup;
	public GameObject _techDiagPaper;

	void Start() {
    }

    void OnShowPanel(bool show) {
        if(show) {
            RefreshElements();
        }
    }

    public void RefreshElements() {
		ScrollNextPrev scrollNextPrev = GetComponent<ScrollNextPrev> ();

        // Clears the old elements first so that list positions match TaxisList, which
        // ScrollNextPrevFocus relies on.
        scrollNextPrev.ResetScroll();

        List<Taxi> taxis = Chauffeur.Instance.TaxisList;
        for (int i = 0; i < taxis.Count; i++) {
            Taxi taxi = taxis [i];
            GameObject newElem = Instantiate (_elementObject, _elementGroup.transform);
			newElem.SetActive (true);

            StoreGarageElement garageElement = newElem.GetComponent<StoreGarageElement> ();
			Sprite taxiSymbol = SpawnTaxi.Instance.AllCarSymbols[(int)taxi.Brand].intactSprite;
			// The intact sprite is the default; a crashed or broken condition overrides it.
			if (taxi.TechDiagnosis.GetHealthCondition () == HealthConditions.Crashed) {
                taxiSymbol = SpawnTaxi.Instance.AllCarSymbols[(int)taxi.Brand].crashedSprite;
			}
			if (taxi.TechDiagnosis.GetHealthCondition () == HealthConditions.Broken) {
                taxiSymbol = SpawnTaxi.Instance.AllCarSymbols[(int)taxi.Brand].brokenSprite;
			}
            garageElement._symbolImage.sprite = taxiSymbol;
            garageElement._nameText.text = taxi.Name;
			garageElement.TaxiId = taxi.Id;

            scrollNextPrev.ItemElements.Add(newElem);
        }

		// Fills the paper with the current taxi and scrolls to its index after a short delay.
		GetComponent<ScrollNextPrevFocus> ().FocusOnElement (true);
    }

	private void ElementChanged() {
		// false makes the paper follow the scrolled taxi rather than the current one.
		GetComponent<ScrollNextPrevFocus> ().FocusOnElement (false);
	}
}
