/*
 * Drives a header panel from the Chauffeur and Taxicab singletons. Start opens the name editor
 * when no name is set, shows the current driver's avatar, and wires the money button to the shop
 * and the driver button to the name panel. Update then refreshes money, avatar, name and fame
 * every frame. The avatar list is indexed by the driver type's numeric value, so it must hold a
 * sprite for each type in use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChaufeurInfoLayout : MonoBehaviour 
{
	public Button _moneyButton;
	public Button _driverButton;
	public Text _moneyText;
	public Image _avatar;
    public Text _name;
    public Text _fame;
	public RectTransform _driverTr;
	public List<Sprite> _allAvatars;
	public GameObject _shopPanelObj;
    public GameObject _userNamePanelObj;
	
	// Use this for initialization
	void Start () 
	{
        if (Chauffeur.Instance.ChauffeurName == string.Empty)
        {
            ShowUserNameEditPanel();
        }
        Sprite _avatarSprite = _allAvatars[(int)Chauffeur.Instance.CurrentDriver.DriverType];
        _avatar.sprite = _avatarSprite;

		_moneyButton.onClick.AddListener(ShowShop);
		_driverButton.onClick.AddListener(ShowUserNameEditPanel);

	}
	
	void ShowShop()
	{
		_shopPanelObj.SetActive(true);
	}
	
	void ShowUserNameEditPanel()
	{
        // Lets a scene leave the name panel unassigned; the driver button then does nothing.
        if (_userNamePanelObj == null)
            return;
		_userNamePanelObj.SetActive(true);
	}
	
	public void HideDriver()
	{
		// Shifts the driver panel 300 units left over one second, starting from wherever it sits
		// at call time; ShowDriver makes the matching shift right.
		_driverTr.DOAnchorPosX(_driverTr.anchoredPosition.x - 300, 1);
	}
	
	public void ShowDriver()
	{
		_driverTr.DOAnchorPosX(_driverTr.anchoredPosition.x + 300, 1);
	}
	
	// Update is called once per frame
	void Update () 
	{
        // While a cab exists its running money is shown, otherwise the chauffeur's stored money;
        // "N0" gives group separators and no decimals.
        if (Taxicab.Instance != null)
        {
            _moneyText.text = Taxicab.Instance.Money.ToString("N0");
        }
        else
        {
            _moneyText.text = Chauffeur.Instance.Money.ToString("N0");
        }
		
		_avatar.sprite = _allAvatars[(int)Chauffeur.Instance.CurrentDriver.DriverType];
        _name.text = Chauffeur.Instance.ChauffeurName; 
        _fame.text = Chauffeur.Instance.Fame;
   }

}
