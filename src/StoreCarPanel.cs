/*
 * Switches the focused car in the store between brand-new and second-hand display through a
 * toggle, and resets to brand-new whenever the scroll focus changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreCarPanel : MonoBehaviour {

	public Toggle _brandNewToggle;

	void Start() {
		// The toggle's value is true for brand new, so its opposite is passed as isSecondHand.
		_brandNewToggle.onValueChanged.AddListener (isOn => ShowBrandNewOrSecondHand (!isOn));
        if(StorePanels.SpecialOffer_secondHand) {
            StorePanels.SpecialOffer_secondHand = false;
            // Turning the toggle off fires the listener, so the focused car already shows
            // second-hand before the explicit call below.
            _brandNewToggle.isOn = false;
        }
		ShowBrandNewOrSecondHand (!_brandNewToggle.isOn);
	}

	private void ShowBrandNewOrSecondHand(bool arg) {
		ScrollNextPrev scrollNextPrev = GetComponent<ScrollNextPrev> ();
		StoreCarElement elem = scrollNextPrev.FocusedElement.GetComponent<StoreCarElement>();
        if(elem != null) {
		    elem.ShowSymbol (arg);
        }
	}

	private void ElementChanged() {
		// Setting isOn fires the listener only if the value changes, so the explicit call below
		// covers a toggle that was already on.
		_brandNewToggle.isOn = true;
		ShowBrandNewOrSecondHand (false);

        bool isRealMoney = GetComponent<ScrollNextPrev>().FocusedElement.GetComponent<StoreCarElement>()._realMoney;
        _brandNewToggle.gameObject.SetActive(!isRealMoney);
    }
}
