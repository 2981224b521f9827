/*
 * Announces the newly reached rank with a bounce-in. Its exit button closes both the popup and the
 * FamePanel found two levels up its hierarchy.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

public class FamePopup : MonoBehaviour {
	public Text newFameText;
	public Button _exitButton;

	// Use this for initialization
	void Start () {
		_exitButton.onClick.AddListener (ExitPopup);		
	}

	void ExitPopup(){
		gameObject.SetActive (false);
		transform.parent.parent.GetComponent<FamePanel> ().ExitPanel ();
	}
	
	void OnEnable(){
		newFameText.text = Chauffeur.Instance.Fame;
		RectTransform animObj = transform.FindChild ("AnimObject") as RectTransform;
		animObj.localScale = new Vector3 (0.1f, 0.1f, 1f);
		animObj.DOScale (1f, 0.7f).SetEase (Ease.OutBounce).SetUpdate (true);
	}
}
