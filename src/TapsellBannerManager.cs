/*
 * Fetches Tapsell native banner ads for one zone and fills a Unity UI panel with the current ad. A
 * fill callback stores the result in ad and raises isAvailable, and a failure callback lowers it
 * and schedules another request. ShowAd copies ad into shownAd, draws it, reports the impression
 * and requests the next ad at once. The close and click handlers hide the panel and run the
 * callback that was passed to ShowAd.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.SceneManagement;

using TapsellSDK;

using Random = UnityEngine.Random;

using RTLService;

using System;



public class TapsellBannerManager : MonoBehaviour

{



    /// <summary>
    /// Each instance sets this in Awake, so Instance returns the last one to wake.
    /// </summary>
    private static TapsellBannerManager _instance;

    public static TapsellBannerManager Instance

    {

        get { return _instance; }

    }



    private void Awake()

    {

        _instance = this;

    }



    public string zoneID;

    public float stayTime;

    public GameObject parentGameObject;

    public GameObject contentGameObject;

    public Text titleText, descText, callToActionText;

    public Image bannerImage;

    public Image bannerIcon;

    TapsellNativeBannerResult ad;

    TapsellNativeBannerResult shownAd;

    bool isAvailable = false;

    Action doneMethod;



    private void Start()

    {

        DontDestroyOnLoad(parentGameObject);

        contentGameObject.SetActive(false);

        isAvailable = false;

        // The first request waits 3 seconds. Invoke finds RequestAd by its name, so renaming the
        // method breaks this call and the retries below.
        Invoke("RequestAd", 3);

    }



    #region Ad display, request and Available



    private void Update()

    {

        // The banner test scene shows each filled ad while none is on screen; closing or clicking
        // it goes back to the menu.
        if (isAvailable && !contentGameObject.activeSelf && SceneManager.GetActiveScene().name == "BannerTest")

            ShowAd(() => SceneTransitor.Instance.TransitScene(ScenesNumber.Menu, false));

    }



    public void RequestAd ()

    {

        Tapsell.requestNativeBannerAd(this, zoneID, onAdRequestFilledAction, onNoAdAvailableAction, onErrorAction, onNoNetworkAction);

    }



    public void Banner_Clicked()

    {

        // Reports the ad on screen, not the one fetched since. If none was shown, shownAd is null.
        shownAd.onClicked();

        isAvailable = false;

        if (doneMethod != null)

            doneMethod();

        contentGameObject.SetActive(false);

        RequestAd();

    }



    public void onAdRequestFilledAction(TapsellNativeBannerResult s)

    {

        ad = s;

        isAvailable = true;

    }



    public void onErrorAction(TapsellError s)

    {

        isAvailable = false;

        // On failure, availability is cleared and the request is retried after 120 seconds; a
        // no-fill result and a no-network result do the same.
        Invoke("RequestAd", 120);

    }



    public void onNoAdAvailableAction(string s)

    {

        isAvailable = false;

        Invoke("RequestAd", 120);

    }



    public void onNoNetworkAction(string s)

    {

        isAvailable = false;

        Invoke("RequestAd", 120);

    }



    public void Deactivate()

    {

        contentGameObject.SetActive(false);

    }



    public bool IsAdAvailable

    {

        get { return isAvailable; }

    }



    public void ShowAd(Action done)

    {

        doneMethod = done;

        // Callers should check IsAdAvailable first, because ad must hold a filled result. shownAd
        // keeps this ad because the request below can overwrite ad.
        shownAd = ad;

        titleText.text = RTL.GetText(ad.title);

        descText.text = RTL.GetText(ad.description);

        callToActionText.text = RTL.GetText(ad.callToActionText);

        // Each sprite spans the whole texture, pivots at its center and uses 100 pixels per unit.
        bannerIcon.sprite = Sprite.Create(ad.iconImage, new Rect(0, 0, ad.iconImage.width, ad.iconImage.height), new Vector2(0.5f, 0.5f), 100);

        bannerImage.sprite = Sprite.Create(ad.landscapeBannerImage, new Rect(0, 0, ad.landscapeBannerImage.width, ad.landscapeBannerImage.height), new Vector2(0.5f, 0.5f), 100);

        ad.onShown();

        contentGameObject.SetActive(true);

        isAvailable = false;

        // Fetches the next ad while this one is on screen. isAvailable was lowered just above, so
        // only the next fill raises it again.
        RequestAd();

    }



    public void CloseButton_Click()

    {

        Deactivate();

        if (doneMethod != null)

            doneMethod();

    }



    #endregion



}
