/*
 * Runs one panel in two modes, chosen by SetForPasue: a pause menu with the repair shop, or an
 * end-of-run screen with the special offer and a possible fame page. Both modes freeze the game by
 * setting Time.timeScale to 0, and OnDisable alone sets it back to 1, so closing the panel resumes
 * play. Every tween here uses SetUpdate(true) so it still runs while time is frozen. OnEnable
 * refreshes the name, xp and money texts and may submit a league score. Start wires the buttons
 * and registers the rewarded-video listener that credits money.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TapsellSDK;
using UnityEngine.SocialPlatforms;

public class FailedPanel : MonoBehaviour {
	public Text _userNameText, _experienceText, _moneyText;
	public Button _continueButton, _menuButton, _rateButton, _closeButton, _cassetteButton, _settingButton;
	public GameObject _repairShopObj, _specialOfferObj, _settingPanelObj, _famePageObj, _leaguePanelObj;
	public Text _diffMoneyText, _taxiNameText;
	public GameObject _submitRecordWatingObj;
	[Header("For Tapsell")]
	public Button _videoButton, _videoSeenClose;
	public int _videReward = 100;

	private RectTransform _rectTr;
	/// <summary>
	/// True in pause mode. It makes Continue and the Escape key close the panel, and it makes
	/// OnDisable resume the generators.
	/// </summary>
	private bool _isForPause;
	
	
	/// <summary>
	/// Reads _rectTr, which is set in Awake, so the object must have been active once before the
	/// failure mode is used.
	/// </summary>
	public void SetForPasue(bool forPause){
		_isForPause = forPause;
		if (forPause) {
			LevelTheme.Instance.PasueGenerators ();
			_specialOfferObj.SetActive (false);
			_repairShopObj.SetActive (true);
			_repairShopObj.GetComponent<RepairShopLayout> ().UpdateLayout ();
		} else {
			CheckShowFamePanel ();
			_closeButton.gameObject.SetActive (false);
			RectTransform animObj = _rectTr.FindChild ("FailedPage/AnimObject") as RectTransform;
			animObj.localScale = new Vector3 (0.3f, 0.3f, 1f);
			animObj.DOScale (1f, 0.5f).SetEase (Ease.OutBounce).SetUpdate (true);

			_repairShopObj.SetActive (false);
			_specialOfferObj.SetActive (true);
			_specialOfferObj.GetComponent<SpecialOfferLayout> ().UpdateLayout ();
		}
		
		// This is undone only by OnDisable. The panel has to be deactivated, not just hidden, to
		// restore time.
		Time.timeScale = 0f;
	}
	
	void OnEnable(){
		_userNameText.text = Chauffeur.Instance.ChauffeurName;
		_experienceText.text = Chauffeur.Instance.TempXp.ToString ("N0");
		_moneyText.text = Taxicab.Instance.Money.ToString ("N0");
		// A zero-duration fade hides the money-change text at once.
		_diffMoneyText.DOFade (0f, 0f);

		// ShowVideo clears the stored id after an ad, so this button reappears only after a new id
		// is stored.
		if (DataCarier.Instance.TapsellAdId != string.Empty) {
			_videoButton.gameObject.SetActive(true);
		}

		if (Taxicab.Instance.IsGameOver)
			SubmitScore();
	}

	public void SubmitScore(){
		// The league total is the stored distance plus this run's distance, truncated. For
		// example, 1200 + 345.7 gives 1545.
		int dist = GamePlayerPrefs.Instance.GetLeagueTravelled()+ (int)Taxicab.Instance.Vehicle.Travelled;
		if (SytaVel.LeagueSystem.IsLeagueRunning && SytaVel.LeagueSystem.IsParticipating) {
			_submitRecordWatingObj.SetActive(true);
			// The stored total and the panels change only when the callback runs. Until then, the
			// waiting object stays visible.
			SytaVel.LeagueSystem.SubmitScore (dist, obj => {
				GamePlayerPrefs.Instance.SetLeagueTravelled (dist);
				_submitRecordWatingObj.SetActive(false);
				_leaguePanelObj.SetActive(true);
			});
		}
	}

	void Awake(){
		_rectTr = transform as RectTransform;
	}
	
	void Start(){

		_videoButton.onClick.AddListener(ShowVideo);
		
		_continueButton.onClick.AddListener (Continue);
		_rateButton.onClick.AddListener (RateGame);
		_menuButton.onClick.AddListener (GoMenu);
		_closeButton.onClick.AddListener (ClosePanel);
		_cassetteButton.onClick.AddListener (ChangeCassette);
		_settingButton.onClick.AddListener (ShowSetting);
		
		_taxiNameText.text = Taxicab.Instance.Vehicle.VehcileName;
		
		Sequence sq = DOTween.Sequence ();
		sq.Append (_videoButton.transform.DOScale (0.8f, 0.3f));
		sq.Append (_videoButton.transform.DOScale (1.0f, 0.3f));
		// Loops forever, scaling between 0.8 and 1.0 every 0.6 seconds.
		sq.SetLoops (-1).SetUpdate (true);

		// Each reward callback opens the close dialog and adds _videReward to the cab's money. It
		// then copies the new total into Chauffeur.Money so both hold the same amount.
		Tapsell.setRewardListener (result => {
			_videoSeenClose.transform.parent.gameObject.SetActive (true);
			
			Taxicab.Instance.ChangeMoney (_videReward, false, 0, 0);
			Chauffeur.Instance.Money = Taxicab.Instance.Money;
			UpdateMoneyText ();
			
			DebugConsole.Log ("Video seen succeeded..", "warning");
		});
		_videoSeenClose.onClick.AddListener (
			() => _videoSeenClose.transform.parent.gameObject.SetActive (false));
	}

	void Update(){
		if(_isForPause && Input.GetKeyDown(KeyCode.Escape))
			ClosePanel();
	}
	
	/// <summary>
	/// Does nothing off Android. On Android it builds an intent for the store details URI of the
	/// package and starts it from Unity's current activity.
	/// </summary>
	void RateGame () {
		if (Application.platform != RuntimePlatform.Android)
					return;
 
		string packageName = "com.sytavel.heytaxi1320";
		var intentClass = new AndroidJavaClass("android.content.Intent");
 
		var uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "bazaar://details?id=" + packageName);
 
		var intentObject = new AndroidJavaObject("android.content.Intent", "android.intent.action.EDIT", uriObject);
 
		var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activityObject = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
 
		activityObject.Call("startActivity", intentObject);
	}

	/// <summary>
	/// A nonzero diffMoney shows that amount at full opacity, then fades it out over 0.5 seconds
	/// after a 2.5-second delay. For example, UpdateMoneyText(50) shows "50". Zero only refreshes
	/// the total.
	/// </summary>
	public void UpdateMoneyText(int diffMoney = 0){
		
		if(diffMoney != 0){
			_diffMoneyText.text = diffMoney.ToString();
			
			_diffMoneyText.DOFade (1f, 0f).SetUpdate(true);
			_diffMoneyText.DOFade (0f, 0.5f).SetDelay (2.5f).SetUpdate(true);
		}
		
		_moneyText.text = Taxicab.Instance.Money.ToString ("N0");
	}
	
	public void UpdateExperienceText(){
		_experienceText.text = Chauffeur.Instance.TempXp.ToString ("N0");
	}
	
	/// <summary>
	/// In pause mode, closing the panel resumes play. After a failure, the run is ended and the
	/// gameplay scene is loaded again.
	/// </summary>
	void Continue(){
		if (_isForPause) {
			ClosePanel ();
		} else {
			Taxicab.Instance.GameOverTaxi ();
			SoundManager.Instance.StopSound_Cassette ();
			SceneTransitor.Instance.TransitScene (ScenesNumber.GamePlay, true);
		}
	}
	
	void GoMenu(){
		Taxicab.Instance.GameOverTaxi ();
		SoundManager.Instance.FadeOutSound_Cassette (2f);
		
		SceneTransitor.Instance.TransitScene (ScenesNumber.Menu, true);
	}
	
	void ClosePanel(){
		gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Walks the cassette types after the current one, wrapping from Count back to Cassette1, and
	/// selects the first one owned. Reaching the current type again ends the walk. The current
	/// cassette keeps playing if no other is owned.
	/// </summary>
	void ChangeCassette(){
		if (Chauffeur.Instance.CassettesList.Count < 2)
			return;
		
		SoundManager.Instance.StopSound_Cassette ();
		
		StoreCassetteTypes cassetteType = Chauffeur.Instance.CurrentCassette.CassetteType + 1;

		while (cassetteType != Chauffeur.Instance.CurrentCassette.CassetteType) {
			if (Chauffeur.Instance.HasCassette (cassetteType)) {
				Chauffeur.Instance.SelectCassette (cassetteType);
				break;
			}
			if (cassetteType == StoreCassetteTypes.Count) {
				cassetteType = StoreCassetteTypes.Cassette1;
				continue;
			}
			cassetteType += 1;
		}
		
		SoundManager.Instance.PlaySound_Cassette ();
		SoundManager.Instance.FadeInSound_Cassette (1f);
	}
	
	void ShowSetting(){
		_settingPanelObj.SetActive (true);
	}
	
	
	
	/// <summary>
	/// Hides the button and clears the id, so each stored id is shown once. The ad allows Back and
	/// is locked to landscape.
	/// </summary>
	void ShowVideo () {
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		_videoButton.gameObject.SetActive (false);
		
		TapsellShowOptions options = new TapsellShowOptions ();
		options.backDisabled = false;
		options.immersiveMode = false;
		options.rotationMode = TapsellShowOptions.ROTATION_LOCKED_LANDSCAPE;
		options.showDialog = true;
		
		Tapsell.showAd (DataCarier.Instance.TapsellAdId, options);

		DataCarier.Instance.TapsellAdId = string.Empty;
	}
	
	void OnDisable(){
		// Resumes the generators only in pause mode, and only while a LevelTheme instance exists.
		if(_isForPause && LevelTheme.Instance != null)
			LevelTheme.Instance.ResumrGenerators ();
		
		Time.timeScale = 1f;
	}
	
	/// <summary>
	/// The fame page opens only when this run's TempXp exceeds the stored Experience.
	/// </summary>
	bool CheckShowFamePanel(){
		bool show = Chauffeur.Instance.TempXp > Chauffeur.Instance.Experience;
		
		if (show) {
			_famePageObj.SetActive (true);
			return true;
		}
		
		return false;
	}
}
