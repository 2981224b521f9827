/*
 * Shows only the focused driver's board whenever the scroll focus changes or the panel is shown,
 * then plays a random voice line for that driver 0.2 seconds later.
 */
using UnityEngine;

[RequireComponent (typeof(ScrollNextPrev))]
public class StoreDriverPanel : MonoBehaviour {

	void ElementChanged() {
		ScrollNextPrev scrollNextPrev = GetComponent<ScrollNextPrev> ();
        int focusIndex = scrollNextPrev.FocusedElementIndex;

        for(int i = 0; i < scrollNextPrev.ItemElements.Count; i++) {
            GameObject elem = scrollNextPrev.ItemElements[i].GetComponent<StoreDriverElement>()._driverBoardObj;
            elem.gameObject.SetActive(i == focusIndex);
		}

		Invoke ("PlayDriverVoice", 0.2f);
	}

    void OnShowPanel(bool show) {
        if(show) {
            ElementChanged();
        }
    }

	private void PlayDriverVoice() {
		ScrollNextPrev scrollNextPrev = GetComponent<ScrollNextPrev> ();
        StoreDriverElement focusedElem = scrollNextPrev.FocusedElement.GetComponent<StoreDriverElement>();

		// Random.Range with integer arguments excludes the upper bound, so sound types 0 to 17 are
		// picked.
		SoundManager.DriverSoundTypes _soundType = (SoundManager.DriverSoundTypes)Random.Range (0, 18);

		// Stopping first keeps voice lines from overlapping when the focus changes quickly.
		SoundManager.Instance.StopSound_Driver ();
        SoundManager.Instance.PlaySound_Driver(_soundType, 0, focusedElem.DriverType, true);
	}
}
