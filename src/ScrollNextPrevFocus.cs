/*
 * Moves the focus of the sibling ScrollNextPrev to the item the player currently owns or uses, and
 * on the garage panel fills the diagnosis paper. FocusOnElement(true) turns the current taxi,
 * driver, cassette, horn or car brand into an index, depending on which panel component shares
 * this GameObject; false reads the index that is already scrolled to. The jump runs 0.1 seconds
 * later through Invoke. A pending special-offer index from StorePanels replaces the requested
 * index and is used up, after which the focused element receives HasSpecialOffer.
 */
using UnityEngine;

[RequireComponent (typeof(ScrollNextPrev))]
public class ScrollNextPrevFocus : MonoBehaviour {

	private int _elemIndex;
	private bool _hasSpecialOffer;

    void Start() {

    }

    void Update() {

    }

    void OnShowPanel(bool show) {
        if(show) {
            FocusOnElement(true);
        }
    }

    public void FocusOnElement(bool onSelected) {
        if(onSelected) {
            FocusOnCurrent();
        } else {
            FocusOnScrolled();
        }
    }

	private void FocusOnScrolled() {
		ScrollNextPrev scrollNextPrev = GetComponent<ScrollNextPrev>();
		int scrolledIndex = scrollNextPrev.FocusedElementIndex;

        StoreGaragePanel storeGaragePanel = GetComponent<StoreGaragePanel> ();
        if (storeGaragePanel != null) {
            // Relies on the garage elements being built in TaxisList order, as
            // StoreGaragePanel.RefreshElements builds them.
            Taxi driverTaxi = Chauffeur.Instance.TaxisList [scrolledIndex];
            TechDiagnosisPaper techDiagPaper = storeGaragePanel._techDiagPaper.GetComponent<TechDiagnosisPaper> ();
            techDiagPaper.FillPaper (driverTaxi.TechDiagnosis);
        }
	}

	private void FocusOnCurrent() {
        StoreGaragePanel storeGaragePanel = GetComponent<StoreGaragePanel> ();
        if (storeGaragePanel != null) {
            Taxi driverTaxi = Chauffeur.Instance.CurrentTaxi;
            TechDiagnosisPaper techDiagPaper = storeGaragePanel._techDiagPaper.GetComponent<TechDiagnosisPaper> ();
            techDiagPaper.FillPaper (driverTaxi.TechDiagnosis);

            InvokeGotoElem (Chauffeur.Instance.CurrentTaxiIndex);
        }

        StoreDriverPanel storeDriverPanel = GetComponent<StoreDriverPanel> ();
        if(storeDriverPanel != null) {
            // Enum values serve as list positions, so the elements must be ordered by enum value.
            InvokeGotoElem ((int)Chauffeur.Instance.CurrentDriver.DriverType);
        }

        StoreCassettePanel storeCassettePanel = GetComponent<StoreCassettePanel> ();
        if (storeCassettePanel != null) {
            InvokeGotoElem ((int)Chauffeur.Instance.CurrentCassette.CassetteType);
        }

        StoreHornPanel storeHornPanel = GetComponent<StoreHornPanel> ();
        if (storeHornPanel != null) {
            InvokeGotoElem ((int)Chauffeur.Instance.CurrentHorn.HornType);
        }

        StoreCarPanel storeCarPanel = GetComponent<StoreCarPanel> ();
        if (storeCarPanel != null) {
            InvokeGotoElem ((int)Chauffeur.Instance.CurrentTaxi.Brand);
        }
	}

    private void InvokeGotoElem(int elemIndex) {
        _elemIndex = elemIndex;

        if(StorePanels.SpecialOffer_elementIndex != -1) {
            _hasSpecialOffer = true;
            _elemIndex = StorePanels.SpecialOffer_elementIndex;
            // Reset to -1 so the offer is applied only once.
            StorePanels.SpecialOffer_elementIndex = -1;
        }

        // Called by method name, so renaming GotToElem breaks the delayed jump.
        Invoke("GotToElem", 0.1f);
    }

    private void GotToElem() {
        ScrollNextPrev scrollNextPrev = GetComponent<ScrollNextPrev>();
        scrollNextPrev.GoToElement(_elemIndex);

        if(_hasSpecialOffer) {
            _hasSpecialOffer = false;
            GetComponent<ScrollNextPrev>().FocusedElement.SendMessage("HasSpecialOffer", SendMessageOptions.DontRequireReceiver);
        }
    }
}
