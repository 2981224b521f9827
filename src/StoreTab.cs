/*
 * Drives one store tab. A tab with a panel number switches StorePanels to its panel when its
 * Toggle turns on, and it colours its label yellow when on and black when off. A tab whose number
 * is -1 acts as the return button: it stops the cassette with a fade and loads the menu scene. The
 * static StorePanels.SpecialOffer_panelNumber chooses the tab that opens first and is reset when a
 * tab is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StoreTab : MonoBehaviour {

	public GameObject _storePanelObj;
    public int _panelNumber;        //Starts from 1
    private bool _isFirstTime = true;

    void Start () {

        if (_panelNumber != -1) 
        {
            Toggle tab = GetComponent<Toggle>();
            tab.onValueChanged.AddListener(OnToggleValueChanged);

            // A special offer aimed at any panel other than 1 switches its own tab on. Otherwise
            // panel 1 opens itself by calling the handler directly.
            if(StorePanels.SpecialOffer_panelNumber != -1 && StorePanels.SpecialOffer_panelNumber != 1)
            {
                if(_panelNumber == StorePanels.SpecialOffer_panelNumber)
                    tab.isOn = true;
            }
            else if(_panelNumber == 1)         //config storepanel open after init default
                OnToggleValueChanged(true);
        }
        else 
        {
            Button returnBtn = GetComponent<Button>();
            returnBtn.onClick.AddListener(()=>{
                CloseStore();
            });
        }
	} 
	
    //----------------------------

    private void CloseStore()
    {
        _storePanelObj.GetComponent<StorePanels>().StopCassetteWithFade();
        SceneTransitor.Instance.TransitScene(ScenesNumber.Menu, true);
    }

    //--------------------------Tabs-----------------------

    private void OnToggleValueChanged(bool arg) 
    {
        Transform tabText = transform.FindChild("Text");
        Text text = tabText.GetComponent<Text>();

        text.color = (arg == false) ? Color.black : Color.yellow;

        // When a tab turns off, the flag is set again so that its next activation always shows its
        // panel.
        if (arg == false){
            _isFirstTime = true;
            return;
        }

        ToggleGroup tabGroup = GetComponent<Toggle>().group;
        var activeTab = tabGroup.ActiveToggles();
        int panelNumber = 0;

        // This reads the panel number from whichever toggle in the group is now on, which is not
        // necessarily this one.
        foreach(Toggle tab in activeTab){
            if(tab.isOn){
                panelNumber = tab.gameObject.GetComponent<StoreTab>()._panelNumber;
                break;
            }
        }

        if (_isFirstTime || panelNumber != this._panelNumber) {
            // Panel numbers start at 1 and ShowPanel takes a zero-based index, so tab 3 shows
            // panel index 2.
            _storePanelObj.GetComponent<StorePanels>().ShowPanel(panelNumber-1);
        }
        _isFirstTime = false;
    }

    void OnDestroy() {
        // This clears the special-offer request so that the next store visit opens on the default
        // tab.
        if (StorePanels.SpecialOffer_panelNumber != -1)
            StorePanels.SpecialOffer_panelNumber = -1;
    }
}
