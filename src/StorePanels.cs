/*
 * Switches between the store panels so that one is active at a time, telling each panel through an
 * OnShowPanel message whether it is shown. It also holds the pending special offer in static
 * fields: SpecialOffer sets them, the car panel and ScrollNextPrevFocus read and reset parts of
 * them, and destroying this object resets them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class StorePanels : MonoBehaviour {

    public List<GameObject> _allPanelObjs = new List<GameObject>();

    public static int SpecialOffer_panelNumber = -1;
    public static int SpecialOffer_elementIndex = -1;
    public static bool SpecialOffer_secondHand = false;
    /// <summary>
    /// A multiplier on the price; 1 leaves prices unchanged.
    /// </summary>
    public static float SpecialOffer_offPrice = 1;
    public static void SpecialOffer(int panel, int elem, bool second, float offPrice) {
        SpecialOffer_panelNumber = panel;
        SpecialOffer_elementIndex = elem;
        SpecialOffer_secondHand = second;
        SpecialOffer_offPrice = offPrice;
    }
    private static void ClearSpecialOffer() {
        SpecialOffer_panelNumber = -1;
        SpecialOffer_elementIndex = -1;
        SpecialOffer_secondHand = false;
        SpecialOffer_offPrice = 1;
    }

	void Awake() {
        // All panels start hidden until ShowPanel picks one.
        HideAllPanel();
    }

    void Start() {
    }

	void Update() {
	}

	public void ShowPanel(int index) {
		for(int i = 0; i < _allPanelObjs.Count; i++) {
			GameObject panelObj = _allPanelObjs[i];
            // Only the panel shown stays active, and it is told so.
            panelObj.SetActive(i == index);
            panelObj.SendMessage("OnShowPanel", i == index, SendMessageOptions.DontRequireReceiver);
		}
	}

    public void HideAllPanel() {
		for(int i = 0; i < _allPanelObjs.Count; i++) {
			GameObject panelObj = _allPanelObjs[i];
            panelObj.SendMessage("OnShowPanel", false, SendMessageOptions.DontRequireReceiver);
            panelObj.SetActive(false);
		}
    }

    void OnDestroy() {
        ClearSpecialOffer();
    }

    public void StopCassetteWithFade() {
        foreach(GameObject panelObj in _allPanelObjs) {
            StoreCassettePanel cassettePanel = panelObj.GetComponent<StoreCassettePanel>();
            if(cassettePanel != null) {
                // Only the first panel that carries a StoreCassettePanel is stopped.
                cassettePanel.StopCassette(true);
                break;
            }
        }
    }
}
