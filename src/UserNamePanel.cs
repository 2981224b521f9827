/*
 * Modal panel where the player enters a driver name: on each enable it clears the input, bounces
 * in, and shows the close button only when a name already exists. Applying needs at least three
 * characters, stores the name in Chauffeur, and notifies when an existing name is replaced.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UserNamePanel : MonoBehaviour {
	public Button _applyButton;
	public Button _closeButton;
	public InputField _nameInputField;
	public Text _errorMessage;
	public Image _avatarImage;

	void Start () {
		_errorMessage.gameObject.SetActive (false);
		_applyButton.onClick.AddListener (ApplyName);
		_closeButton.onClick.AddListener (CancelName);
	}

	void OnEnable () {
		_closeButton.gameObject.SetActive (Chauffeur.Instance.ChauffeurName != string.Empty);
		_nameInputField.text = string.Empty;
		RectTransform rectTr = transform.FindChild ("AnimObject") as RectTransform;
		rectTr.localScale = new Vector3 (0.3f, 0.3f, 1.0f);
		rectTr.DOScale (1.0f, 0.5f).SetEase (Ease.OutBounce);
	}

	void ApplyName () {
		string name = _nameInputField.text;
		if (name.Length < 3) {
			_errorMessage.gameObject.SetActive (true);
			return;
		}
		_errorMessage.gameObject.SetActive (false);
		// The length check reads the raw input text, but the stored name is the displayed text of
		// the "Text FA" child, so the two can differ.
		string shownName = _nameInputField.transform.FindChild ("Text FA").GetComponent< Text > ().text;
		if (Chauffeur.Instance.ChauffeurName != string.Empty)
			NotifMessage.Instance.ShowNotif (NotifMessageNames.ChangeUserName.ToString (), true);
		Chauffeur.Instance.ChauffeurName = shownName;
		this.gameObject.SetActive (false);
	}

	void CancelName () {
		_errorMessage.gameObject.SetActive (false);
		this.gameObject.SetActive (false);
	}
}
