/*
 * Represents one shop offer. Start finds ShopPanel five parents up, fills the texts and, for
 * in-app offers, applies the user's price and coin multipliers. DoShop runs the action for the
 * offer's type, and money changes are shown through messages to the object named ShopPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopElement : MonoBehaviour {
	public ShopTypes _shopType;
	public int _coin;
	public int _price;
	public Text _priceText;
	public Text _offPriceText;

	public Text _coinText;
	public Button _buyButton;

	public int _skuIndex;

	ShopPanel _shopPanel;

	// Use this for initialization
	void Start () {
		// Depends on the element sitting exactly five levels below the ShopPanel.
		_shopPanel = transform.parent.parent.parent.parent.parent.GetComponent<ShopPanel> ();
		_buyButton.onClick.AddListener (DoShop);
		_coinText.text = _coin.ToString("N0");

		if (_shopType == ShopTypes.Tapsell) {
			_shopPanel.SetTapsellReward (_coin);
		}
		
		if (_shopType == ShopTypes.Iap) {
			_priceText.text = _price.ToString("N0");
			_offPriceText.gameObject.SetActive (false);

			var pfl = User.CurrentUser;
			Debug.Log ("coins=" + pfl.CoinsK + ", price=" + pfl.PricesK);
			// When either multiplier is not 1, the old price moves to _offPriceText, and price and
			// coins are scaled, truncated and rounded. For example, 1234 at 0.75 gives 925, then
			// 920.
			if (pfl.PricesK!=1 || pfl.CoinsK !=1) {
				Debug.Log ("here");
				_offPriceText.gameObject.SetActive (true);
				_offPriceText.text = _price.ToString ("N0");
				_price = (int)(pfl.PricesK * _price);
				_price = RoundNumber (_price);
				_coin = (int)(pfl.CoinsK * _coin);
				_coin = RoundNumber (_coin);

				_priceText.text = _price.ToString ("N0");
				_coinText.text = _coin.ToString ("N0");
			}
		}
		}
		

		/// <summary>
		/// Rounds to a multiple of ten, and a last digit of 5 or less rounds down: 1235 gives 1230,
		/// and 1237 gives 1240.
		/// </summary>
		int RoundNumber(int num){
			int res = num;
			int last = num % 10;
			if (last <= 5)
				res -= last;
			else
				res += 10 - last;
			
			return res;
		}
	

	void DoShop(){
		if (_shopType == ShopTypes.Iap) {
			InAppPurchases.Instance.Buy (_skuIndex, Purchase_Completed);
		}
		if (_shopType == ShopTypes.Instageram) {
			Application.OpenURL ("instagram://user?username=examplegame");
			// The link opens on every press, but the coins are granted only once, guarded by a
			// flag in GamePlayerPrefs.
			if (!GamePlayerPrefs.Instance.IsLikedInstageram ()) {
				GamePlayerPrefs.Instance.LikeInstageram ();
				Chauffeur.Instance.Money += _coin;
				_shopPanel.ShowFreeGotPopup ();
				UpdateMoneyPresentation ();
			}
		}

		if (_shopType == ShopTypes.Telegram) {
			Application.OpenURL ("http://telegram.me/sytavel");
			if (!GamePlayerPrefs.Instance.IsLikedTelegram ()) {
				GamePlayerPrefs.Instance.LikeTelegram ();
				Chauffeur.Instance.Money += _coin;
				_shopPanel.ShowFreeGotPopup ();
				UpdateMoneyPresentation ();
			}
		}

		if (_shopType == ShopTypes.Tapsell) {
			_shopPanel.ShowVideoAd ();
		}
	}

	void UpdateMoney(){
	}

	void Purchase_Completed(int index, bool successful, string desc){
		if (successful) {
			// During gameplay Taxicab also receives the coins; Chauffeur always does.
			if (Taxicab.Instance != null)
			{
				Taxicab.Instance.ChangeMoney(_coin, false, 0, 0);
			}

			Chauffeur.Instance.Money += _coin;

			UpdateMoneyPresentation ();
		} else {
			var inContext = GameObject.Find ("ShopPanel");
			inContext.SendMessage ("ShowPurchasedPopup", false, SendMessageOptions.DontRequireReceiver);
			DebugConsole.Log("Purchased failed: " + desc);
		}
	}

	void UpdateMoneyPresentation(){
			var inContext=GameObject.Find("ShopPanel");
			if(inContext!=null){
				inContext.SendMessage("ShowPurchasedPopup", true,SendMessageOptions.DontRequireReceiver);
				inContext.SendMessage("UpdateMoneyText",SendMessageOptions.DontRequireReceiver);
			}
	}

}
