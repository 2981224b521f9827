/*
 * Runs a scripted driving tutorial as a linear state machine held in _targetStep. Each frame,
 * Update checks the current step's completion condition: distance travelled, a swipe or click, or
 * the passenger's state. On a transition it shows or hides that step's UI and starts DOTween hint
 * animations. Taxi and vehicle events subscribed in Start drive the mirror hints, the engine-start
 * result and the red-light sequence, which is the only way out of the RedLight step. On-screen
 * buttons report through ButtonEventFunc, and ExitTutorial stops all tweens, marks the tutorial
 * completed and changes scene.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialPanel : MonoBehaviour {
	/// <summary>
	/// Steps are passed in declaration order, one transition at a time; ByeTaxi to End take the
	/// implicit values 10 to 14.
	/// </summary>
	private enum TutorialSteps : int {
		None = 0,
		Start = 1,
		Dodge = 2,
		Brake = 3,
		GetOn = 4,
		Carry = 5,
		Gas = 6,
		DodgeUp = 7,
		NearDest = 8,
		GetOff = 9,
		ByeTaxi,
		RedLight,
		GameOver,
		Finished,
		End
	}

	/// <summary>
	/// The step whose completion condition Update is currently testing; Start sets it to Start.
	/// </summary>
	TutorialSteps _targetStep;

	public GameObject _cameraObj;

	public GameObject _startStepObj;
	public GameObject _startStepFinishedObj;
	/// <summary>
	/// The travel thresholds here and below are compared with a strict greater-than against
	/// vehicle.Travelled, each against the step it belongs to.
	/// </summary>
	public float _startTravel;
	public GameObject _dodgeStepObj;
	public GameObject _dodgeStepFinishedObj;
	public GameObject _brakeStepObj;
	public GameObject _brakeStepFinishedObj;
	public float _brakeTravel;
	public GameObject _viatorObj;
	public float _carryTravel;
	public GameObject _gasStepObj;
	public GameObject _gasStepFinishedObj;
	public float _gasTravel;
	public GameObject _dodgeUpStepObj;
	public float _dodgeUpTravel;
	public float _getOffTravel;
	public GameObject _byeTaxiStepFinishedObj;
	public Text _moreMoneyText;
	public GameObject _redLightStepObj;
	public GameObject _redLightStepFinishedObj;
	public float _finishedTravel;
	public Text _gameOverText;
	public GameObject _endPopupObj;
	public GameObject _mirrorObj;
	public GameObject _tutorialTextObj;
	public Button _exitButton;

	/// <summary>
	/// Without a Chauffeur instance the tutorial cannot run, so it falls back to the loading scene
	/// before subscribing to any taxi events.
	/// </summary>
	void Start () {
		if (Chauffeur.Instance == null) {
			SceneManager.LoadScene ((int)ScenesNumber.Loading);
			return;
		}

		_targetStep = TutorialSteps.Start;

		Taxicab taxi = Taxicab.Instance;
		taxi.Vehicle.VehicleEvent += Taxicab_VehicleEvent;
		taxi.TaxicabEvent += Taxicab_TaxicabEvent;
		_cameraObj.GetComponent< CameraControl > ().FollowerTaxi = taxi.transform;

		// The hand swings between x 250 and 200 forever (SetLoops -1); the tween is not kept, so
		// only ExitTutorial's KillAll stops it.
		RectTransform handTr = _startStepObj.transform.FindChild ("coll/hand").transform as RectTransform;
		Sequence tutSeq = DOTween.Sequence ();
		tutSeq.Append (handTr.DOAnchorPosX (250.0f, 0.5f));
		tutSeq.Append (handTr.DOAnchorPosX (200.0f, 0.5f));
		tutSeq.SetLoops (-1);

		// The exit button is offered only to players who have finished the tutorial before; it
		// leads to the menu rather than gameplay.
		_exitButton.gameObject.SetActive (GamePlayerPrefs.Instance.IsTutorialCompleted ());
		_exitButton.onClick.AddListener (() => {
			ExitTutorial (true);
		});
	}

	public void ButtonEventFunc (string eventData) {
		Vehicle vehicle = Taxicab.Instance.Vehicle;
		// eventData must look like "name_value", e.g. "gas_down" gives "gas" and "down"; the split
		// count of 2 keeps any further underscores in the value, and a string without an
		// underscore leaves no second element to index.
		string[] eventDatas = eventData.Split (new char[] { '_' }, 2);
		string eventName = eventDatas [0];
		string eventValue = eventDatas [1];
		if (eventName == "gas") {
			vehicle.PressGasPedal (eventValue == "down");
			// The hint under the pedal is hidden while it is held and shown again on release.
			_gasStepObj.transform.FindChild ("coll").gameObject.SetActive (eventValue == "up");
			// Press subtracts one from AllowMovementSign and release adds it back, so each down/up
			// pair leaves the count unchanged.
			if (eventValue == "down")
				Taxicab.Instance.Vehicle.AllowMovementSign -= 1;
			if (eventValue == "up")
				Taxicab.Instance.Vehicle.AllowMovementSign += 1;
		}
		if (eventName == "brake") {
			vehicle.PressBrakePedal (eventValue == "down");
			_brakeStepObj.transform.FindChild ("coll").gameObject.SetActive (eventValue == "up");
			if (eventValue == "down")
				Taxicab.Instance.Vehicle.AllowMovementSign -= 1;
			if (eventValue == "up")
				Taxicab.Instance.Vehicle.AllowMovementSign += 1;
		}
		if (eventName == "honk") {
			vehicle.PressHonkButton (eventValue == "down");
		}
		// The hint hides while the start button is held, and DoEngineStart gets true only on
		// release, false on press.
		if (eventName == "start") {
			_startStepObj.transform.FindChild ("coll").gameObject.SetActive (eventValue == "up");
			vehicle.DoEngineStart (eventValue == "up");
		}
	}

	void Taxicab_TaxicabEvent (TaxicabEventTypes eventType, object eventData = null) {
		if (eventType == TaxicabEventTypes.Start) {
			_mirrorObj.transform.FindChild ("Icon").gameObject.SetActive (true);
			RectTransform handTr = _mirrorObj.transform.FindChild ("hand") as RectTransform;
			// Zero-duration tweens snap positions at once; the hand then bobs between y -130 and
			// -100 for ten one-second loops, while the text jumps to y 150 after 4 s and the hand
			// is hidden at that point.
			handTr.DOAnchorPosY (-130.0f, 0.0f);
			Sequence tutSeq = DOTween.Sequence ();
			tutSeq.Append (handTr.DOAnchorPosY (-100.0f, 0.5f));
			tutSeq.Append (handTr.DOAnchorPosY (-130.0f, 0.5f));
			tutSeq.SetLoops (10);

			RectTransform textTr = _mirrorObj.transform.FindChild ("text") as RectTransform;
			textTr.DOAnchorPosY (-100.0f, 0.0f);
			textTr.DOAnchorPosY (150.0f, 0.0f).SetDelay (4.0f).OnComplete (() => {
				handTr.gameObject.SetActive (false);
			});
		}
		if (eventType == TaxicabEventTypes.ViatorArrived) {
			// The passenger's quote snaps to y -25 and after one second jumps to y 125.
			RectTransform quoteTr = _mirrorObj.transform.FindChild ("Icon/quote") as RectTransform;
			quoteTr.DOAnchorPosY (-25.0f, 0.0f);
			quoteTr.DOAnchorPosY (125.0f, 0.0f).SetDelay (1.0f);
		}
		if (eventType == TaxicabEventTypes.ViatorGetOff) {
			_mirrorObj.transform.FindChild ("Icon").gameObject.SetActive (false);
		} 
	}

	void Taxicab_VehicleEvent (VehicleEventTypes eventType, object eventData = null) {
		if (eventType == VehicleEventTypes.EngineTurnedOn) {
			ShowFinishedStep (_startStepObj, _startStepFinishedObj);
		}

		// This can fire at any step, not only RedLight; the +1 here is undone by the -1 in
		// HideRedLightObject four seconds later.
		if (eventType == VehicleEventTypes.RedLightCross) {
			Taxicab.Instance.Vehicle.AllowMovementSign += 1;

			_redLightStepObj.SetActive (true);
			RectTransform fineBillTr = _redLightStepObj.transform.FindChild ("fineBill") as RectTransform;
			// The fine bill slides in to x 50 over 0.5 s and back out to x -50 starting at 3.5 s,
			// just before the coroutine hides the panel.
			fineBillTr.DOAnchorPosX (50.0f, 0.5f);
			fineBillTr.DOAnchorPosX (-50.0f, 0.5f).SetDelay (3.5f);

			RectTransform handTr = _redLightStepObj.transform.FindChild ("coll/hand") as RectTransform;
			Sequence tutSeq = DOTween.Sequence();
			tutSeq.Append(handTr.DOAnchorPosY(-290.0f, 0.5f));
			tutSeq.Append(handTr.DOAnchorPosY(-330.0f, 0.5f));
			tutSeq.SetLoops(4);

			StartCoroutine (HideRedLightObject ());
		}
	}

	/// <summary>
	/// Timeline after a red-light crossing: fine panel for 4 s, a 1 s pause, the hearts panel for
	/// 3.5 s, then the game-over text is placed and faded out.
	/// </summary>
	IEnumerator HideRedLightObject () {
		yield return new WaitForSeconds(4.0f);

		// Only a crossing at the red-light step moves the tutorial on.
		if (_targetStep == TutorialSteps.RedLight)
			_targetStep = TutorialSteps.Finished;
		Taxicab.Instance.Vehicle.AllowMovementSign -= 1;
		_redLightStepObj.SetActive (false);

		yield return new WaitForSeconds(1.0f);

		_redLightStepFinishedObj.SetActive (true);
		Transform heartsObj = _redLightStepFinishedObj.transform.FindChild ("hearts");
		heartsObj.gameObject.SetActive (true);
		Image heartImage = heartsObj.transform.FindChild ("icon5").GetComponent< Image > ();
		// Alpha alternates i % 2, giving 0,1,0,…,0 at 0.5, 0.7 … 2.5 s; eleven steps make the last
		// heart blink five times and end invisible.
		for (int i = 0; i < 11; i++)
			heartImage.DOFade (i % 2, 0.0f).SetDelay (0.5f + i * 0.2f);
		RectTransform handTr = _redLightStepFinishedObj.transform.FindChild ("hand") as RectTransform;
		Sequence seq = DOTween.Sequence ();
		seq.Append(handTr.DOAnchorPosY(-130.0f, 0.5f));
		seq.Append(handTr.DOAnchorPosY(-180.0f, 0.5f));
		seq.SetLoops(4);
		_redLightStepFinishedObj.transform.FindChild ("heartMessage").gameObject.SetActive (true);

		yield return new WaitForSeconds(3.5f);

		_redLightStepFinishedObj.SetActive (false);
		// The text snaps to y -180 and fades out over one second after a 2.5 s delay.
		_gameOverText.rectTransform.DOAnchorPosY (-180.0f, 0.0f);
		_gameOverText.DOFade (0.0f, 1.0f).SetDelay (2.5f);
	}

	/// <summary>
	/// Either argument may be null. The finished badge pops from scale 0.3 to 1 in 0.5 s, shrinks
	/// back from 1.5 s, then is reset to scale 1 and deactivated so it can be shown again.
	/// </summary>
	void ShowFinishedStep (GameObject stepObj, GameObject finishedObj) {
		if (stepObj != null)
			stepObj.SetActive (false);
		if (finishedObj != null) {
			finishedObj.SetActive (true);
			RectTransform rectTr = finishedObj.transform as RectTransform;
			rectTr.localScale = new Vector3 (0.3f, 0.3f, 1.0f);
			rectTr.DOScale (1.0f, 0.5f);
			rectTr.DOScale (0.3f, 0.5f).SetDelay (1.5f).OnComplete (() => {
				rectTr.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				rectTr.gameObject.SetActive (false);
			});
		}
	}

	/// <summary>
	/// Blocks run top to bottom against the updated _targetStep, so several steps can pass in one
	/// frame; e.g. finishing Dodge while Travelled already exceeds _brakeTravel also opens the
	/// brake prompt.
	/// </summary>
	void Update () {
		Taxicab taxicab = Taxicab.Instance;
		Vehicle vehicle = taxicab.Vehicle;

		// Showing a step's prompt adds one to AllowMovementSign and completing that step subtracts
		// it, keeping the two paired.
		if (_targetStep == TutorialSteps.Start && vehicle.Travelled > _startTravel) {
			_targetStep = TutorialSteps.Dodge;
			taxicab.Vehicle.AllowMovementSign += 1;
			_dodgeStepObj.SetActive (true);
			Image upImage = _dodgeStepObj.transform.FindChild ("hand/up").GetComponent< Image > ();
			Image downImage = _dodgeStepObj.transform.FindChild ("hand/down").GetComponent< Image > ();
			Image pointImage = _dodgeStepObj.transform.FindChild ("hand/point").GetComponent< Image > ();
			Vector2 downPos = downImage.rectTransform.anchoredPosition;
			Vector2 pointPos = pointImage.rectTransform.anchoredPosition;
			// Loop: at 0 s the "up" hand shows; at 0.2 s the down hand and point appear and slide
			// 180 units down over 1.5 s; at 2.1 s they fade for 0.5 s. Callbacks take no time, so
			// the 0.5 s interval stretches each loop to 2.6 s and lets the fade end.
			Sequence seq = DOTween.Sequence ();
			seq.SetLoops(-1);
			seq.InsertCallback(0.0f, () => {
				downImage.rectTransform.anchoredPosition = downPos;
				pointImage.rectTransform.anchoredPosition = pointPos;
				upImage.DOFade(1.0f, 0.0f);
				downImage.DOFade(0.0f, 0.0f);
				pointImage.DOFade(0.0f, 0.0f);
			});
			seq.InsertCallback(0.2f, () => {
				upImage.DOFade(0.0f, 0.0f);
				downImage.DOFade(1.0f, 0.0f);
				pointImage.DOFade(1.0f, 0.0f);
			});
			seq.InsertCallback(0.2f, () => {
				downImage.rectTransform.DOAnchorPosY(downPos.y - 180.0f, 1.5f);
				pointImage.rectTransform.DOAnchorPosY(pointPos.y - 180.0f, 1.5f);
			});
			seq.InsertCallback(2.1f, () => {
				downImage.DOFade(0.0f, 0.5f);
				pointImage.DOFade(0.0f, 0.5f);
			});
			seq.AppendInterval(0.5f);
		}

		if (_targetStep == TutorialSteps.Dodge) {
			// Off mobile any left click counts as the swipe; DoDodge(-1) dodges downward.
			if (!Application.isMobilePlatform && Input.GetMouseButtonDown (0)) {
				_targetStep = TutorialSteps.Brake;
				taxicab.Vehicle.AllowMovementSign -= 1;
				taxicab.Vehicle.DoDodge (-1);
				ShowFinishedStep (_dodgeStepObj, _dodgeStepFinishedObj);
			}
			// Several touches in one frame could each match; only the first counts.
			for (int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.GetTouch (i);
				// A touch counts when it moves down faster than 0.5% of screen height per frame,
				// e.g. more than 9.6 px on a 1920 px tall screen.
				if (touch.phase == TouchPhase.Moved && touch.deltaPosition.y < -Screen.height * 0.005f) {
					_targetStep = TutorialSteps.Brake;
					taxicab.Vehicle.AllowMovementSign -= 1;
					taxicab.Vehicle.DoDodge (-1);
					ShowFinishedStep (_dodgeStepObj, _dodgeStepFinishedObj);
					break;
				}
			}
		}

		// The brake prompt completes not by pressing but when the passenger reaches GoTaxi.
		if (_targetStep == TutorialSteps.Brake && vehicle.Travelled > _brakeTravel) {
			_targetStep = TutorialSteps.GetOn;
			taxicab.Vehicle.AllowMovementSign += 1;
			_brakeStepObj.SetActive (true);
			RectTransform handTr = _brakeStepObj.transform.FindChild("coll/hand").transform as RectTransform;
			Sequence tutSeq = DOTween.Sequence ();
			tutSeq.Append (handTr.DOAnchorPosX (-250.0f, 0.5f));
			tutSeq.Append (handTr.DOAnchorPosX (-200.0f, 0.5f));
			tutSeq.SetLoops (-1);
		}
		if (_targetStep == TutorialSteps.GetOn && _viatorObj.GetComponent< Viator > ().CurrentState == ViatorStates.GoTaxi) {
			_targetStep = TutorialSteps.Carry;
			taxicab.Vehicle.AllowMovementSign -= 1;
			ShowFinishedStep (_brakeStepObj, _brakeStepFinishedObj);
		}

		if (_targetStep == TutorialSteps.Carry && vehicle.Travelled > _carryTravel) {
			_targetStep = TutorialSteps.Gas;
			taxicab.Vehicle.AllowMovementSign += 1;
			_gasStepObj.SetActive (true);
			RectTransform handTr = _gasStepObj.transform.FindChild("coll/hand").transform as RectTransform;
			Sequence tutSeq = DOTween.Sequence ();
			tutSeq.Append (handTr.DOAnchorPosX (250.0f, 0.5f));
			tutSeq.Append (handTr.DOAnchorPosX (200.0f, 0.5f));
			tutSeq.SetLoops (-1);
		}

		// The gas pedal is released in code here, apart from the button's own up event.
		if (_targetStep == TutorialSteps.Gas && vehicle.Travelled > _gasTravel) {
			vehicle.PressGasPedal (false);
			_targetStep = TutorialSteps.DodgeUp;
			taxicab.Vehicle.AllowMovementSign -= 1;
			ShowFinishedStep (_gasStepObj, _gasStepFinishedObj);
		}

		if (_targetStep == TutorialSteps.DodgeUp && vehicle.Travelled > _dodgeUpTravel) {
			_targetStep = TutorialSteps.NearDest;
			taxicab.Vehicle.AllowMovementSign += 1;
			_dodgeUpStepObj.SetActive (true);
			Image upImage = _dodgeUpStepObj.transform.FindChild ("hand/up").GetComponent< Image > ();
			Image downImage = _dodgeUpStepObj.transform.FindChild ("hand/down").GetComponent< Image > ();
			Image pointImage = _dodgeUpStepObj.transform.FindChild ("hand/point").GetComponent< Image > ();
			Vector2 downPos = downImage.rectTransform.anchoredPosition;
			Vector2 pointPos = pointImage.rectTransform.anchoredPosition;
			Sequence seq = DOTween.Sequence ();
			seq.SetLoops(-1);
			seq.InsertCallback(0.0f, () => {
				downImage.rectTransform.anchoredPosition = downPos;
				pointImage.rectTransform.anchoredPosition = pointPos;
				upImage.DOFade(1.0f, 0.0f);
				downImage.DOFade(0.0f, 0.0f);
				pointImage.DOFade(0.0f, 0.0f);
			});
			seq.InsertCallback(0.2f, () => {
				upImage.DOFade(0.0f, 0.0f);
				downImage.DOFade(1.0f, 0.0f);
				pointImage.DOFade(1.0f, 0.0f);
			});
			seq.InsertCallback(0.2f, () => {
				// Same animation as the dodge hint but moving 180 units up, for an upward swipe.
				downImage.rectTransform.DOAnchorPosY(downPos.y + 180.0f, 1.5f);
				pointImage.rectTransform.DOAnchorPosY(pointPos.y + 180.0f, 1.5f);
			});
			seq.InsertCallback(2.1f, () => {
				downImage.DOFade(0.0f, 0.5f);
				pointImage.DOFade(0.0f, 0.5f);
			});
			seq.AppendInterval(0.5f);
		}

		// Mirror of the Dodge step: positive touch delta, DoDodge(1), and the prompt is hidden
		// without a finished badge.
		if (_targetStep == TutorialSteps.NearDest) {
			if (!Application.isMobilePlatform && Input.GetMouseButtonDown (0)) {
				_targetStep = TutorialSteps.GetOff;
				taxicab.Vehicle.AllowMovementSign -= 1;
				taxicab.Vehicle.DoDodge (1);
				_dodgeUpStepObj.SetActive (false);
			}
			for (int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.GetTouch (i);
				if (touch.phase == TouchPhase.Moved && touch.deltaPosition.y > Screen.height * 0.005f) {
					_targetStep = TutorialSteps.GetOff;
					taxicab.Vehicle.AllowMovementSign -= 1;
					taxicab.Vehicle.DoDodge (1);
					_dodgeUpStepObj.SetActive (false);
					break;
				}
			}
		}

		if (_targetStep == TutorialSteps.GetOff && vehicle.Travelled > _getOffTravel) {
			_targetStep = TutorialSteps.ByeTaxi;
			taxicab.Vehicle.AllowMovementSign += 1;
			// The brake prompt is reused, with its "coll" hint forced visible in case the last
			// brake press left it hidden.
			_brakeStepObj.SetActive (true);
			_brakeStepObj.transform.FindChild ("coll").gameObject.SetActive (true);
		}

		if (_targetStep == TutorialSteps.ByeTaxi && _viatorObj.GetComponent< Viator > ().CurrentState == ViatorStates.ByeTaxi) {
			// RedLight has no block in Update; HideRedLightObject moves it on to Finished.
			_targetStep = TutorialSteps.RedLight;
			taxicab.Vehicle.AllowMovementSign -= 1;
			vehicle.PressBrakePedal (false);
			ShowFinishedStep (_brakeStepObj, _byeTaxiStepFinishedObj);

			// The money text is hidden at once, moved to y -200 at 2 s, faded in over 1 s at 2 s
			// and out over 1 s at 6 s.
			_moreMoneyText.DOFade (0.0f, 0.0f);
			_moreMoneyText.rectTransform.DOAnchorPosY (-200.0f, 0.0f).SetDelay (2.0f);
			_moreMoneyText.DOFade (1.0f, 1.0f).SetDelay (2.0f);
			_moreMoneyText.DOFade (0.0f, 1.0f).SetDelay (6.0f);
		}

		if (_targetStep == TutorialSteps.Finished && vehicle.Travelled > _finishedTravel) {
			_targetStep = TutorialSteps.End;
			taxicab.Vehicle.AllowMovementSign += 1;
			// The step becomes End before the listener is added, so this block and its listener
			// run once.
			_endPopupObj.SetActive (true);
			RectTransform rectTr = _endPopupObj.transform.FindChild ("AnimObject") as RectTransform;
			rectTr.localScale = new Vector3 (0.3f, 0.3f, 1.0f);
			rectTr.DOScale (1.0f, 0.5f).SetEase (Ease.OutBounce);
			Button continueButton = rectTr.FindChild ("ContinueButton").GetComponent< Button > ();
			continueButton.onClick.AddListener (() => {
				ExitTutorial (false);
			});
		}
	}

	/// <summary>
	/// menu is true from the exit button (menu scene) and false from the end popup (gameplay).
	/// KillAll(false) also stops the endless hand loops without completing them.
	/// </summary>
	void ExitTutorial (bool menu) {
		DG.Tweening.DOTween.KillAll (false);
		GamePlayerPrefs.Instance.SetTutorialCompleted ();
		SoundManager.Instance.StopSound_Cassette ();
		_tutorialTextObj.SetActive (false);
		_exitButton.gameObject.SetActive (false);
		SceneTransitor.Instance.TransitScene (menu ? ScenesNumber.Menu : ScenesNumber.GamePlay, true);
	}
}
