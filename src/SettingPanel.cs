/*
 * Keeps the settings dialog in step with GamePlayerPrefs. Start syncs the sound toggle and slider,
 * sets AudioListener.volume and shows the version, and the handlers later update the prefs and the
 * listener volume together.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SettingPanel : MonoBehaviour {

	public Button _soundButton;
	public Slider _soundSlider;
	public Text _soundText;

	public Button _contactButton;  
	public Button _creditButton;
	public Button _closeButton;

	public Text _versionText;

	public GameObject _creditPanelObj;

	// Use this for initialization
	void Start () {
		_closeButton.onClick.AddListener (CloseSetting);
		_soundButton.onClick.AddListener (SetGameSoundOnOff);
		_soundSlider.onValueChanged.AddListener (SoundSliderChanged);
		_creditButton.onClick.AddListener(ShowCredit);
		_contactButton.onClick.AddListener(ContactUs);

		bool isSoundOn = GamePlayerPrefs.Instance.IsGameSoundOn();

		_soundButton.transform.FindChild("On").gameObject.SetActive(isSoundOn);
		_soundButton.transform.FindChild("Off").gameObject.SetActive(!isSoundOn);

		float sliderValue = GamePlayerPrefs.Instance.GetGameSoundVolume();
		_soundSlider.value = sliderValue;

		// When sound is off, the volume is 0, but the stored slider value is kept for when sound
		// is turned back on.
		AudioListener.volume = isSoundOn ? sliderValue : 0;

		_versionText.text = Application.version;

		float curVer;
		float onlineVer;
		// If both versions parse as floats and the online one is higher, the text shows the online
		// number. For example, current "1.2" and online "1.3" shows "1.3"; otherwise the app
		// version stays.
		bool isThisVersionAFloatNumber = float.TryParse (Application.version, out curVer);
		bool isOnlineVersionAFloatNumber = float.TryParse (User.CurrentUser.CurrentOnlineVersion, out onlineVer);
		if (isThisVersionAFloatNumber) {
			if (isOnlineVersionAFloatNumber && onlineVer > curVer)
				_versionText.text = onlineVer.ToString();
		}

	}

	/// <summary>
	/// Replays the bounce on every opening, ignoring time scale.
	/// </summary>
	void OnEnable(){
		var baloon = this.transform.FindChild("AnimObject") as RectTransform;
		baloon.localScale = new Vector3(0.3f, 0.3f, 1);

		baloon.DOScale(1,.5f).SetEase(Ease.OutBounce).SetUpdate(true);

	}


	 void ShowCredit(){
		_creditPanelObj.SetActive (true);
	}

	void ContactUs(){
		string email = "sytavel@gmail.com";
		string subject = string.Empty;  
		string body = string.Empty;  
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	void  CloseSetting(){
		gameObject.SetActive (false);
	}

	/// <summary>
	/// The volume is stored even while sound is off, but it reaches the listener only when sound is
	/// on. A value of 0.456 shows "45%".
	/// </summary>
	void  SoundSliderChanged(float val){
		if (GamePlayerPrefs.Instance.IsGameSoundOn ()) {
			AudioListener.volume = val;		
		}
		_soundText.text = ((int)(val * 100)).ToString () + "%";
		GamePlayerPrefs.Instance.SetGameSoundVolume (val);
	}

	/// <summary>
	/// Flips the stored on/off state. Turning sound on restores the stored slider volume.
	/// </summary>
	void SetGameSoundOnOff(){
		bool currSoundState = !GamePlayerPrefs.Instance.IsGameSoundOn ();

		GamePlayerPrefs.Instance.SetGameSoundOn (currSoundState);

		var sliderValue = GamePlayerPrefs.Instance.GetGameSoundVolume ();
		AudioListener.volume = currSoundState ? sliderValue : 0;

		_soundButton.transform.FindChild("On").gameObject.SetActive(currSoundState);
		_soundButton.transform.FindChild("Off").gameObject.SetActive(!currSoundState);
	}
}
