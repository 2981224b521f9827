/*
 * Represents one owned taxi in the garage list. Selecting it makes it the current taxi; selling it
 * adds money, removes the taxi and asks the panel to rebuild the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreGarageElement : MonoBehaviour {

	public Button _selectButton;
    public Button _sellButton;
    public Image _symbolImage;
    public Text _nameText;
    public GameObject _currentObj;
    public GameObject _panelObject;

    /// <summary>
    /// Stays -1 until StoreGaragePanel assigns the taxi's Id.
    /// </summary>
    private int _taxiId = -1;

    public int TaxiId {
        get {
            return _taxiId;
        }
        set {
            _taxiId = value;
        }
    }

	// Use this for initialization
	void Start () {
        _selectButton.onClick.AddListener (SelectTaxi);
        _sellButton.onClick.AddListener (SellTaxi);

        SignAsCurrent();
	}

    void Update() {
    }

	private void SelectTaxi() {
        Chauffeur.Instance.SelectTaxi(_taxiId);
        SignAsCurrent();

        NotifMessage.Instance.ShowNotif(NotifMessageNames.SelectCar.ToString(), true);
	}

    private void SellTaxi() {
        Taxi sellingTaxi = Chauffeur.Instance.GetTaxiById(_taxiId);
        TechDiagnosisParams diagParams = sellingTaxi.TechDiagnosis;
        float paramAverage = (diagParams.EngineFactor + diagParams.SparkFactor + diagParams.LentFactor + diagParams.TireFactor + diagParams.BodyFactor) / 5;

        float sellPrice = paramAverage * sellingTaxi.Price;
        // Example: factors 1, 1, 0.5, 0.5 and 0.5 average 0.7, so a price of 10000 gives 7000, and
        // times 0.7 gives 4900 added to Money, with the cast truncating.
        sellPrice *= 0.7f;

        Chauffeur.Instance.Money += (int)sellPrice;
		Chauffeur.Instance.RemoveTaxi(_taxiId, true);
        // RefreshElements destroys and recreates every element, including this one.
        _panelObject.SendMessage("RefreshElements", SendMessageOptions.DontRequireReceiver);
        NotifMessage.Instance.ShowNotif(NotifMessageNames.SellCar.ToString(), true);
    }

	private void SignAsCurrent() {
		Transform elemParent = this.transform.parent;
		for (int i = 0; i < elemParent.childCount; i++) {
			StoreGarageElement child = elemParent.GetChild (i).GetComponent<StoreGarageElement> ();
			bool isCurrent = false;
            if(Chauffeur.Instance.HasTaxi(child.TaxiId)) {
                isCurrent = child.TaxiId == Chauffeur.Instance.CurrentTaxi.Id;
            } else {
				// Elements whose taxi is no longer owned are left unchanged.
				continue;
			}

			child._currentObj.SetActive (isCurrent);
            // The current taxi can be neither reselected nor sold; the other taxis get both
            // buttons.
            child._selectButton.gameObject.SetActive(!isCurrent);
            child._sellButton.gameObject.SetActive(!isCurrent);
        }
    }
}
