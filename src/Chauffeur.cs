/*
 * Holds the player's profile in memory and mirrors it to PlayerPrefs. Awake publishes the instance
 * and loads. A missing taxi list means a first run, which seeds one default item of each kind and
 * saves; otherwise every value and list is read back from its key. Setters, and any add, select or
 * remove that asks for it, call Save, which rewrites all keys at once. The current taxi is kept by
 * id and the other current items by type, and their getters fall back to the first owned item when
 * nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's profile: money, experience, fame, name and the owned taxis, drivers, cassettes and
/// horns with the current one of each. One instance, kept across scenes by the start object; every
/// change that is meant to last is written to PlayerPrefs at once.
/// </summary>
public class Chauffeur : MonoBehaviour
{
    private const string Money_Key = "Chauffeur_Money";
    private const string Experience_Key = "Chauffeur_Experience";
    private const string Fame_Key = "Chauffeur_Fame";
    private const string Name_Key = "Chauffeur_Name";
    private const string Travelled_Key = "Chauffeur_Travelled";
    private const string Taxis_Key = "Chauffeur_Taxis";
    private const string Drivers_Key = "Chauffeur_Drivers";
    private const string Cassettes_Key = "Chauffeur_Cassettes";
    private const string Horns_Key = "Chauffeur_Horns";
    private const string CurrentTaxi_Key = "Chauffeur_CurrentTaxi";
    private const string CurrentDriver_Key = "Chauffeur_CurrentDriver";
    private const string CurrentCassette_Key = "Chauffeur_CurrentCassette";
    private const string CurrentHorn_Key = "Chauffeur_CurrentHorn";

    /// <summary>
    /// Every Awake sets this, so a later Chauffeur replaces an earlier one. OnDestroy clears it
    /// only if it still points to the one being destroyed.
    /// </summary>
    private static Chauffeur s_instance;

    private int _money;
    private int _experience;
    /// <summary>
    /// Load copies Experience into this; on a first run it stays at its default of 0.
    /// </summary>
    private int _tempXp;
    private string _fame = string.Empty;
    private string _chauffeurName = string.Empty;
    private int _travelled;

    private List<Taxi> _taxisList = new List<Taxi>();
    private List<TaxiDriver> _driversList = new List<TaxiDriver>();
    private List<TaxiCassette> _cassettesList = new List<TaxiCassette>();
    private List<TaxiHorn> _hornsList = new List<TaxiHorn>();

    private int _currentTaxiId;
    private StoreDriverTypes _currentDriverType;
    private StoreCassetteTypes _currentCassetteType;
    private StoreHornTypes _currentHornType;

    public static Chauffeur Instance
    {
        get
        {
            return s_instance;
        }
    }

    void Awake()
    {
        s_instance = this;
        Load();
    }

    void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    //--------------------------------------------------------------------------
    // Values.
    //--------------------------------------------------------------------------

    public int Money
    {
        get { return _money; }
        // Each setter runs a full Save, rewriting every list as well as the changed value.
        set { _money = value; Save(); }
    }

    public int Experience
    {
        get { return _experience; }
        set { _experience = value; Save(); }
    }

    /// <summary>
    /// The experience of the ride in progress: it starts from Experience and takes the quest
    /// rewards; the fame page commits it to Experience. Not saved.
    /// </summary>
    public int TempXp
    {
        get { return _tempXp; }
        set { _tempXp = value; }
    }

    public string Fame
    {
        get { return _fame; }
        set { _fame = value; Save(); }
    }

    /// <summary>
    /// Empty until the player names the driver.
    /// </summary>
    public string ChauffeurName
    {
        get { return _chauffeurName; }
        set { _chauffeurName = value; Save(); }
    }

    public int Travelled
    {
        get { return _travelled; }
        set { _travelled = value; Save(); }
    }

    //--------------------------------------------------------------------------
    // Taxis.
    //--------------------------------------------------------------------------

    public List<Taxi> TaxisList
    {
        get { return _taxisList; }
    }

    public Taxi CurrentTaxi
    {
        get
        {
            Taxi taxi = GetTaxiById(_currentTaxiId);
            // An id that is not among the owned taxis falls back to the first taxi; with no taxis,
            // the index throws.
            return taxi != null ? taxi : _taxisList[0];
        }
    }

    public int CurrentTaxiIndex
    {
        // This is 0 or more while the list is not empty, since CurrentTaxi returns a listed taxi.
        get { return _taxisList.IndexOf(CurrentTaxi); }
    }

    public Taxi GetTaxiById(int id)
    {
        foreach (Taxi taxi in _taxisList)
        {
            // If two taxis share one id, the first in the list wins.
            if (taxi.Id == id)
            {
                return taxi;
            }
        }
        return null;
    }

    public bool HasTaxi(int id)
    {
        return GetTaxiById(id) != null;
    }

    public void AddTaxi(Taxi taxi, bool select, bool save)
    {
        // There is no check for an id already owned here, unlike the driver, cassette and horn
        // adds.
        _taxisList.Add(taxi);
        if (select)
        {
            _currentTaxiId = taxi.Id;
        }
        // With save false, the change lives only in memory until a later Save; Load uses this to
        // save once at the end.
        if (save)
        {
            Save();
        }
    }

    public void SelectTaxi(int id)
    {
        // An unowned id changes nothing and saves nothing.
        if (HasTaxi(id))
        {
            _currentTaxiId = id;
            Save();
        }
    }

    /// <summary>
    /// Removing the current taxi makes the first one left current.
    /// </summary>
    public void RemoveTaxi(int id, bool save)
    {
        Taxi taxi = GetTaxiById(id);
        if (taxi == null)
        {
            return;
        }
        _taxisList.Remove(taxi);
        // Removing the last taxi leaves the list empty and the current id as it was.
        if (id == _currentTaxiId && _taxisList.Count > 0)
        {
            _currentTaxiId = _taxisList[0].Id;
        }
        if (save)
        {
            Save();
        }
    }

    /// <summary>
    /// Keeps the wear of the running taxi in the current taxi and saves it. The tutorial's taxi
    /// wears its own diagnosis, which is not the player's.
    /// </summary>
    public void SaveTechDiagChanges()
    {
        Taxicab taxicab = Taxicab.Instance;
        // Without a running taxicab, or in the tutorial, nothing is copied, but the profile is
        // still saved.
        if (taxicab != null && !taxicab.Vehicle.IsTutorial)
        {
            CurrentTaxi.CloneTechDiagnosis(taxicab.Vehicle.TechDiagParams);
        }
        Save();
    }

    //--------------------------------------------------------------------------
    // Drivers, cassettes and horns: one of each type at most.
    //--------------------------------------------------------------------------

    public TaxiDriver CurrentDriver
    {
        // This falls back to the first owned driver; the cassette and horn getters do the same.
        get { return GetDriver(_currentDriverType) ?? _driversList[0]; }
    }

    public bool HasDriver(StoreDriverTypes type)
    {
        return GetDriver(type) != null;
    }

    public void AddDriver(TaxiDriver driver, bool select, bool save)
    {
        // Adding a type already owned keeps the owned object and drops the new one, but select
        // still makes that type current. For example, adding a second Default driver with select
        // true leaves one Default in the list and makes it current.
        if (!HasDriver(driver.DriverType))
        {
            _driversList.Add(driver);
        }
        if (select)
        {
            _currentDriverType = driver.DriverType;
        }
        if (save)
        {
            Save();
        }
    }

    public void SelectDriver(StoreDriverTypes type)
    {
        if (HasDriver(type))
        {
            _currentDriverType = type;
            Save();
        }
    }

    public List<TaxiCassette> CassettesList
    {
        get { return _cassettesList; }
    }

    public TaxiCassette CurrentCassette
    {
        get { return GetCassette(_currentCassetteType) ?? _cassettesList[0]; }
    }

    public bool HasCassette(StoreCassetteTypes type)
    {
        return GetCassette(type) != null;
    }

    public void AddCassette(TaxiCassette cassette, bool select, bool save)
    {
        if (!HasCassette(cassette.CassetteType))
        {
            _cassettesList.Add(cassette);
        }
        if (select)
        {
            _currentCassetteType = cassette.CassetteType;
        }
        if (save)
        {
            Save();
        }
    }

    public void SelectCassette(StoreCassetteTypes type)
    {
        if (HasCassette(type))
        {
            _currentCassetteType = type;
            Save();
        }
    }

    public TaxiHorn CurrentHorn
    {
        get { return GetHorn(_currentHornType) ?? _hornsList[0]; }
    }

    public bool HasHorn(StoreHornTypes type)
    {
        return GetHorn(type) != null;
    }

    public void AddHorn(TaxiHorn horn, bool select, bool save)
    {
        if (!HasHorn(horn.HornType))
        {
            _hornsList.Add(horn);
        }
        if (select)
        {
            _currentHornType = horn.HornType;
        }
        if (save)
        {
            Save();
        }
    }

    public void SelectHorn(StoreHornTypes type)
    {
        if (HasHorn(type))
        {
            _currentHornType = type;
            Save();
        }
    }

    TaxiDriver GetDriver(StoreDriverTypes type)
    {
        return _driversList.Find(driver => driver.DriverType == type);
    }

    TaxiCassette GetCassette(StoreCassetteTypes type)
    {
        return _cassettesList.Find(cassette => cassette.CassetteType == type);
    }

    TaxiHorn GetHorn(StoreHornTypes type)
    {
        return _hornsList.Find(horn => horn.HornType == type);
    }

    //--------------------------------------------------------------------------
    // Saving. Each list is a JSON array of its items' ToJsonObject.
    //--------------------------------------------------------------------------

    void Save()
    {
        PlayerPrefs.SetInt(Money_Key, _money);
        PlayerPrefs.SetInt(Experience_Key, _experience);
        PlayerPrefs.SetString(Fame_Key, _fame);
        PlayerPrefs.SetString(Name_Key, _chauffeurName);
        PlayerPrefs.SetInt(Travelled_Key, _travelled);

        JSONObject taxis = new JSONObject();
        // Items are written in list order, so after loading, the first one saved is the fallback
        // item.
        foreach (Taxi taxi in _taxisList)
        {
            taxis.Add(taxi.ToJsonObject());
        }
        JSONObject drivers = new JSONObject();
        foreach (TaxiDriver driver in _driversList)
        {
            drivers.Add(driver.ToJsonObject());
        }
        JSONObject cassettes = new JSONObject();
        foreach (TaxiCassette cassette in _cassettesList)
        {
            cassettes.Add(cassette.ToJsonObject());
        }
        JSONObject horns = new JSONObject();
        foreach (TaxiHorn horn in _hornsList)
        {
            horns.Add(horn.ToJsonObject());
        }
        PlayerPrefs.SetString(Taxis_Key, taxis.ToString());
        PlayerPrefs.SetString(Drivers_Key, drivers.ToString());
        PlayerPrefs.SetString(Cassettes_Key, cassettes.ToString());
        PlayerPrefs.SetString(Horns_Key, horns.ToString());

        PlayerPrefs.SetInt(CurrentTaxi_Key, _currentTaxiId);
        // Types are saved as their int values, so reordering a store enum changes which item a
        // saved profile has selected.
        PlayerPrefs.SetInt(CurrentDriver_Key, (int)_currentDriverType);
        PlayerPrefs.SetInt(CurrentCassette_Key, (int)_currentCassetteType);
        PlayerPrefs.SetInt(CurrentHorn_Key, (int)_currentHornType);
        // PlayerPrefs.Save writes the keys out only after all of them are set.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A new profile owns and drives one item of each first type: a new taxi of the first brand
    /// with its readings at their maximum, the first driver, cassette and horn.
    /// </summary>
    void Load()
    {
        // Only the taxis key decides a first run. If it exists, any other missing key reads as 0
        // or empty.
        if (!PlayerPrefs.HasKey(Taxis_Key))
        {
            TaxiBrands brand = default(TaxiBrands);
            StoreDriverTypes driverType = default(StoreDriverTypes);
            StoreCassetteTypes cassetteType = default(StoreCassetteTypes);
            StoreHornTypes hornType = default(StoreHornTypes);
            // Each default(...) is its enum's first member: Classic, Default, Cassette1 and Horn1.
            // They are added with save false so that the single Save below writes the whole seed
            // profile, current items included.
            AddTaxi(new Taxi(brand.ToString(), brand, 0, new TechDiagnosisParams()), true, false);
            AddDriver(new TaxiDriver(driverType, driverType.ToString(), driverType.ToString(), 0, string.Empty, 0), true, false);
            AddCassette(new TaxiCassette(cassetteType, cassetteType.ToString()), true, false);
            AddHorn(new TaxiHorn(hornType, hornType.ToString()), true, false);
            Save();
            return;
        }

        _money = PlayerPrefs.GetInt(Money_Key, 0);
        _experience = PlayerPrefs.GetInt(Experience_Key, 0);
        // The ride's experience starts equal to the saved experience.
        _tempXp = _experience;
        _fame = PlayerPrefs.GetString(Fame_Key, string.Empty);
        _chauffeurName = PlayerPrefs.GetString(Name_Key, string.Empty);
        _travelled = PlayerPrefs.GetInt(Travelled_Key, 0);

        // Items go straight into the lists, without the one-per-type check of the add methods, so
        // each list comes back exactly as saved.
        foreach (JSONObject item in new JSONObject(PlayerPrefs.GetString(Taxis_Key)).list)
        {
            _taxisList.Add(new Taxi(item));
        }
        foreach (JSONObject item in new JSONObject(PlayerPrefs.GetString(Drivers_Key)).list)
        {
            _driversList.Add(new TaxiDriver(item));
        }
        foreach (JSONObject item in new JSONObject(PlayerPrefs.GetString(Cassettes_Key)).list)
        {
            _cassettesList.Add(new TaxiCassette(item));
        }
        foreach (JSONObject item in new JSONObject(PlayerPrefs.GetString(Horns_Key)).list)
        {
            _hornsList.Add(new TaxiHorn(item));
        }

        // GetInt with no default gives 0 when a key is missing, which is the first member of each
        // enum.
        _currentTaxiId = PlayerPrefs.GetInt(CurrentTaxi_Key);
        _currentDriverType = (StoreDriverTypes)PlayerPrefs.GetInt(CurrentDriver_Key);
        _currentCassetteType = (StoreCassetteTypes)PlayerPrefs.GetInt(CurrentCassette_Key);
        _currentHornType = (StoreHornTypes)PlayerPrefs.GetInt(CurrentHorn_Key);
    }
}
