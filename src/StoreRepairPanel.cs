/*
 * Shows the current taxi's brand symbol and name in the repair panel. The sprite comes from the
 * symbol table in SpawnTaxi, picked by brand and by the taxi's health condition.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreRepairPanel : MonoBehaviour {

    public Image _symbol;
    public Text _taxiName;
    public GameObject _repairShopLayoutObj = null;

    void Start () {
    }

    void Update () {
    }

    /// <summary>
    /// When the panel is shown, this redraws the symbol and also refreshes the repair shop layout.
    /// </summary>
    void OnShowPanel (bool show) {
        if (show) {
            ShowCurrentCarSymbol (true);
        }
    }

    public void ShowCurrentCarSymbol (bool updatelayout = false) {
        Taxi currTaxi = Chauffeur.Instance.CurrentTaxi;
        // The brand enum value is used directly as an index into AllCarSymbols, so the table's
        // order has to match the enum's order.
        int brand = (int)currTaxi.Brand;
        // This stays null if the health condition is none of Intact, Crashed or Broken, and the
        // Image then gets no sprite.
        var symbol = (Sprite)null;
        if (currTaxi.TechDiagnosis.GetHealthCondition () == HealthConditions.Intact) {
            symbol = SpawnTaxi.Instance.AllCarSymbols[brand].intactSprite;
        }
        if (currTaxi.TechDiagnosis.GetHealthCondition () == HealthConditions.Crashed) {
            symbol = SpawnTaxi.Instance.AllCarSymbols[brand].crashedSprite;
        }
        if (currTaxi.TechDiagnosis.GetHealthCondition () == HealthConditions.Broken) {
            symbol = SpawnTaxi.Instance.AllCarSymbols[brand].brokenSprite;
        }
        _symbol.sprite = symbol;
        _taxiName.text = currTaxi.Name;
        if (updatelayout) {
            // This needs _repairShopLayoutObj to be assigned and to carry a RepairShopLayout
            // whenever updatelayout is true.
            _repairShopLayoutObj.GetComponent<RepairShopLayout> ().UpdateLayout (0);
        }
    }
}
