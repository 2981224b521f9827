/*
 * Plays the focused horn's sound on a button press and stops the sound of every other element.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(ScrollNextPrev))]
public class StoreHornPanel : MonoBehaviour {

	public Button _playButton;

	void Start() {
		_playButton.onClick.AddListener (PlayHorn);
	}

	private void PlayHorn() {
        ScrollNextPrev scrollNextPrev = GetComponent<ScrollNextPrev>();
        foreach(GameObject itemElem in scrollNextPrev.ItemElements) {
            // Each element is expected to carry an AudioSource, so only one horn sounds at a time.
            AudioSource itemElemAudio = itemElem.GetComponent<AudioSource>();

            if (itemElem == scrollNextPrev.FocusedElement) {
                itemElemAudio.Play();
            } else {
                itemElemAudio.Stop();
            }
		}
	}

	private void ElementChanged() {
	}
}
