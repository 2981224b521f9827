using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An offer on the game-over page: a car, driver, cassette or horn the player does not own yet, at
/// a discount. Taking it opens the store on that item.
/// </summary>
public class SpecialOfferLayout : MonoBehaviour
{
    // Store tab numbers (StoreTab._panelNumber, from 1) of the panels that sell each kind of item.
    private const int Car_Panel = 1;
    private const int Driver_Panel = 3;
    private const int Cassette_Panel = 4;
    private const int Horn_Panel = 5;

    public Text _nameText;
    public Text _offText;
    public Button _takeButton;

    /// <summary>
    /// The price multiplier of the offer: 0.7 takes 30% off.
    /// </summary>
    public float _offPrice = 0.7f;

    private List<int> _panels = new List<int>();
    private List<int> _elements = new List<int>();
    private List<string> _names = new List<string>();
    private int _offerIndex;

    void Start()
    {
        _takeButton.onClick.AddListener(TakeOffer);
    }

    /// <summary>
    /// Picks one of the items not owned; with none left the layout hides.
    /// </summary>
    public void UpdateLayout()
    {
        _panels.Clear();
        _elements.Clear();
        _names.Clear();

        Chauffeur chauffeur = Chauffeur.Instance;
        // An element's index in its panel is its type's value, as ScrollNextPrevFocus goes to it.
        foreach (TaxiBrands brand in Enum.GetValues(typeof(TaxiBrands)))
        {
            if (!chauffeur.TaxisList.Exists(taxi => taxi.Brand == brand))
            {
                AddOffer(Car_Panel, (int)brand, brand.ToString());
            }
        }
        foreach (StoreDriverTypes type in Enum.GetValues(typeof(StoreDriverTypes)))
        {
            if (!chauffeur.HasDriver(type))
            {
                AddOffer(Driver_Panel, (int)type, type.ToString());
            }
        }
        foreach (StoreCassetteTypes type in Enum.GetValues(typeof(StoreCassetteTypes)))
        {
            if (type != StoreCassetteTypes.Count && !chauffeur.HasCassette(type))
            {
                AddOffer(Cassette_Panel, (int)type, type.ToString());
            }
        }
        foreach (StoreHornTypes type in Enum.GetValues(typeof(StoreHornTypes)))
        {
            if (!chauffeur.HasHorn(type))
            {
                AddOffer(Horn_Panel, (int)type, type.ToString());
            }
        }

        if (_panels.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        _offerIndex = UnityEngine.Random.Range(0, _panels.Count);
        _nameText.text = _names[_offerIndex];
        _offText.text = Mathf.RoundToInt((1f - _offPrice) * 100f) + "%";
    }

    private void AddOffer(int panel, int element, string name)
    {
        _panels.Add(panel);
        _elements.Add(element);
        _names.Add(name);
    }

    private void TakeOffer()
    {
        // The store's second-hand cars are not discounted, so the offer is always a new one.
        StorePanels.SpecialOffer(_panels[_offerIndex], _elements[_offerIndex], false, _offPrice);

        SoundManager.Instance.FadeOutSound_Cassette(2f);
        SceneTransitor.Instance.TransitScene(ScenesNumber.Store, true);
    }
}
