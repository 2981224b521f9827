using UnityEngine;
using UnityEngine.UI;
using TapsellSDK;

/// <summary>
/// The coin shop. Its elements (ShopElement) buy coins, pay for likes, or show a video ad that
/// pays the Tapsell reward.
/// </summary>
public class ShopPanel : MonoBehaviour
{
    public Text _moneyText;
    public Button _closeButton;
    // Its parent is the popup that tells free coins were got.
    public Button _freeGotClose;
    public StorePurchasedPopup _purchasedPopup;

    private int _tapsellReward;

    void Start()
    {
        _closeButton.onClick.AddListener(() => gameObject.SetActive(false));
        _freeGotClose.onClick.AddListener(() => _freeGotClose.transform.parent.gameObject.SetActive(false));
    }

    void OnEnable()
    {
        UpdateMoneyText();

        // Outside a ride no HUD fetches a video ad, so the shop fetches one as Hud does.
        if (Application.platform == RuntimePlatform.Android && string.IsNullOrEmpty(DataCarier.Instance.TapsellAdId))
        {
            Tapsell.requestAd("YOUR_TAPSELL_ZONE_ID", true,
                result => DataCarier.Instance.TapsellAdId = result.adId,
                zoneId => DataCarier.Instance.TapsellAdId = string.Empty,
                error => DataCarier.Instance.TapsellAdId = string.Empty,
                zoneId => DataCarier.Instance.TapsellAdId = string.Empty,
                result => DataCarier.Instance.TapsellAdId = string.Empty);
        }
    }

    public void SetTapsellReward(int reward)
    {
        _tapsellReward = reward;
    }

    public void ShowFreeGotPopup()
    {
        _freeGotClose.transform.parent.gameObject.SetActive(true);
    }

    public void ShowPurchasedPopup(bool succeed)
    {
        _purchasedPopup.Show(succeed);
    }

    /// <summary>
    /// Shows the ride's money during a ride and the driver's elsewhere.
    /// </summary>
    public void UpdateMoneyText()
    {
        int money = Taxicab.Instance != null ? Taxicab.Instance.Money : Chauffeur.Instance.Money;
        _moneyText.text = money.ToString("N0");
    }

    public void ShowVideoAd()
    {
        if (Application.platform != RuntimePlatform.Android || string.IsNullOrEmpty(DataCarier.Instance.TapsellAdId))
        {
            return;
        }

        // Set at each show, so the reward of this video is the shop's.
        Tapsell.setRewardListener(result => {
            if (!result.rewarded)
            {
                return;
            }
            // Paid as ShopElement pays bought coins.
            if (Taxicab.Instance != null)
            {
                Taxicab.Instance.ChangeMoney(_tapsellReward, false, 0, 0);
            }
            Chauffeur.Instance.Money += _tapsellReward;

            UpdateMoneyText();
            ShowFreeGotPopup();
        });

        TapsellShowOptions options = new TapsellShowOptions();
        options.backDisabled = false;
        options.immersiveMode = false;
        options.rotationMode = TapsellShowOptions.ROTATION_LOCKED_LANDSCAPE;
        options.showDialog = true;

        Tapsell.showAd(DataCarier.Instance.TapsellAdId, options);

        // Cleared right after showing so the same ad id is not shown twice.
        DataCarier.Instance.TapsellAdId = string.Empty;
    }
}
