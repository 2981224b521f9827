/*
 * Credit popup that replays a bouncy scale-in of its AnimObject child each time it is enabled, and
 * hides itself when the close button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CreditPanel :MonoBehaviour
{
    public Button _closeButton;
 
	// Use this for initialization
    void Start()
    {
        _closeButton.onClick.AddListener(ClosePanel);
	}

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        RectTransform _animObject = transform.FindChild("AnimObject") as RectTransform;
        // The scale is reset before the tween so that every re-enable grows from 0.3 to full size
        // over half a second.
        _animObject.localScale = new Vector3 (0.3f, 0.3f, 1.0f);
        _animObject.DOScale(1.0f, 0.5f).SetEase(Ease.OutBounce);
    }

    void ClosePanel()
    {
        gameObject.SetActive(false);
        
    }
}
