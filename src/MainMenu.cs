/*
 * Wires the menu buttons to scene transitions and panels, opens the league panel once per app
 * session after the tutorial, and grants Phone gifts. Play sends a player who has not finished the
 * tutorial to the tutorial; otherwise it swaps page1 for page2, where an environment button starts
 * gameplay.
 */
using UnityEngine;
using UnityEngine.UI;
using SytaVel;

public class MainMenu : MonoBehaviour {

	public Button _playButton;
	public Button _exitButton;
	public Button _settingButton;
	public Button _storeButton;
	public Button _fameButton;
	public Button _phoneButton;
	public Button _tutButton;

	public GameObject _settingPanelObj;
	public GameObject _famePanelObj;

	/// <summary>
	/// These driver fields are used only to build the gifted driver in Phone_OnCollected.
	/// </summary>
	public string _driverName;
	public string _driverAlias;
	public int _driverAge;
	public string _driverAddress;
	public int _driverSkill;

	// League
	public GameObject _leaguePanelObj;
	public Button _leagueButton;

	public GameObject page1;
	public GameObject page2;

	/// <summary>
	/// Static, so it stays false after the first Start for the rest of the session, and later menu
	/// loads do not open the league panel on their own.
	/// </summary>
	static bool s_firstMenuShowed=true;

	public void EnvironmentButton_Click(int index){
		// The button's int is cast straight to Environments, so it must match that enum's values.
		SceneTransitor.selectedEnvironment = (Environments)index;
		SoundManager.Instance.FadeOutMenuMusic();
		SceneTransitor.Instance.TransitScene (ScenesNumber.GamePlay, true);
	}


	// Use this for initialization
	void Start () {
		
        if (s_firstMenuShowed)
        {
            s_firstMenuShowed = false;
            if (GamePlayerPrefs.Instance.IsTutorialCompleted())
            {
                ShowLeaguePanel();
            }
        }

		_playButton.onClick.AddListener (PlayGame);
		_exitButton.onClick.AddListener (ExitGame);
		_settingButton.onClick.AddListener (ShowSetting);
		_storeButton.onClick.AddListener (GoToStore);
		_fameButton.onClick.AddListener (ShowFamePanel);
		_phoneButton.onClick.AddListener (ShowPhonePanel);
		_tutButton.onClick.AddListener (GoTutorial);
		_leagueButton.onClick.AddListener (ShowLeaguePanel);

		// The league button appears only once the tutorial is done.
		_leagueButton.gameObject.SetActive (GamePlayerPrefs.Instance.IsTutorialCompleted ());

        SoundManager.Instance.StopSound_Cassette();
		SoundManager.Instance.PlayMenuMusic();

		// Unsubscribed in OnDestroy, so a reloaded menu does not add one more handler.
		Phone.OnCollected += Phone_OnCollected;

		page2.SetActive (false);
		page1.SetActive (true);
	}

	void OnDestroy () {
		Phone.OnCollected -= Phone_OnCollected;
	}

	/// <summary>
	/// A Money gift adds item to the balance. A Taxi gift always builds a Camaro from its prefab's
	/// name and diagnosis with the value 400000. A Driver gift uses the inspector fields above. Any
	/// other category does nothing.
	/// </summary>
	private void Phone_OnCollected (int categoryIndex, int item)
	{
		switch ((GiftCategories)categoryIndex) {
		case GiftCategories.Money:
			Chauffeur.Instance.Money += item;
			break;
		case GiftCategories.Taxi:
			TaxiBrands brand = TaxiBrands.Camaro;
			Vehicle vehicle = SpawnTaxi.Instance.AllTaxiPrefabs [(int)brand].GetComponent<Vehicle>();
				TechDiagnosisParams techDiag = vehicle.MakeTechDiagParams ();
			Taxi newTaxi = new Taxi(vehicle.VehcileName,brand, 400000, techDiag);
			Chauffeur.Instance.AddTaxi (newTaxi, true, true);
			break;
		case GiftCategories.Driver:
			TaxiDriver driver = new TaxiDriver (StoreDriverTypes.Monir, _driverName, _driverAlias, _driverAge, _driverAddress, _driverSkill);
			Chauffeur.Instance.AddDriver (driver, true, true);
			break;
		}
	}

	void PlayGame(){
        if (!GamePlayerPrefs.Instance.IsTutorialCompleted())
        {
            GoTutorial();
            return;
        }

		page1.SetActive (false);
		page2.SetActive(true);
	}
	void GoToStore(){
        SceneTransitor.Instance.TransitScene (ScenesNumber.Store, true);

	}
	void ExitGame(){
		Application.Quit ();
	}

	void ShowSetting(){
		_settingPanelObj.SetActive (true);
	}

	void ShowFamePanel(){
		_famePanelObj.SetActive (true);
	}

	void ShowPhonePanel(){
		SytaVel.Phone.Activate ();
	}

	void GoTutorial(){	
		SoundManager.Instance.FadeOutMenuMusic();
		SceneTransitor.Instance.TransitScene (ScenesNumber.Tutorial, true);
	}

	void ShowLeaguePanel(){
		_leaguePanelObj.GetComponent<LeaguePanel> ().ShowPanel ();
	}

    public void GoToTestScene()
    {
        Application.LoadLevel("BannerTest");
    }
}
