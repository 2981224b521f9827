/*
 * Decides at scene start whether to show a failure page: the first message when the cab has no
 * hearts, the second after a police arrest, and otherwise it hides itself without wiring the
 * button.
 */
using UnityEngine;

public class FailedLosePage : MonoBehaviour 
{
	public UnityEngine.UI.Button _continueButton;
	public UnityEngine.UI.Text[] _messageTexts;

	// Use this for initialization
	void Start () 
	{
		// Hearts are tested first, so with zero hearts and an arrest the heart message is the one
		// shown.
		if (Taxicab.Instance.Heart == 0) {
			gameObject.SetActive(true);
			_messageTexts[0].gameObject.SetActive(true);
			_messageTexts[1].gameObject.SetActive(false);
		} else if (Taxicab.Instance.CurrentState == TaxicabStates.PoliceArrested) {
			gameObject.SetActive(true);
			_messageTexts[0].gameObject.SetActive(false);
			_messageTexts[1].gameObject.SetActive(true);
		} else {
			gameObject.SetActive(false);
			return;
		}
		// Continue only hides the page.
		_continueButton.onClick.AddListener(() => {
			gameObject.SetActive(false);
		});
	}
}
