/*
 * Shows a short banner that slides in, waits and slides out, using text looked up by key in a JSON
 * text asset or passed as raw text. Start sets the static Instance and loads the JSON, so callers
 * depend on Start having run.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class NotifMessage : MonoBehaviour
{
	static NotifMessage s_instance;

	public static NotifMessage Instance {
		get{
			return s_instance;
		}
	}


	public TextAsset _notifsText;

	public RectTransform _animRectTr;
	public Text _messageText;
	public GameObject _tickObj;

	float _yAnimOffset;
	JSONObject _notifsJsonObj;

	Color _initColor;

	bool _notifEnabled=true;
	public bool NotifEnabled {
		get {
			return _notifEnabled;
		}
		set {
			_notifEnabled = value;
		}
	}

	void Start ()
	{
		s_instance = this;

		_notifsJsonObj = new JSONObject (_notifsText.text);
		_initColor = _messageText.color;
		_tickObj.SetActive (false);

		// The slide distance is the banner's own height, which moves it fully into view.
		_yAnimOffset = _animRectTr.rect.height;

	}

	public void ShowNotif (string messageName, bool isKey = true)
	{
		
		if(!_notifEnabled)
			return;

		// Raw text (isKey false) is treated as a success message: it is shown green with the tick.
		string textText = isKey ? _notifsJsonObj.GetField (messageName).str : messageName;
		 
		_messageText.text = textText;
		_messageText.color = _initColor;

		if (!isKey) {
			_messageText.color = new Color(0,0.7f,0);
			_tickObj.SetActive (true);
		}

		// Special keys are matched by enum name. Insufficient money turns red and asks
		// ChauffeurInfoLayout, if present, to open its shop.
		if (messageName == NotifMessageNames.InsufficientMoney.ToString () ){
			_messageText.color = Color.red;

			var chaffObj = GameObject.Find ("ChauffeurInfoLayout");
			if (chaffObj != null)
				chaffObj.SendMessage ("ShowShop", SendMessageOptions.DontRequireReceiver);
		}
		if (messageName == NotifMessageNames.EngineConkedOut.ToString ()) {
			_messageText.color = new Color (1, 0.5f, 0);
		}

		// Slides down for 0.5 s, holds for 2 s and slides back for 0.5 s, unaffected by time
		// scale. The tick hides only when the sequence completes.
		var seq = DOTween.Sequence ().SetUpdate (true);
		seq.Append (_animRectTr.DOAnchorPosY (-_yAnimOffset, 0.5f)).AppendInterval (2).Append (_animRectTr.DOAnchorPosY (0, 0.5f)).OnComplete (() => {
			_tickObj.SetActive (false);
		});
	}
}
