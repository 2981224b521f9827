/*
 * Runs the taxi game's heads-up display. It turns on-screen buttons, keyboard keys and vertical
 * swipes into calls on the taxicab's vehicle, and it turns taxicab and vehicle events into tweened
 * UI changes. Start puts the controls in their engine-off layout, records where the behind-car
 * indicator rests, subscribes the event handlers and builds one passenger icon per cabin seat.
 * Later events find a passenger's icon by that passenger's index in the taxicab's list. Update
 * counts down the pedal cooldowns that ButtonEventFunc sets, forwards input through CommandToTaxi
 * and keeps the travel readout and behind-car indicator current.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class Hud : MonoBehaviour {
    public Button _pasueButton;
    
    /// <summary>
    /// Both layouts slide sideways in ShowProperHud when the engine state changes; the repair shop
    /// layout moves only in the tweened path.
    /// </summary>
    public RectTransform _repairShopLayoutTr, _heartsLayoutTr;
    public RectTransform _startTr, _mirrorTr, _gasTr, _honkTr, _brakeTr;
    /// <summary>
    /// Indexed by the passenger's name enum cast to int, so its order must follow that enum.
    /// </summary>
    public List<Sprite>	_allViatorIcons = new List<Sprite>();
    public Text _travelText;
    public RectTransform _behindCarTr;
    public RectTransform _policeRangeTr, _noStopRangeTr, _noHonkRangeTr;
    /// <summary>
    /// One panel serves as both the failed page and the pause page; FailedPanel.SetForPasue chooses
    /// which.
    /// </summary>
    public GameObject	_faildPanelObj;
    public float	_showFailedDelay = 1f;
    /// <summary>
    /// Set on the first GameOver so that later GameOver events do not schedule the failed page
    /// again.
    /// </summary>
    bool _failedShowed = false;
    public RectTransform _unsafeBadgeTr;
    public RectTransform _fullBadgeTr;
    public RectTransform _fineBillTr;
    /// <summary>
    /// Indexed by the second value of a BrokeLaw event's data list.
    /// </summary>
    public string[]	_fineBilNames;
    public ChaufeurInfoLayout _chaufeurInfoLayout;
    public Text _earnedMoneyText;
    public Text _earnedMoneyFlyText;
    public Image _earnedCoinFlyImage;
    /// <summary>
    /// Captured in Start. Update sets the indicator's y from this base plus a per-lane offset.
    /// </summary>
    Vector2 _emergencyInitPos;
    /// <summary>
    /// Holds one Image per cabin seat; position i shows the passenger at index i of
    /// Taxicab.ViatorsList.
    /// </summary>
    List<Image> _viatorsIconList = new List<Image>();
    /// <summary>
    /// Distance in pixels that range indicators slide in or out and that the money texts rise
    /// before fading.
    /// </summary>
    const float Range_Transform_Offset = 80f;
    /// <summary>
    /// Vertical pixels per lane step for the behind-car indicator, so LineStep 3 sits 120 above
    /// LineStep 1.
    /// </summary>
    public float _roadOffset = 60f;

    /// <summary>
    /// Touches inside any of these rects are ignored when detecting swipe dodges.
    /// </summary>
    public RectTransform[] _touchPrevents;
    /// <summary>
    /// Seconds left during which a gas press is ignored after a release. Update counts it down to
    /// exactly 0, which means ready.
    /// </summary>
    float _pressGasPedalAllowInterval = 0f;
    float _pressBrakePedalAllowInterval = 0f;

	void Start () {
        _pasueButton.onClick.AddListener(ShowPausePage);
        // With first true the controls jump straight into the engine-off layout without tweens.
        ShowProperHud(false, true);
        _emergencyInitPos = _behindCarTr.anchoredPosition;
        // Subscribes the three event handlers; SetEvents(true) is the matching removal.
        SetEvents(false);
        // The first child under "Icons" is the template seat icon; it is cleared and hidden until
        // a passenger is hailed.
        var iconParent = _mirrorTr.transform.FindChild("Icons");
        var firstIconGo = iconParent.GetChild(0).gameObject;
        var firstIconTr = firstIconGo.transform;
        var img = firstIconGo.GetComponent<Image>();
        img.sprite = null;
        img.enabled = false;
        _viatorsIconList.Add(img);
        int viatorCount = Taxicab.Instance.CabinCapacity;
        // Clones capacity minus one times so the list length equals CabinCapacity, e.g. capacity 3
        // gives the template plus two clones.
        for (int i = 1; i < viatorCount; i++) {
            var newIconGo = GameObject.Instantiate(firstIconGo, firstIconTr.parent);
            // Copies the template's scale onto each clone.
            newIconGo.transform.localScale = firstIconTr.localScale;
            _viatorsIconList.Add(newIconGo.GetComponent<Image>());
        }

        var parentTr = (iconParent.transform as RectTransform);
        // Scales the container height by 4/capacity: capacity 2 doubles it, 4 leaves it, 8 halves
        // it.
        parentTr.sizeDelta = new Vector2(parentTr.sizeDelta.x, parentTr.sizeDelta.y * (4f/viatorCount));

        // On Android only, requests an ad. Success stores its id in DataCarier; each failure
        // callback (no ad, error, no network, expiring) sets the id to an empty string.
        if (Application.platform == RuntimePlatform.Android) {

            DebugConsole.Log("Tapsel add requested", "warning");
            TapsellSDK.Tapsell.requestAd("YOUR_TAPSELL_ZONE_ID", true,
                                                     (result) => {
                                                         DataCarier.Instance.TapsellAdId = result.adId;
                                                         DebugConsole.Log("Action: onAdAvailable " + DataCarier.Instance.TapsellAdId);
                                                     },
               (zoneId) => {
                   DebugConsole.Log("No Ad Available");
                   DataCarier.Instance.TapsellAdId = string.Empty;
               }, (error) => {
                   DebugConsole.Log(error.error);
                   DataCarier.Instance.TapsellAdId = string.Empty;
               }, (zoneId) => {
                   DebugConsole.Log("No Network");
                   DataCarier.Instance.TapsellAdId = string.Empty;
               }, (result) => {
                   DebugConsole.Log("Expiring");
                   DataCarier.Instance.TapsellAdId = string.Empty;
               });
        }


    }

    /// <summary>
    /// first true applies the instant engine-off shift of 150. Later calls tween relative to
    /// current positions: engine on moves pedals up 150, hearts right 165, travel text, mirror and
    /// start button down 150, and repair shop right 450 over 1.5 s; engine off reverses each. On
    /// and off calls must alternate or elements drift.
    /// </summary>
    void ShowProperHud(bool engineOn, bool first) {
        float heightOffset = 150f;
        if (first == false) {
            heightOffset = engineOn ? 150f : -150f;
            float offsetTime = 0.5f;
            _gasTr.DOAnchorPosY(_gasTr.anchoredPosition.y + heightOffset, offsetTime);
            _honkTr.DOAnchorPosY(_honkTr.anchoredPosition.y + heightOffset, offsetTime);
            _brakeTr.DOAnchorPosY(_brakeTr.anchoredPosition.y + heightOffset, offsetTime);
            _heartsLayoutTr.DOAnchorPosX(_heartsLayoutTr.anchoredPosition.x + heightOffset * 1.1f, offsetTime);
            _repairShopLayoutTr.DOAnchorPosX(_repairShopLayoutTr.anchoredPosition.x + heightOffset * 3f, offsetTime * 3f);
            var travelTextTr = _travelText.transform as RectTransform;
            travelTextTr.DOAnchorPosY(travelTextTr.anchoredPosition.y - heightOffset, offsetTime);
            _mirrorTr.DOAnchorPosY(_mirrorTr.anchoredPosition.y - heightOffset, offsetTime);
            _startTr.DOAnchorPosY(_startTr.anchoredPosition.y - heightOffset, offsetTime);
            // The driver panel is shown only while the engine is off.
            if (engineOn)
                _chaufeurInfoLayout.HideDriver();
            else
                _chaufeurInfoLayout.ShowDriver();
            return;
        }
        _gasTr.anchoredPosition += new Vector2(0, -heightOffset);
        _honkTr.anchoredPosition += new Vector2(0, -heightOffset);
        _brakeTr.anchoredPosition += new Vector2(0, -heightOffset);
        _heartsLayoutTr.anchoredPosition += new Vector2(-heightOffset * 1.1f, 0);
        var travelTr = _travelText.transform as RectTransform;
        travelTr.anchoredPosition += new Vector2(0, heightOffset);
        _mirrorTr.anchoredPosition += new Vector2(0, heightOffset);
    }
    /// <summary>
    /// The honk and start flags turn false on a press and back to true through delayed Invoke calls
    /// to these methods.
    /// </summary>
    bool _pressHonkButtonAllowInterval = true;
    void Check_pressHonkButtonAllowInterval() {
        _pressHonkButtonAllowInterval = true;
    }
    bool _releaseHonkButtonAllowInterval = true;
    void Check_releaseHonkButtonAllowInterval() {
        _releaseHonkButtonAllowInterval = true;
    }
    /// <summary>
    /// Invoked by name from ButtonEventFunc, sometimes after a delay.
    /// </summary>
    void ReleaseHonkButton() {
        Taxicab.Instance.Vehicle.PressHonkButton(false);
    }
    bool _pressStartButtonAllowInterval = true;
    void Check_pressStartButtonAllowInterval() {
        _pressStartButtonAllowInterval = true;
    }
    /// <summary>
    /// eventData is split at its first underscore into key and value, e.g. "gas_down" gives "gas"
    /// and "down". It must contain an underscore, and any value other than "down" counts as a
    /// release.
    /// </summary>
    public void ButtonEventFunc (string eventData) {
        var txCab = Taxicab.Instance;
        var txCabVeh = txCab.Vehicle;
        var splitResult = eventData.Split(new [] { '_' }, 2);
        string key = splitResult[0];
        string value = splitResult[1];
        if (key == "gas") {
            if (value == "down") {
                // A gas press within 0.2 s of the last release is dropped. Update must bring the
                // cooldown to exactly 0 for this test to pass.
                if (_pressGasPedalAllowInterval == 0f)
                    txCabVeh.PressGasPedal(true);
            } else {
                _pressGasPedalAllowInterval = 0.2f;
                txCabVeh.PressGasPedal(false);
            }
        }
        if (key == "brake") {
            if (value == "down") {
                if (_pressBrakePedalAllowInterval == 0)
                    txCabVeh.PressBrakePedal(true);
            } else {
                _pressBrakePedalAllowInterval = 0.2f;
                txCabVeh.PressBrakePedal(false);
            }
        }
        if (key == "honk") {
            if (value == "down") {
                // A honk press needs both flags true, and both turn false for 0.1 s, so presses
                // closer than 0.1 s apart are dropped.
                if (_releaseHonkButtonAllowInterval && _pressHonkButtonAllowInterval) {
                    _pressHonkButtonAllowInterval = false;
                    Invoke("Check_pressHonkButtonAllowInterval", 0.1f);
                    txCabVeh.PressHonkButton(true);
                    _releaseHonkButtonAllowInterval = false;
                    Invoke("Check_releaseHonkButtonAllowInterval", 0.1f);
                }
            } else {
                // A release within 0.1 s of an accepted press is delayed 0.2 s; otherwise it goes
                // through Invoke with no delay.
                Invoke("ReleaseHonkButton", _releaseHonkButtonAllowInterval == false ? 0.2f : 0f);
            }
        }
        if (key == "start") {
            if (value == "down") {
                // Down calls DoEngineStart(false) at most once per 0.3 s, while up always calls
                // DoEngineStart(true).
                if (_pressStartButtonAllowInterval) {
                    _pressStartButtonAllowInterval = false;
                    Invoke("Check_pressStartButtonAllowInterval", 0.3f);
                    txCabVeh.DoEngineStart(false);
                }
            } else {
                txCabVeh.DoEngineStart(true);
            }
        }
    }
    /// <summary>
    /// Resets quest progress counted during play and stops the driver and passenger sounds when the
    /// HUD is destroyed.
    /// </summary>
    void OnDestroy() {
        QuestManager.Instance.PeogressZeroOnPlayQuests();
        SoundManager.Instance.StopSound_Driver();
        SoundManager.Instance.StopSound_Viator();
    }
    /// <summary>
    /// remove false adds the three handlers and remove true takes them off, so calls must be paired
    /// to avoid double handling.
    /// </summary>
    void SetEvents(bool remove) {
        var txCab = Taxicab.Instance;
        var txCabVeh = Taxicab.Instance.Vehicle;
        var qMgr = QuestManager.Instance;
        if (remove == false) {
            txCab.TaxicabEvent += Taxicab_TaxicabEvent;
            txCabVeh.VehicleEvent += Taxicab_VehicleEvent;
            qMgr.QuestDoneEvent += QuestMgr_QuestDoneEvent;
            return;
        }
        txCabVeh.VehicleEvent -= Taxicab_VehicleEvent;
        txCab.TaxicabEvent -= Taxicab_TaxicabEvent;
        qMgr.QuestDoneEvent -= QuestMgr_QuestDoneEvent;
    }
    int _lastMoneyEarned = 0;
    /// <summary>
    /// Invoked one second after the last accepted money change; it ends the running total and hides
    /// the total text.
    /// </summary>
    void ResetLastMoneyEarned() {
        _lastMoneyEarned = 0;
        _earnedMoneyText.gameObject.SetActive(false);
    }
    /// <summary>
    /// MoneyChanged carries a List&lt;int&gt;: amount, self-refilling bonus amount, self-refilling
    /// count.
    /// </summary>
    void Taxicab_TaxicabEvent(TaxicabEventTypes eventType, object eventData = null) {
        if (eventType == TaxicabEventTypes.MoneyChanged) {
            var datas = eventData as List<int>;
            var amount = datas[0];
            var selfrefillingAmount = datas[1]; // if 0 , no bouns
            var selfRefillingCount = datas[2];
            // A change joins the running total only when no total is open or the signs match. E.g.
            // +10 then +5 within a second shows "+15", while a -3 during that window is not
            // displayed at all.
            if (_lastMoneyEarned == 0 || (_lastMoneyEarned > 0 && amount > 0 || _lastMoneyEarned < 0 && amount < 0)) {
                string anyPrefix = string.Empty;
                if (amount < 0) {
                    _earnedMoneyText.color = Color.red;
                }
                if (amount > 0) {
                    _earnedMoneyText.color = Color.green;
                    anyPrefix = "+";
                }
                if (_lastMoneyEarned != 0) {
                    amount += _lastMoneyEarned;
                }
                _lastMoneyEarned = amount;
                _earnedMoneyText.gameObject.SetActive(true);
                _earnedMoneyText.text = anyPrefix + amount.ToString();
                // Each accepted change restarts the one-second window.
                CancelInvoke("ResetLastMoneyEarned");
                Invoke("ResetLastMoneyEarned", 1f);
                // Uses a screen point 4.5 world units below the taxi. The x is then replaced with
                // the text's own x, so only height follows the taxi.
                var anchoredPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, Taxicab.Instance.Tr.position + new Vector3(0, -4.5f));
                var feTr = _earnedMoneyFlyText.rectTransform;
                var originalAnchoredPos = feTr.anchoredPosition;
                anchoredPosition.x = originalAnchoredPos.x;
                feTr.anchoredPosition = anchoredPosition;
                _earnedMoneyFlyText.gameObject.SetActive(true);
                _earnedMoneyFlyText.color = Color.white;
                _earnedMoneyFlyText.text = _earnedMoneyText.text;
                // After a one-second hold the text rises 80 and fades over one second. OnComplete
                // restores white and hides it so the next showing starts opaque.
                feTr.DOAnchorPosY(anchoredPosition.y + Range_Transform_Offset, 1f).SetDelay(1f);
                _earnedMoneyFlyText.DOFade(0, 1f).SetDelay(1f).OnComplete(delegate {
                    _earnedMoneyFlyText.color = Color.white;
                    _earnedMoneyFlyText.gameObject.SetActive(false);
                });
                // The "Bounce" child shows the self-refilling bonus: green for count 1, yellow for
                // count 2, red when negative. Other counts keep the last color.
                var bounceText = _earnedMoneyFlyText.transform.FindChild("Bounce").GetComponent<Text>();
                bounceText.text = string.Empty;
                if (selfrefillingAmount != 0) {
                    if (selfrefillingAmount > 0) {
                        if (selfRefillingCount == 1)
                            bounceText.color = Color.green;
                        if (selfRefillingCount == 2)
                            bounceText.color = Color.yellow;
                        bounceText.text = "+" + selfrefillingAmount.ToString();
                    }
                    if (selfrefillingAmount < 0) {
                        bounceText.color = Color.red;
                        bounceText.text = selfrefillingAmount.ToString();
                    }
                    bounceText.DOFade(0, 1f).SetDelay(1f).OnComplete(delegate {
                        bounceText.color = Color.white;
                        bounceText.text = string.Empty;
                    });
                }
                // The coin image takes the same vertical start, keeps its own x, and rises and
                // fades on the same timing.
                var coinTr = _earnedCoinFlyImage.rectTransform;
                var originalAnchoredPos1 = coinTr.anchoredPosition;
                anchoredPosition.x = originalAnchoredPos1.x;
                coinTr.anchoredPosition = anchoredPosition;
                _earnedCoinFlyImage.gameObject.SetActive(true);
                coinTr.DOAnchorPosY(anchoredPosition.y + Range_Transform_Offset, 1f).SetDelay(1f);
                _earnedCoinFlyImage.DOFade(0, 1f).SetDelay(1f).OnComplete(delegate {
                    _earnedCoinFlyImage.color = Color.white;
                    _earnedCoinFlyImage.gameObject.SetActive(false);
                });
            }

        }
        if (eventType == TaxicabEventTypes.HeartChanged) {
            // Picks the heart at index Heart. Eleven zero-length fades at 0.2 s steps set alpha
            // 0,1,0,… and end on i=10 with alpha 0, so it blinks for two seconds and ends hidden.
            var heartImage = _heartsLayoutTr.GetChild(Taxicab.Instance.Heart).GetComponent<Image>();
            for (int i = 0; i < 11; i++)
                heartImage.DOFade(i % 2, 0f).SetDelay(i * 0.2f);
        }
        if (eventType == TaxicabEventTypes.ViatorsHailed) {
            ViatorInfo viatorInfo = (eventData as ViatorInfo);
            // The passenger must already be in ViatorsList; its index selects the seat icon.
            int viatorListIndex = Taxicab.Instance.ViatorsList.IndexOf(viatorInfo);
            Image hailedViatorIcon = _viatorsIconList[viatorListIndex];
            hailedViatorIcon.sprite = _allViatorIcons[(int)viatorInfo.name];
            hailedViatorIcon.enabled = true;
        }
        if (eventType == TaxicabEventTypes.ViatorGetOff || eventType == TaxicabEventTypes.ViatorJumpOut) {
            ViatorInfo viatorInfo = (eventData as ViatorInfo);
            // Runs while the passenger is still in the list, so IndexOf finds its seat before the
            // icon is cleared.
            int viatorListIndex = Taxicab.Instance.ViatorsList.IndexOf(viatorInfo);
            Image hailedViatorIcon = _viatorsIconList[viatorListIndex];
            hailedViatorIcon.sprite = null;
            hailedViatorIcon.enabled = false;
        }
        if (eventType == TaxicabEventTypes.ViatorArrived || eventType == TaxicabEventTypes.ViatorScared) {
            ViatorInfo viatorInfo = (eventData as ViatorInfo);
            int viatorListIndex = Taxicab.Instance.ViatorsList.IndexOf(viatorInfo);
            Image hailedViatorIcon = _viatorsIconList[viatorListIndex];
            // The quote bubble snaps to y -30, grows from 0.3 to full size over 0.5 s, and jumps
            // to y 150 after 3 s.
            var quote = hailedViatorIcon.transform.FindChild("quote").transform as RectTransform;
            quote.DOAnchorPosY(-30f, 0f);
            quote.localScale = new Vector3(0.3f, 0.3f, 1f);
            quote.DOScale(1f, 0.5f);
            quote.DOAnchorPosY(150f, 0f).SetDelay(3f);
        }
        if (eventType == TaxicabEventTypes.ViatorJumpOut) {

        }

        if (eventType == TaxicabEventTypes.EmergencyComming || eventType == TaxicabEventTypes.PoliceChasing) {
            // Shifts the indicator right 80 and pulses its scale 0.7↔1 for ten 0.6 s loops, six
            // seconds in all. The child objects choose the emergency or police picture.
            _behindCarTr.anchoredPosition += new Vector2(80f, 0f);
            var anotherSeq = DOTween.Sequence();
            anotherSeq.Append(_behindCarTr.DOScale(0.7f, 0.3f));
            anotherSeq.Append(_behindCarTr.DOScale(1f, 0.3f));
            anotherSeq.SetLoops(10);
            if (eventType == TaxicabEventTypes.EmergencyComming) {
                _behindCarTr.FindChild("Emergency").gameObject.SetActive(true);
                _behindCarTr.FindChild("Police").gameObject.SetActive(false);
            }
            if (eventType == TaxicabEventTypes.PoliceChasing) {
                _behindCarTr.FindChild("Emergency").gameObject.SetActive(false);
                _behindCarTr.FindChild("Police").gameObject.SetActive(true);
            }
        }
        if (eventType == TaxicabEventTypes.EmergencyPassed || eventType == TaxicabEventTypes.PoliceCatched
           || eventType == TaxicabEventTypes.PoliceRunAwayed) {
            // Moves the indicator back left 80, so each of these events must follow one arrival
            // event.
            _behindCarTr.anchoredPosition += new Vector2(-80f, 0f);
        }
        if (eventType == TaxicabEventTypes.PoliceArrested) {

        }
        if (eventType == TaxicabEventTypes.PoliceSeen) {
            // Seen slides the police range marker down 80 and range-out slides it back; the two
            // must alternate.
            _policeRangeTr.DOAnchorPosY(_policeRangeTr.anchoredPosition.y - Range_Transform_Offset, 0.3f);
        }
        if (eventType == TaxicabEventTypes.PoliceRangeOut) {
            _policeRangeTr.DOAnchorPosY(_policeRangeTr.anchoredPosition.y + Range_Transform_Offset, 0.3f);
        }
        if (eventType == TaxicabEventTypes.PickedUpCoin) {

        }
        if (eventType == TaxicabEventTypes.PickedUpHeart) {

        }
        if (eventType == TaxicabEventTypes.Begged) {

        }
        if (eventType == TaxicabEventTypes.CabinFull) {
            // The badge pops at the center with a bounce, then jumps to y 500 after one second.
            _fullBadgeTr.anchoredPosition = Vector2.zero;
            _fullBadgeTr.localScale = new Vector3(0.3f, 0.3f, 1f);
            _fullBadgeTr.DOScale(1f, 0.5f).SetEase(Ease.OutBounce);
            _fullBadgeTr.DOAnchorPosY(500f, 0f).SetDelay(1f);
        }
        if (eventType == TaxicabEventTypes.GameOver && _failedShowed == false) {
            // Pauses the level generators at once and shows the failed page after _showFailedDelay
            // seconds.
            _failedShowed = true;
            LevelTheme.Instance.PasueGenerators();
            Invoke("ShowFailedPage", _showFailedDelay);
        }

        DebugConsole.Log(eventType.ToString());
    }
    void Taxicab_VehicleEvent(VehicleEventTypes eventType, object eventData = null) {
        if (eventType == VehicleEventTypes.Exploded) {

        }
        // Engine off hides the driving controls, refreshes the repair shop with 0 and pauses
        // generators; engine on reverses the layout and resumes them.
        if (eventType == VehicleEventTypes.EngineTurnedOff) {
            ShowProperHud(false, false);
            _repairShopLayoutTr.GetComponent<RepairShopLayout>().UpdateLayout(0);
            LevelTheme.Instance.PasueGenerators();
        }
        if (eventType == VehicleEventTypes.EngineTurnedOn) {
            ShowProperHud(true, false);
            LevelTheme.Instance.ResumrGenerators();
        }
        if (eventType == VehicleEventTypes.DrivingUnsafe) {
            _unsafeBadgeTr.anchoredPosition = Vector2.zero;
            _unsafeBadgeTr.localScale = new Vector3(0.3f, 0.3f, 1f);
            _unsafeBadgeTr.DOScale(1f, 0.5f).SetEase(Ease.OutBounce);
            _unsafeBadgeTr.DOAnchorPosY(500f, 0f).SetDelay(1f);
        }
        // Data is a List<int>: fine amount, then an index into _fineBilNames.
        if (eventType == VehicleEventTypes.BrokeLaw) {
            var fineText = _fineBillTr.FindChild("fine").GetComponent<Text>();
            var nameText = _fineBillTr.FindChild("name").GetComponent<Text>();
            var lowLevelEvents = eventData as List<int>;
            fineText.text = lowLevelEvents[0].ToString();
            nameText.text = _fineBilNames[lowLevelEvents[1]];
            // The bill slides to x 50 over 0.5 s and back to -50 after 2.5 s.
            _fineBillTr.DOAnchorPosX(50, 0.5f);
            _fineBillTr.DOAnchorPosX(-50, 0.5f).SetDelay(2.5f);
        }
        if (eventType == VehicleEventTypes.Accident) {

        }
        if (eventType == VehicleEventTypes.LineationPass) {

        }
        if (eventType == VehicleEventTypes.RedLightCross) {

        }
        if (eventType == VehicleEventTypes.StopViolation) {

        }
        if (eventType == VehicleEventTypes.HonkViolation) {

        }
        if (eventType == VehicleEventTypes.NoHonkingEnter) {
            // The no-honk and no-stop markers use the same 80-pixel slide; each enter must be
            // matched by its exit.
            _noHonkRangeTr.DOAnchorPosY(_noHonkRangeTr.anchoredPosition.y - Range_Transform_Offset, 0.3f);
        }
        if (eventType == VehicleEventTypes.NoHonkingExit) {
            _noHonkRangeTr.DOAnchorPosY(_noHonkRangeTr.anchoredPosition.y + Range_Transform_Offset, 0.3f);
        }
        if (eventType == VehicleEventTypes.NoStoppingEnter) {
            _noStopRangeTr.DOAnchorPosY(_noStopRangeTr.anchoredPosition.y - Range_Transform_Offset, 0.3f);
        }
        if (eventType == VehicleEventTypes.NoStoppingExit) {
            _noStopRangeTr.DOAnchorPosY(_noStopRangeTr.anchoredPosition.y + Range_Transform_Offset, 0.3f);
        }
        if (eventType == VehicleEventTypes.ViatorReviled) {

        }
        if (eventType == VehicleEventTypes.EngineConkedOut) {
            // The notification is looked up by the enum member's name.
            NotifMessage.Instance.ShowNotif(NotifMessageNames.EngineConkedOut.ToString(), true);
        }
        DebugConsole.Log(eventType.ToString());
    }
    /// <summary>
    /// Invoked by name after the GameOver delay.
    /// </summary>
    void ShowFailedPage() {
        _faildPanelObj.SetActive(true);
        _faildPanelObj.GetComponent<FailedPanel>().SetForPasue(false);
    }
    void ShowPausePage () {
        _faildPanelObj.SetActive(true);
        _faildPanelObj.GetComponent<FailedPanel>().SetForPasue(true);
    }

    void Update () {
        var taxiCab = Taxicab.Instance;
        // Nothing runs until a taxicab instance exists.
        if (taxiCab == null)
            return;
        if (_pressGasPedalAllowInterval != 0f) {
            _pressGasPedalAllowInterval -= Time.deltaTime;
            // Clamped to exactly 0 because ButtonEventFunc tests for equality with zero.
            if (_pressGasPedalAllowInterval < 0f)
                _pressGasPedalAllowInterval = 0f;
        }
        if (_pressBrakePedalAllowInterval != 0f) {
            _pressBrakePedalAllowInterval -= Time.deltaTime;
            if (_pressBrakePedalAllowInterval < 0f)
                _pressBrakePedalAllowInterval = 0f;
        }

        CommandToTaxi();
        // Distance travelled is truncated toward zero for display.
        _travelText.text = ((int)taxiCab.Vehicle.Travelled).ToString();
        // When both cars are set, a chasing police car takes precedence over the emergency car.
        bool policeChasing = taxiCab.NearPoliceCar != null && (taxiCab.NearPoliceCar.GetComponent<PoliceCar>().CurrentState == PoliceCarStates.Chase);
        if ((taxiCab.BehindEmergencyCar != null && taxiCab.BehindEmergencyCar.GetComponent<EmergencyCar>().IsFolowing) ||
           policeChasing) {
            var anchoredPosition = _behindCarTr.anchoredPosition;
            GameObject behindObject = null;
            if (taxiCab.BehindEmergencyCar != null) behindObject = taxiCab.BehindEmergencyCar;
            if (policeChasing) behindObject = taxiCab.NearPoliceCar;
            // y is the rest position plus (LineStep - 1) × _roadOffset, e.g. LineStep 3 gives rest
            // + 120.
            anchoredPosition.y = _emergencyInitPos.y + (behindObject.GetComponent<SortedObject>().LineStep - 1) * _roadOffset;
            _behindCarTr.anchoredPosition = anchoredPosition;
        }
    }

    void CommandToTaxi () {
        var taxiCab = Taxicab.Instance;
        // Input is ignored while the taxi is caught by police or its movement is prevented.
        if (taxiCab.CurrentState == TaxicabStates.PoliceCatched) {
            return;
        }
        if (taxiCab.Vehicle.MovementPrevented) {
            return;
        }
        if (Input.GetKeyDown(KeyCode.B)) {
            // The B key triggers a honk violation with a fine of 10.
            taxiCab.Vehicle.BrokeTheLaw(10, LawBreakTypes.HonkViolation);
        }
        if (Input.GetKeyDown(KeyCode.D) && taxiCab.Vehicle.CurrentEngineState != VehicleEngineStates.Out) {
            // The D key sends ConkEngineOut unless the engine is already out; a missing receiver
            // is tolerated.
            taxiCab.SendMessage("ConkEngineOut", SendMessageOptions.DontRequireReceiver);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow)) {
            taxiCab.Vehicle.PressGasPedal(true);
        }
        if (Input.GetKeyUp(KeyCode.RightArrow)) {
            taxiCab.Vehicle.PressGasPedal(false);
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            taxiCab.Vehicle.PressBrakePedal(true);
        }
        if (Input.GetKeyUp(KeyCode.LeftArrow)) {
            taxiCab.Vehicle.PressBrakePedal(false);
        }
        if (Input.GetKeyDown(KeyCode.UpArrow)) {
            // Up and down arrows dodge by one lane step, +1 and -1.
            taxiCab.Vehicle.DoDodge(1);
        }
        if (Input.GetKeyDown(KeyCode.DownArrow)) {
            taxiCab.Vehicle.DoDodge(-1);
        }
        if (Input.GetKeyDown(KeyCode.H)) {
            taxiCab.Vehicle.PressHonkButton(true);
        }
        if (Input.GetKeyUp(KeyCode.H)) {
            taxiCab.Vehicle.PressHonkButton(false);
        }
        for (int i = 0; i < Input.touchCount; i++) {
            var touch = Input.GetTouch(i);
            bool inPreventSlide = false;
            foreach (var item in _touchPrevents) {
                if (RectTransformUtility.RectangleContainsScreenPoint(item, touch.position)) {
                    inPreventSlide = true;
                    break;
                }
            }
            // Only moving touches outside every prevent rect count.
            if (!inPreventSlide) {
                if (touch.phase == TouchPhase.Moved) {
                    var tDif = touch.deltaPosition.y;
                    // The threshold is half a percent of screen height, about 9.6 px on a 1920 px
                    // screen. The swipe's sign gives the dodge direction, and each qualifying
                    // frame can dodge again.
                    if (Mathf.Abs(tDif) > Screen.height * 0.005f)
                        taxiCab.Vehicle.DoDodge((int)Mathf.Sign(tDif));
                }
            }
        }
    }

    void QuestMgr_QuestDoneEvent (Quest quest) {
    }

}
