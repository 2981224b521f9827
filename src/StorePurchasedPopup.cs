/*
 * A result popup for store purchases, reachable through a static Instance that is set in Awake and
 * cleared on destroy. Show activates it, moves it to the anchor origin and shows either the
 * success or the failure message; Hide deactivates it and moves it 800 units up.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StorePurchasedPopup : MonoBehaviour {

    public Button _closeButton;
    public GameObject  _messageSucceed;
    public GameObject  _messageFailed;

    public static StorePurchasedPopup Instance;

    void Awake() {
        Instance = this;
    }

    void OnDestroy() {
        Instance = null;
    }

    public void Show(bool succeed) {
        gameObject.SetActive (true);
        RectTransform rt = (RectTransform)this.transform;
        rt.anchoredPosition = new Vector2 (0, 0);
        // The two messages are toggled as a pair, so exactly one of them is visible after each
        // Show.
        _messageSucceed.SetActive (succeed);
        _messageFailed.SetActive (!succeed);
    }

    public void Hide() {
        gameObject.SetActive (false);
        RectTransform rt = (RectTransform)this.transform;
        rt.anchoredPosition = new Vector2 (0, 800);
    }

	// Use this for initialization
	void Start () 
    {
        gameObject.SetActive (false);
        // The popup starts inactive, and the close button is wired straight to Hide.
        _closeButton.onClick.AddListener(Hide);
	}
	
}
