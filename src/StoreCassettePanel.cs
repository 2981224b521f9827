/*
 * Plays the focused cassette's audio when the play toggle is on and stops it when the toggle is
 * off, fading volumes with DOTween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent (typeof(ScrollNextPrev))]
public class StoreCassettePanel : MonoBehaviour {

	public Toggle _playToggle;

	private AudioSource _playingAudio;

	void Start() {
		_playToggle.onValueChanged.AddListener (CassetPlay);
	}
	
	private void CassetPlay(bool arg) {
		if (arg) {
			PlayCassette ();
		} else {
			StopCassette(false);
		}
	}

	private void PlayCassette() {
		ScrollNextPrev scrollNextPrev = GetComponent<ScrollNextPrev> ();
        foreach(GameObject itemElem in scrollNextPrev.ItemElements) {
			AudioSource itemElemAudio = itemElem.GetComponent<AudioSource> ();
			if (itemElem == scrollNextPrev.FocusedElement) {
				// Starts silent and fades to full volume over two seconds; the other elements are
				// only faded to zero, not stopped.
				itemElemAudio.volume = 0;
				itemElemAudio.Play ();
				itemElemAudio.DOFade (1, 2f);
				_playingAudio = itemElemAudio;
			} else {
				itemElemAudio.DOFade (0, 2f);
			}
		}

		SoundManager.Instance.StopMenuMusic ();
	}

	public void StopCassette(bool fade = true) {
		if (_playingAudio == null) {
			return;
		}

		if (fade == false) {
			_playingAudio.Stop ();
			_playingAudio = null;
		} else {
            // The source is stopped and cleared only after the two-second fade completes, so
            // _playingAudio stays set in the meantime.
            _playingAudio.DOFade(0, 2f).
            OnComplete(() => {
				_playingAudio.Stop ();
				_playingAudio = null;
			});
		}
	}

	private void ElementChanged() {
		
	}
}
