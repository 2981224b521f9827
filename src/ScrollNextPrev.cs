/*
 * Keeps a focused index into a list of item objects and moves a UI scrollbar one step per item.
 * The next and previous buttons shift the index by one, and GoToElement jumps straight to an
 * index. Every scrollbar value change is passed on as an ElementChanged message to the components
 * on this GameObject, which the store panels handle. Update recomputes the step size and button
 * visibility each frame, so elements that other code adds or clears take effect on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent (typeof(ScrollNextPrev))]
public class ScrollNextPrev : MonoBehaviour {

	public Button _nextCar;
	public Button _prevCar;
	public Scrollbar _scrollbar;
    public List<GameObject> ItemElements = new List<GameObject>();

	private int _focusedElementIndex;
	private float _stepScrollValue;

	public int FocusedElementIndex {
		get { return _focusedElementIndex; }
	}

	public float StepScrollValue {
		get { return _stepScrollValue; }
	}

    public GameObject FocusedElement {
        // Throws on an empty list, because the index is then out of range.
        get { return ItemElements[_focusedElementIndex]; }
    }

	void Start () {
		_nextCar.onClick.AddListener (NextElement);
		_prevCar.onClick.AddListener (PrevElement);

		_scrollbar.onValueChanged.AddListener (ScrollValueChanged);
	}

	/// <summary>
	/// The focused index is not touched here; only the buttons and GoToElement change it.
	/// </summary>
	private void ScrollValueChanged(float value) {
        SendMessage("ElementChanged", SendMessageOptions.DontRequireReceiver);
	}

	private void UpdateNextPrevState() {
        int itemsCount = ItemElements.Count;

		_scrollbar.numberOfSteps = itemsCount;
		_stepScrollValue = 1f / (itemsCount - 1);

		_nextCar.gameObject.SetActive (_focusedElementIndex < (itemsCount - 1));
		_prevCar.gameObject.SetActive (_focusedElementIndex > 0);
	}

	void Update () {
		UpdateNextPrevState ();
	}

	private void NextElement() {
        if(_focusedElementIndex >= ItemElements.Count - 1) {
			return;
		}
		_focusedElementIndex++;
		_scrollbar.value += _stepScrollValue;
	}

	private void PrevElement() {
		if(_focusedElementIndex <= 0) {
			return;
		}
		_focusedElementIndex--;
		_scrollbar.value -= _stepScrollValue;
	}

    public void GoToElement(int index) {
        int elemCount = ItemElements.Count;
        if(elemCount == 0) {
            return;
        }
		if(index >= elemCount) {
			return;
		}
		if(index < 0) {
			return;
		}

        _scrollbar.numberOfSteps = elemCount;
        // A single item has no steps and stays at 0.
        _stepScrollValue = elemCount > 1 ? 1f/(elemCount-1) : 0f;

		int diff = index - _focusedElementIndex;
		_focusedElementIndex += diff;

		// Example: 5 items give a step of 0.25, so index 3 sets the scrollbar to 0.75, and that
		// change fires ElementChanged through the listener.
		float newScrollValue = _stepScrollValue * _focusedElementIndex;
        _scrollbar.value = newScrollValue;
	}

    public void ResetScroll() {
        foreach(GameObject item in ItemElements) {
            // DestroyImmediate removes each object at once rather than at the end of the frame;
            // the scrollbar value is left unchanged.
            DestroyImmediate(item);
        }
        ItemElements.Clear();
        _focusedElementIndex = 0;
    }
}
