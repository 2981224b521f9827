/*
 * Shows the player's rank and animates a progress bar from the stored experience toward this run's
 * TempXp, using ranks listed with their xp thresholds. Start resets the slider and calls
 * UpdateFameBar, which finds the current rank and sets the bar to the stored progress. Unless the
 * panel was opened from the main menu, it then tweens toward the run's progress. When the tween
 * finishes, BarFilled commits TempXp as Experience and either opens the new-rank popup or shows
 * the exit button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

[System.Serializable]
public class FameFormat{
	public string fame;
	public int needXp;
}
public class FamePanel : MonoBehaviour {
    public bool IsFromMainMenu;
	public Slider _fameSlider;
	public Text _fameText, _nextFameText;
	public Button _exitButton, _closeButton;
	public GameObject _famePopup;
	public List<FameFormat> FameFormatsList = new List<FameFormat>();
	public float _barFillingTime = 1.5f;
	public Sprite[] _allAvatars;
	public Image _avatarImage;
	
	/// <summary>
	/// The next index is always the current one plus 1. BarFilled reads it to name the new rank.
	/// </summary>
	private int _nextFameIndex, _curFameIndex;
	
	void Start(){
	    if (!IsFromMainMenu)
	        _closeButton.gameObject.SetActive(false);

		_closeButton.onClick.AddListener (ExitPanel);
		_exitButton.onClick.AddListener (ExitPanel);
		_exitButton.gameObject.SetActive (false);
		
		_famePopup.SetActive (false);
		
		_fameSlider.value = 0f;
		UpdateFameBar ();
	}
	
	void UpdateFameBar(){
		_avatarImage.sprite = _allAvatars[(int)Chauffeur.Instance.CurrentDriver.DriverType];
		_fameText.text = Chauffeur.Instance.Fame;
		
		int cuXp = Chauffeur.Instance.Experience;
		int tempXp = Chauffeur.Instance.TempXp;
		
		_curFameIndex = -1;
		for (int i = 0; i < FameFormatsList.Count; i++) {
			// Picks the last rank that the stored xp has reached, so the list is expected in
			// ascending needXp order.
			if (cuXp >= FameFormatsList [i].needXp) {
				_curFameIndex = i;
			}
		}
		
		// If the stored xp is below every threshold, or the list is empty, only the avatar and
		// stored name are shown.
		if (_curFameIndex < 0)
			return;
		
		_nextFameIndex = _curFameIndex + 1;
		
		string curFame = FameFormatsList [_curFameIndex].fame;
		_fameText.text = curFame;
		Chauffeur.Instance.Fame = curFame;
		
		// The highest rank has no next one: the run ends at once as a bar short of a new rank (the
		// slider is still at 0 from Start), and the bar then shows full.
		if (_nextFameIndex >= FameFormatsList.Count) {
			if (!IsFromMainMenu)
				BarFilled ();
			_fameSlider.value = 1f;
			return;
		}
		FameFormat nextFameFormat = FameFormatsList [_nextFameIndex];
		int prevFameXp = FameFormatsList [_curFameIndex].needXp;

		// Worked example: prev 100, next 300, cuXp 200 gives 0.5. A tempXp of 350 gives 1.25,
		// which is clamped to 1, so dur is 0.5 × 1.5 = 0.75 seconds.
		float curValue = ((float)cuXp - prevFameXp) / (nextFameFormat.needXp - prevFameXp);
		if (curValue >= 1f)
			curValue = 0f;
		
		_fameSlider.value = curValue;
		
		if (!IsFromMainMenu) {
			float toValue = ((float)tempXp - prevFameXp) / (nextFameFormat.needXp - prevFameXp);
			if (toValue > 1f)
				toValue = 1f;
			
			float dur  = (toValue - curValue) * _barFillingTime;
			_fameSlider.DOValue (toValue, dur).SetEase(Ease.Linear).SetUpdate (true).OnComplete(BarFilled);
		}
	}
	
	void OnEnable(){
		RectTransform animObj = transform.FindChild("AnimObject") as RectTransform;
		animObj.localScale = new Vector3(0.3f, 0.3f, 1f);
		animObj.DOScale(1f, 0.5f).SetEase(Ease.OutBounce).SetUpdate(true);
	}

	/// <summary>
	/// A slider value of 1 means the tween reached the next threshold, so the next rank is stored
	/// and announced. Otherwise a single pulse draws attention to the exit button.
	/// </summary>
	void BarFilled(){
		
		int tempXp = Chauffeur.Instance.TempXp;
		// Committing here means a later UpdateFameBar starts from this run's xp.
		Chauffeur.Instance.Experience = tempXp;
		
		if (_fameSlider.value >= 1f) {
			Chauffeur.Instance.Fame = FameFormatsList [_nextFameIndex].fame;
			ShowNewFamePopup ();
			return;
		}
		
		_exitButton.gameObject.SetActive (true);
		
		RectTransform buttonRect = _exitButton.gameObject.transform as RectTransform;
		
		Sequence sq = DOTween.Sequence ();
		sq.Append (buttonRect.DOScale (1.2f, 0.3f));
		sq.Append (buttonRect.DOScale (1.0f, 0.3f));
	}
	
	void ShowNewFamePopup(){
		_famePopup.SetActive (true);
	}
	
	public void ExitPanel(){
		gameObject.SetActive (false);
	}
}
