/*
 * Represents one car for sale in the store: it shows the car's condition sprite and price, and
 * buys it with in-game money or, when flagged as real money, through an in-app purchase on
 * Android. The brand-new or second-hand mode set by ShowSymbol decides which price applies and
 * whether the diagnosis uses the second-hand coefficients. GetTechDiagparams builds that diagnosis
 * from the brand's vehicle prefab and also refills the diagnosis paper, so buying or showing a car
 * updates the paper too. A special offer lowers _price and keeps the normal price so it can be
 * restored after a purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreCarElement : MonoBehaviour {

    public GameObject _techDiagPaper;

	public Button _buyButton;
	public Image _symbol;
	public Text _nameText;
	public TechDiagInitialValues DiagInitialValuesCoef = new TechDiagInitialValues (0.5f);
	public int _price;
	public int _secondHandPrice;
	public TaxiBrands _taxiBrand;
	public bool _realMoney = false;

    private bool _isOnSecondHand = false;
    private int _mainPrice;
    private GameObject _offeredPriceTextObj;

	void Start () {
		_buyButton.onClick.AddListener (BuyCar);
		_buyButton.transform.FindChild ("Price").GetComponent<Text> ().text = _price.ToString ("N0");
	}

	private void BuyCar() {
        if(!_realMoney) {
            // In second-hand mode the check is repeated against the second-hand price, and that
            // result replaces the first one.
            bool buyable = _price <= Chauffeur.Instance.Money;
            if (_isOnSecondHand) {
                buyable = _secondHandPrice <= Chauffeur.Instance.Money;
            }

            if (buyable) {
                GameObject buyingTaxiObj = SpawnTaxi.Instance.AllTaxiPrefabs [(int)_taxiBrand];
                Vehicle taxiVeh = buyingTaxiObj.GetComponent<Vehicle> ();
                // The Taxi is built from the prefab at index _taxiBrand and records _price as its
                // price.
                Taxi buyingTaxi = new Taxi (_nameText.text, _taxiBrand, _price, GetTechDiagparams (taxiVeh));

                Chauffeur.Instance.AddTaxi (buyingTaxi, true, true);

                Chauffeur.Instance.Money -= !_isOnSecondHand ? _price : _secondHandPrice;

                NotifMessage.Instance.ShowNotif (NotifMessageNames.BuyCar.ToString (), true);

                //jump to garage page
                Toggle garageToggle = GameObject.Find ("GarageTab").GetComponent<Toggle> ();
                garageToggle.isOn = true;

                // This object is only set after HasSpecialOffer, so the discount lasts for one
                // purchase and the price text then reverts.
                if (_offeredPriceTextObj != null) {
                    _offeredPriceTextObj.SetActive (false);
                    _offeredPriceTextObj = null;

                    _price = _mainPrice;
                    _buyButton.transform.FindChild ("Price").GetComponent<Text> ().text = _price.ToString ();
                }

            } else {
                NotifMessage.Instance.ShowNotif (NotifMessageNames.InsufficientMoney.ToString (), true);
            }
        } else if (Application.platform == RuntimePlatform.Android) {
            // Product index 5 goes to the purchase system; the car is granted only in
            // Purchase_Completed.
            InAppPurchases.Instance.Buy(5, Purchase_Completed);
        }
	}

	public void ShowSymbol(bool isSecondHand) {
		SpawnTaxi spawnTaxi = SpawnTaxi.Instance;
        // The sibling position picks the prefab and the symbol, whereas BuyCar uses _taxiBrand.
        int elemIndex = GetElemenetIndex();
		GameObject prefabTaxiObj = spawnTaxi.AllTaxiPrefabs [elemIndex];
		Vehicle taxiVeh = prefabTaxiObj.GetComponent<Vehicle> ();

		_isOnSecondHand = isSecondHand;

		TechDiagnosisParams diagParams = GetTechDiagparams (taxiVeh);
		HealthConditions healthCond = diagParams.GetHealthCondition ();

        CarSymbolItem symbolItem = spawnTaxi.AllCarSymbols[elemIndex];

        // Stays null when the condition is none of the three handled values.
        Sprite sprite = null;
        if(healthCond == HealthConditions.Intact) {
            sprite = symbolItem.intactSprite;
        } else if(healthCond == HealthConditions.Crashed) {
            sprite = symbolItem.crashedSprite;
        } else if(healthCond == HealthConditions.Broken) {
            sprite = symbolItem.brokenSprite;
        }
        _symbol.sprite = sprite;

		if (!_isOnSecondHand) {
			_buyButton.transform.FindChild ("Price").GetComponent<Text> ().text = _price.ToString ("N0");
		} else {
			_buyButton.transform.FindChild ("Price").GetComponent<Text> ().text = _secondHandPrice.ToString ("N0");
		}
	}

	public TechDiagnosisParams GetTechDiagparams(Vehicle vehicle) {
		TechDiagnosisParams rawDiagParams = vehicle.MakeTechDiagParams ();
		TechDiagInitialValues diagParamCoef = DiagInitialValuesCoef;
		TechDiagnosisParams diagParams;
        if(_isOnSecondHand) {
            // Second-hand parameters are derived by GetSeccondHand from the raw parameters and the
            // five coefficients of DiagInitialValuesCoef.
            diagParams = rawDiagParams.GetSeccondHand(diagParamCoef.engine, 
                diagParamCoef.spark, diagParamCoef.lent, diagParamCoef.tire, diagParamCoef.body); 
		} else {
			diagParams = rawDiagParams;
		}

        TechDiagnosisPaper diagPaper = _techDiagPaper.GetComponent<TechDiagnosisPaper> ();
        diagPaper.FillPaper(diagParams);

		return diagParams;
	}

    private int GetElemenetIndex() {
        Transform currTransform = this.transform;
        Transform parent = currTransform.parent;
        int i;
        // Finds the index of this transform among its parent's children.
        for (i = 0; i < parent.childCount; i++) {
            if (parent.GetChild (i) == currTransform) {
                break;
            }
        }
        return i;
    }

    private void HasSpecialOffer() {
        Debug.Log("Special offer...");

        // Takes the single object tagged OfferedPrice, moves it under this element and shows the
        // undiscounted price 50 units above the price label.
        Transform offerTransform = GameObject.FindWithTag("OfferedPrice").transform;
        offerTransform.SetParent(transform);
        offerTransform.position = _buyButton.transform.FindChild("Price").position + new Vector3(0, 50, 0);
        offerTransform.GetComponent<Text>().text = _price.ToString();

        _mainPrice = _price;
        // Example: 20000 with an offPrice of 0.75 gives 15000; the cast drops any fraction.
        _price = (int)(_price * StorePanels.SpecialOffer_offPrice);
        _buyButton.transform.FindChild("Price").GetComponent<Text>().text = _price.ToString("N0");

        _offeredPriceTextObj = offerTransform.gameObject;
    }

    private void Purchase_Completed(int index, bool successful, string desc) {
        if(successful) {
            GameObject buyingTaxiObj = SpawnTaxi.Instance.AllTaxiPrefabs [(int)_taxiBrand];
            Vehicle taxiVeh = buyingTaxiObj.GetComponent<Vehicle> ();
            // Built the same way as in BuyCar, but no money is deducted.
            Taxi buyingTaxi = new Taxi (_nameText.text, _taxiBrand, _price, GetTechDiagparams (taxiVeh));

            Chauffeur.Instance.AddTaxi (buyingTaxi, true, true);

            StorePurchasedPopup.Instance.Show(true);

            NotifMessage.Instance.ShowNotif (NotifMessageNames.BuyCar.ToString (), true);
        } else {
            StorePurchasedPopup.Instance.Show(false);
            DebugConsole.Log("Purchased failed: " + desc);
        }
    }
}
