/*
 * Represents one store item that may be a driver, cassette or horn, chosen by ItemType; only the
 * matching enum field is used. An item the player owns shows a select button instead of buy and
 * hides the lock image, and the current selection among sibling elements is marked with
 * _currentObj. Buying with money creates the item, adds it to Chauffeur, unlocks and selects it
 * and then deducts the price; real-money items go through an in-app purchase on Android instead.
 * SignAsCurrent rescans every sibling after each selection, so the markers and buttons stay
 * consistent across the group.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreDriverElement : MonoBehaviour {

	public Button _buyButton;
	public Button _selectButton;
	public Image _lockImage;
    public Text _nameText;
	public int _price = 50;
	public StoreItemTypes ItemType;
    public StoreCassetteTypes CassetteType;
    public StoreHornTypes HornType;
    public StoreDriverTypes DriverType;
    public GameObject _currentObj;
    public GameObject _driverBoardObj;
    public bool _realMoney;

    private bool _isUnlocked = false;
    private GameObject _offeredPriceTextObj;

	// Use this for initialization
	void Start () {
        // Ownership is checked only for the type this element stands for; the other two flags stay
        // false.
        bool hasDriver = ItemType == StoreItemTypes.Driver ? Chauffeur.Instance.HasDriver(DriverType) : false;
        bool hasCassette = ItemType == StoreItemTypes.Cassette ? Chauffeur.Instance.HasCassette(CassetteType) : false;
        bool hasHorn = ItemType == StoreItemTypes.Horn ? Chauffeur.Instance.HasHorn(HornType) : false;
        CheckAsUnlock(hasDriver || hasCassette || hasHorn);

        _buyButton.onClick.AddListener (BuyDriver);
        _selectButton.onClick.AddListener (SelectDriver);
        // The price label is the child named Price under the buy button, formatted with group
        // separators by N0.
        _buyButton.transform.FindChild ("Price").GetComponent<Text> ().text = _price.ToString ("N0");

        SignAsCurrent();
	}

    private void BuyDriver() {
        if(!_realMoney) {
            bool buyable = _price <= Chauffeur.Instance.Money;
            // The price is compared with Chauffeur.Instance.Money before any item is created, so a
            // failed check changes nothing.
            if (buyable == false) {
                NotifMessage.Instance.ShowNotif (NotifMessageNames.InsufficientMoney.ToString (), true);
                return;
            }

            if (ItemType == StoreItemTypes.Driver) {
                DriverSpecifBoard _boardSpecif = _driverBoardObj.GetComponent<DriverSpecifBoard> ();
                // Age is parsed from the board's text, so non-numeric text makes int.Parse throw
                // before anything is added.
                TaxiDriver buyingDriver = new TaxiDriver (DriverType, _nameText.text, _boardSpecif.Alias, int.Parse (_boardSpecif.Age), _boardSpecif.Address, _boardSpecif.Skill);
                Chauffeur.Instance.AddDriver (buyingDriver, true, true);

                NotifMessage.Instance.ShowNotif (NotifMessageNames.BuyDriver.ToString (), true);
            }

            if (ItemType == StoreItemTypes.Cassette) {
                TaxiCassette cassette = new TaxiCassette (CassetteType, _nameText.text);
                Chauffeur.Instance.AddCassette (cassette, true, true);

                NotifMessage.Instance.ShowNotif (NotifMessageNames.BuyCassette.ToString (), true);
            }

            if (ItemType == StoreItemTypes.Horn) {
                TaxiHorn horn = new TaxiHorn (HornType, _nameText.text);
                Chauffeur.Instance.AddHorn (horn, true, true);

                NotifMessage.Instance.ShowNotif (NotifMessageNames.BuyHorn.ToString (), true);
            }

            CheckAsUnlock (true);
            // Passing false avoids a second notification after the buy notification above.
            SelectDriver (false);

            Chauffeur.Instance.Money -= _price;
        } else if (Application.platform == RuntimePlatform.Android) {
            // Product index 6; the item is granted only in Purchase_Completed.
            InAppPurchases.Instance.Buy(6, Purchase_Completed);
        }
	}

	private void SelectDriver() {
		SelectDriver (true);
	}

	private void SelectDriver(bool withNotif) {
		if (ItemType == StoreItemTypes.Driver) {
            Chauffeur.Instance.SelectDriver (DriverType);
			if (withNotif) {
				NotifMessage.Instance.ShowNotif (NotifMessageNames.SelectDriver.ToString (), true);
			}
		}

        if (ItemType == StoreItemTypes.Cassette) {
            Chauffeur.Instance.SelectCassette (CassetteType);
			if (withNotif) {
				NotifMessage.Instance.ShowNotif (NotifMessageNames.SelectCassette.ToString (), true);
			}
		}

        if (ItemType == StoreItemTypes.Horn) {
            Chauffeur.Instance.SelectHorn (HornType);
			if (withNotif) {
				NotifMessage.Instance.ShowNotif (NotifMessageNames.SelectHorn.ToString (), true);
			}
		}

		// Runs whatever the item type, refreshing the markers across the sibling group.
		SignAsCurrent ();
	}

	private void CheckAsUnlock(bool unlock) {
		if (unlock) {
            _isUnlocked = true;
			_buyButton.gameObject.SetActive (false);
			_selectButton.gameObject.SetActive (true);
			_lockImage.gameObject.SetActive (false);

            // Hides the special-offer label once the item is owned.
            if(_offeredPriceTextObj != null) {
                _offeredPriceTextObj.SetActive(false);
                _offeredPriceTextObj = null;
            }
		} else {
            _isUnlocked = false;
			_buyButton.gameObject.SetActive (true);
			_selectButton.gameObject.SetActive (false);
			_lockImage.gameObject.SetActive (true);
            // Locking also hides the current marker, and SignAsCurrent then skips this element
            // because it is not owned.
            _currentObj.SetActive (false);
		}
	}

	private void SignAsCurrent() {
		Transform elemParent = this.transform.parent;
		// Every sibling must carry a StoreDriverElement for child to be non-null.
		for (int i = 0; i < elemParent.childCount; i++) {
			StoreDriverElement child = elemParent.GetChild (i).GetComponent<StoreDriverElement> ();
			bool isCurrent = false;
            if(child.ItemType == StoreItemTypes.Driver && Chauffeur.Instance.HasDriver(child.DriverType)) {
                isCurrent = child.DriverType == Chauffeur.Instance.CurrentDriver.DriverType;
            } else if(child.ItemType == StoreItemTypes.Cassette && Chauffeur.Instance.HasCassette(child.CassetteType)) {
                isCurrent = child.CassetteType == Chauffeur.Instance.CurrentCassette.CassetteType;
            } else if(child.ItemType == StoreItemTypes.Horn && Chauffeur.Instance.HasHorn(child.HornType)) {
                isCurrent = child.HornType == Chauffeur.Instance.CurrentHorn.HornType;
            } else {
				continue;
			}

			child._currentObj.SetActive (isCurrent);
			if (!isCurrent) {
                // Each sibling's buttons follow its own unlock state.
                child._buyButton.gameObject.SetActive(!child._isUnlocked);
                child._selectButton.gameObject.SetActive(child._isUnlocked);
			} else {
				// The current item needs neither button, because it is already owned and selected.
				child._buyButton.gameObject.SetActive (false);
				child._selectButton.gameObject.SetActive (false);
			}
		}
	}

    private void HasSpecialOffer() {
        Debug.Log("Special offer...");

        Transform offerTransform = GameObject.FindWithTag("OfferedPrice").transform;
        // Moves the single OfferedPrice-tagged text under this element to show the old price above
        // the buy button.
        offerTransform.SetParent(transform);
        offerTransform.position = _buyButton.transform.FindChild("Price").position + new Vector3(0, 50, 0);
        offerTransform.GetComponent<Text>().text = _price.ToString();

        // Example: 500 with an offPrice of 0.5 becomes 250; the cast drops any fraction.
        _price = (int)(_price * StorePanels.SpecialOffer_offPrice);
        _buyButton.transform.FindChild("Price").GetComponent<Text>().text = _price.ToString("N0");

        _offeredPriceTextObj = offerTransform.gameObject;
    }

    private void Purchase_Completed(int index, bool successful, string desc) {
        if(successful) {
            // Only driver items are granted here, and the success popup is shown inside this
            // branch.
            if (ItemType == StoreItemTypes.Driver) {
                DriverSpecifBoard _boardSpecif = _driverBoardObj.GetComponent<DriverSpecifBoard> ();
                TaxiDriver buyingDriver = new TaxiDriver (DriverType, _nameText.text, _boardSpecif.Alias, int.Parse (_boardSpecif.Age), _boardSpecif.Address, _boardSpecif.Skill);
                Chauffeur.Instance.AddDriver (buyingDriver, true, true);

                NotifMessage.Instance.ShowNotif (NotifMessageNames.BuyDriver.ToString (), true);

                StorePurchasedPopup.Instance.Show(true);

                NotifMessage.Instance.ShowNotif (NotifMessageNames.BuyDriver.ToString (), true);
            }
        } else {
            StorePurchasedPopup.Instance.Show(false);
            DebugConsole.Log("Purchased failed: " + desc);
        }
    }
}
