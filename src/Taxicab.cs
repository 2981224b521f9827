/*
 * Runs the player's cab for one session. It keeps the seat slots, money, hearts, the emergency-car
 * and police-car links and the game-over flag. It turns calls from the Vehicle component and other
 * scripts into fares, fines, driver and passenger sounds, quest progress and TaxicabEvent
 * notifications. Awake seeds the balance from Chauffeur and fills CabinCapacity blank slots, and
 * GameOverTaxi writes the balance and distance back to Chauffeur once. A passenger moves through
 * AddViator, ViatorArrive and RemoveViator; RemoveViator pays by the drop-off grade, empties the
 * slot and schedules a delayed, speed-checked drop in the arrival counter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Taxicab : MonoBehaviour
{
    private const int Run_Over_Viator_Fine = 50;
    /// <summary>
    /// Used in two places: as the money OnUnsafeDrived adds for each unsafe maneuver, and as the
    /// fee Update passes to BrokeTheLaw when the B key is pressed.
    /// </summary>
    private const int Unsafe_Reward = 20;

    private static Taxicab s_instanc;
    
    private Transform _tr;
    /// <summary>
    /// Starts as Normal in Awake and changes only through ChangeState, which PoliceCatch and
    /// PoliceArrested call; nothing in this class sets it back to Normal.
    /// </summary>
    private TaxicabStates _currentState;
    private int _bodyCondition;
    private int _viatorGetOffGrade;
    private Vehicle _vehicle;
    private int _money;
    /// <summary>
    /// ViatorArrive adds one to this counter. Decrease_viatorArrivingCounter removes one, but only
    /// after RemoveViator has scheduled it for a passenger who had arrived and only once the cab is
    /// fast enough.
    /// </summary>
    private int _viatorArrivingCounter;
    
    /// <summary>
    /// Written only through BehindEmergencyCar; it holds at most one car, and a second non-null car
    /// is ignored while one is held.
    /// </summary>
    private GameObject _behindEmergencyCar;
    /// <summary>
    /// Written only through NearPoliceCar; a different non-null car is ignored while one is held,
    /// so the link must be cleared with null before a new police car can be recorded.
    /// </summary>
    private GameObject _nearPoliceCar;
    
    private float _travelledAfterVehicle;
    
    private bool _gameOvered;
    
    public TaxiBrands TaxiBrand;
    /// <summary>
    /// Fixed set of seat slots. Awake adds CabinCapacity blank ViatorInfo records, AddViator
    /// overwrites a slot whose name is ViatorNames.Empty, and RemoveViator empties a record in
    /// place, so this class never changes the count after Awake.
    /// </summary>
    private List<ViatorInfo> _viatorsList = new List<ViatorInfo>();
    /// <summary>
    /// Starts at 5. OnBrokeTheLaw lowers it by one per violation down to zero, and at zero
    /// OnStoppedDone ends the game.
    /// </summary>
    private int _heart = 5;
    /// <summary>
    /// eventData depends on the event. MoneyChanged carries a List&lt;int&gt; of amount, bounce and
    /// bounceColor, and HeartChanged carries the new int. ViatorArrived, ViatorGetOn, ViatorGetOff,
    /// ViatorJump and ViatorScared carry the ViatorInfo record. The other events raised here carry
    /// null.
    /// </summary>
    public delegate void TaxicabEventDel(TaxicabEventTypes eventType, object eventData = null);
    private TaxicabEventDel _taxicabEvent;
    /// <summary>
    /// Read in Awake to size the slot list and again in AddViator as the loop bound, so it must be
    /// set before Awake and not raised afterwards, or AddViator would index past the end of the
    /// list.
    /// </summary>
    public int CabinCapacity = 4;
    /// <summary>
    /// Cab-wide factor in the fare: RemoveViator multiplies the passenger's travel by this, read
    /// through Instance, and by the passenger's own fairCoef.
    /// </summary>
    public float FairCoef = 1f;
    
    
    /// <summary>
    /// _lastTravelled and _lastBrakeLineDist hold the Vehicle readings at the last quest update, so
    /// Update reports only the growth since then.
    /// </summary>
    private float _lastTravelledDistance, _lastTravelled, _lastBrakeLineDist;

    /// <summary>
    /// True from the first ViatorArrive until every scheduled decrement has run, which can be long
    /// after the passenger left if the cab stays slow.
    /// </summary>
    public bool ViatorIsArriving {
        get {
            return _viatorArrivingCounter > 0;
        }
    }

    /// <summary>
    /// Subscriptions use a compare-and-swap retry instead of a lock. Each pass builds the combined
    /// delegate from the value it read and stores it only if the field still holds that value;
    /// otherwise it loops again with the newer value.
    /// </summary>
    public event TaxicabEventDel TaxicabEvent {
        add {
            TaxicabEventDel taxicabEventDel;
            TaxicabEventDel taxicabEventDel2 = _taxicabEvent;
            do {
                taxicabEventDel = taxicabEventDel2;
                taxicabEventDel2 = System.Threading.Interlocked.CompareExchange<TaxicabEventDel>(ref _taxicabEvent, (TaxicabEventDel)Delegate.Combine(taxicabEventDel, value), taxicabEventDel2);
            } while(taxicabEventDel2 != taxicabEventDel);
        }
        remove {
            TaxicabEventDel taxicabEventDel;
            TaxicabEventDel taxicabEventDel2 = _taxicabEvent;
            do {
                taxicabEventDel = taxicabEventDel2;
                // Removal uses the same retry loop. Delegate.Remove returns null once the last
                // handler is gone, which is why every raise in this class checks _taxicabEvent for
                // null first.
                taxicabEventDel2 = System.Threading.Interlocked.CompareExchange<TaxicabEventDel>(ref _taxicabEvent, (TaxicabEventDel)Delegate.Remove(taxicabEventDel, value), taxicabEventDel2);
            } while(taxicabEventDel2 != taxicabEventDel);
        }
    }

    /// <summary>
    /// Adds money to the balance, clamped to the range 0 to 999999. When the sum would
    /// drop below zero the balance is set to 0 and the method returns early, so no MoneyChanged
    /// event fires and no quests advance.
    /// </summary>
    public void ChangeMoney(int money, bool fireEvent = true, int bounce = 0, int bounceColor = 0) {
        // The bounce is the part of money that the fare's grade added or took, shown apart: a
        // green drop-off with destFair 100 passes money 120 and bounce 20, which adds 120.
        _money += money;
        if (_money < 0) {
            _money = 0;
            return;
        } else if (_money > 999999) {
            _money = 999999;
        }

        // The payload is a new list whose order, amount then bounce then bounceColor, handlers
        // read by index. bounceColor is 1 for green, 2 for yellow and -1 for red, and 0 for fines,
        // begging and the unsafe reward.
        if (fireEvent && _taxicabEvent != null) {
            List<int> mList = new List<int>();
            mList.Add(money);
            mList.Add(bounce);
            mList.Add(bounceColor);
            _taxicabEvent(TaxicabEventTypes.MoneyChanged, mList);
        }

        // Only gains count toward the money quests, so fines and begging never advance them.
        if (money > 0) {
            // Quests
            QuestManager.Instance.ProgressQuest(QuestTypes._20_qerun_pool_darbiar, money, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._30_qerun_pool_darbiar, money, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._30_qerun_pool_darbiar__2, money, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._40_qerun_pool_darbiar, money, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._100_qerun_pool_darbiar, money, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._500_qerun_pool_darbiar, money, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1000_qerun_pool_darbiar, money, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._700_qerun_pool_darbiar, money, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1000_qerun_pool_darbiar__2, money, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1000_qerun_pool_darbiar__3, money, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1200_qerun_pool_darbiar, money, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1500_qerun_pool_darbiar, money, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1500_qerun_pool_darbiar__2, money, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1800_qerun_pool_darbiar, money, false);
        }
    }

    public int Money
    {
        get
        {
            return _money;
        }
    }
    
    public int Heart {
        get {
            return _heart;
        }
        // There is no range check here; the only decrement in this class is guarded in
        // OnBrokeTheLaw. Every set raises HeartChanged with the new value, even when the value is
        // unchanged.
        set {
            _heart = value;
            if (_taxicabEvent != null) {
                _taxicabEvent(TaxicabEventTypes.HeartChanged, value);
            }
        }
    }

    public TaxicabStates CurrentState {
        get {
            return _currentState;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so a caller that changes it changes the cab's seats.
    /// </summary>
    public List<ViatorInfo> ViatorsList {
        get {
            return _viatorsList;
        }
    }

    public int BodyCondition {
        get {
            return _bodyCondition;
        }
        set {
            _bodyCondition = value;
        }
    }

    /// <summary>
    /// Null before any cab's Awake has run and again after OnDestroy. When several cabs wake, the
    /// last one to run Awake is the one returned.
    /// </summary>
    public static Taxicab Instance {
        get {
            return s_instanc;
        }
    }

    public Transform Tr {
        get {
            return _tr;
        }
    }
    
    public Vehicle Vehicle {
        get {
            return _vehicle;
        }
    }

    /// <summary>
    /// Needs Chauffeur.Instance to exist already and a Vehicle component on the same GameObject,
    /// because both are read here without a null check.
    /// </summary>
    void Awake() {
        s_instanc = this;
        _tr = transform;
        _vehicle = GetComponent<Vehicle>();
        _currentState = TaxicabStates.Normal;
        // Creates blank records so that every index below CabinCapacity exists before AddViator
        // indexes into it.
        for (int i=0; i < CabinCapacity; i++) {
            ViatorInfo viatorObj = new ViatorInfo();
            _viatorsList.Add(viatorObj);
        }
        // The session balance starts from the saved Chauffeur money and is written back only in
        // GameOverTaxi.
        _money = Chauffeur.Instance.Money;
        Chauffeur.Instance.TempXp = Chauffeur.Instance.Experience;
    }
    void Start() {
        SoundManager.Instance.PlaySound_Cassette();
    }

    /// <summary>
    /// Unity appends "(Clone)" to the names of instantiated objects; removing it turns a name such
    /// as "Sedan(Clone)" into "Sedan". The name is read through Instance rather than this.
    /// </summary>
    public string GetTaxiName() {
        string name = Taxicab.Instance.gameObject.name;
        name = name.Replace("(Clone)", string.Empty);
        return name;
    }

    void ChangeState(TaxicabStates state) {
        if (state == _currentState) {
            return;
        }
        _currentState = state;
    }

    /// <summary>
    /// Clears the static reference so Instance returns null after the cab is destroyed, instead of
    /// pointing at a destroyed object.
    /// </summary>
    void OnDestroy() {
        s_instanc = null;
    }

    void Update() {
        CheckViators();
        
        // Quest progress is sent in steps of at least one distance unit. With _lastTravelled 9.2
        // and Travelled 10.4, the step is 1.2 and _lastTravelled becomes 10.4; a reading of 10.1
        // would wait for a later frame.
        if (_vehicle.Travelled - _lastTravelled >= 1f) {
            float distance = _vehicle.Travelled - _lastTravelled;
            QuestManager.Instance.ProgressQuest(QuestTypes._500_metr_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1000_metr_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._200_metr_dar_yek_dast_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1100_metr_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._300_metr_dar_yek_dast_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._500_metr_dar_yek_dast_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1500_metr_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._3000_metr_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._4000_metr_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1500_metr_dar_yek_dast_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1000_metr_bedune_bugh_zadan_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._500_metr_bedune_tormoz_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._5000_metr_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._6000_metr_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1500_metr_dar_yek_dast_boro__2, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._7000_metr_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._500_metr_bedune_gaz_dadan_dar_yek_dast_boro, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._500_metr_bedune_gaz_dadan_dar_yek_dast_boro__2, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._2000_metr_bedune_savar_kardan_mosafer_boro, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1600_metr_dar_yek_dast_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._8000_metr_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._700_metr_bedune_tormoz_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._500_metr_bedune_tormoz_dar_yek_dast_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1500_metr_bedune_mosafer_zadan_boro, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._10000_metr_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._11000_metr_boro, distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._3000_metr_bedune_bugh_zadan_boro, distance, false);
            
            _lastTravelled = _vehicle.Travelled;
        }
        
        // Only brake lines longer than 0.5 count, and the step is the growth since the last
        // reading. Starting from 0, readings of 0.8 and then 1.3 give steps of 0.8 and 0.5.
        if (_vehicle.BrakeLineDistance > 0.5f) {
            float _distance = _vehicle.BrakeLineDistance - _lastBrakeLineDist;
            QuestManager.Instance.ProgressQuest(QuestTypes._10_metr_khate_tormoz_bendaz, _distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._15_metr_khate_tormoz_bendaz, _distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._10_metr_dar_yek_dast_khate_tormoz_bendaz, _distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._15_metr_dar_yek_dast_khate_tormoz_bendaz, _distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._15_metr_dar_yek_dast_khate_tormoz_bendaz__2, _distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._15_metr_dar_yek_dast_khate_tormoz_bendaz__3, _distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._20_metr_dar_yek_dast_khate_tormoz_bendaz, _distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._300_metr_khate_tormoz_bendaz, _distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._20_metr_dar_yek_dast_khate_tormoz_bendaz__2, _distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._50_metr_dar_yek_dast_khate_tormoz_bendaz, _distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._30_metr_dar_yek_dast_khate_tormoz_bendaz, _distance, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._25_metr_dar_yek_dast_khate_tormoz_bendaz, _distance, false);
            _lastBrakeLineDist = _vehicle.BrakeLineDistance;
        }

        if (Input.GetKeyDown(KeyCode.B)) {
            _vehicle.BrokeTheLaw(Unsafe_Reward, LawBreakTypes.HonkViolation);
        }
    }

    void CheckViators() {
        foreach (ViatorInfo viator in _viatorsList) {
            if (viator.IsEmpty()) {
                continue;
            }
        }
    }

    /// <summary>
    /// Ignores unknown ids and empty slots. For a seated passenger it sets arrived to 1, raises the
    /// arrival counter, sends ViatorArrived with the record and plays that passenger's arrival
    /// sound.
    /// </summary>
    public void ViatorArrive(int id) {
        ViatorInfo viator = GetViatorById(id);
        if (viator != null && ! viator.IsEmpty()) {
            viator.arrived = 1;
            _viatorArrivingCounter++;
            if (_taxicabEvent != null) {
                _taxicabEvent(TaxicabEventTypes.ViatorArrived, viator);
            }
            SoundManager.Instance.PlaySound_Viator(viator.name, SoundManager.ViatorSoundTypes.TaxiArrived, 0f);
        }
    }

    /// <summary>
    /// Linear search over all slots; it returns the first record whose id matches, or null when
    /// none does.
    /// </summary>
    public ViatorInfo GetViatorById(int id) {
        foreach (ViatorInfo viator in _viatorsList) {
            if (viator.id == id) {
                return viator;
            }
        }
        return null;
    }

    /// <summary>
    /// Places the passenger in the first slot whose name is ViatorNames.Empty, raises ViatorGetOn
    /// and plays the boarding and door sounds. It breaks at that slot, so one call fills at most
    /// one seat.
    /// </summary>
    public void AddViator(ViatorInfo info) {
        for (int i=0; i<CabinCapacity; i++) {
            ViatorNames currName = _viatorsList[i].name;
            if (currName == ViatorNames.Empty) {
                _viatorsList[i] = info;
                if (_taxicabEvent != null) {
                    _taxicabEvent(TaxicabEventTypes.ViatorGetOn, info);
                }
                SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.ViatorGetOn);
                _vehicle.PlayVehicleSound("DoorClose");
                break;
            }
        }
        QuestManager.Instance.ProgressQuest(QuestTypes._2_mosafer_dar_yek_dast_savar_kon, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._3_mosafer_dar_yek_dast_savar_kon, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._3_mosafer_dar_yek_dast_savar_kon__2, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._4_mosafer_dar_yek_dast_savar_kon, 1f, false);
        QuestManager.Instance.ResetQuest(QuestTypes._2000_metr_bedune_savar_kardan_mosafer_boro);
    }

    /// <summary>
    /// Pays and clears one passenger. With destFair 100 and the default coefficients, yellow pays
    /// 100 with bounce 0 and red pays 80 with bounce -20. Grade 0 pays nothing and only plays the
    /// out sound, and a jump pays nothing at any grade. An id that matches no slot does nothing at
    /// all.
    /// </summary>
    public void RemoveViator(int id, bool jump, float destFairCoefGreen = 0.2f, float destFairCoefYellow = 0f, float destFairCoefRed = -0.2f) {        
        ViatorInfo viatorInfo = GetViatorById(id);
        if (viatorInfo != null) {
            float travel = viatorInfo.travel;
            int viatorGetOffGrade = viatorInfo.getOffGrade;
            // Example: travel 50, FairCoef 1 and fairCoef 0.25 give 12.5. The int casts truncate
            // toward zero, so green pays 15 with bounce (int)2.5 = 2, and red pays 10 with bounce
            // (int)-2.5 = -2.
            float destFair = travel * Instance.FairCoef * viatorInfo.fairCoef;
            if (!jump) {
                if (viatorGetOffGrade == 1) {
                    // Green
                    ChangeMoney((int)(destFair * (1f + destFairCoefGreen)), true, (int)(destFair * destFairCoefGreen), 1);
                } else if (viatorGetOffGrade == 2) {
                    // Yellow
                    ChangeMoney((int)(destFair * (1f + destFairCoefYellow)), true, (int)(destFair * destFairCoefYellow), 2);
                }
                
                if (viatorGetOffGrade == 1 || viatorGetOffGrade == 2) {
                    SoundManager.Instance.PlayFareAudio();
                    SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.ViatorGetOff, 0.5f);
                }
                
                if (viatorGetOffGrade == 1) {
                    QuestManager.Instance.ProgressQuest(QuestTypes._3_mosafer_dar_mahdude_sabz_piade_kon, 1f, false);
                }
                
                // Grade 3 is the only branch that passes a negative bounce. With the default
                // coefficient it still pays 80% of the fare, so the balance still rises.
                if (viatorGetOffGrade == 3) {
                    // Red
                    ChangeMoney((int)(destFair * (1f + destFairCoefRed)), true, (int)(destFair * destFairCoefRed), -1);
                    SoundManager.Instance.PlayFareAudio();
                    SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.ViatorGetOffRed, 0.5f);
                    QuestManager.Instance.ProgressQuest(QuestTypes._1_mosafer_dar_mahdude_qermez_piade_kon, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._5_mosafer_dar_mahdude_qermez_piade_kon, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._5_mosafer_dar_mahdude_qermez_piade_kon__2, 1f, false);
                }
                
                // Grade 0, or any value other than 1 to 3, skips this group.
                if (viatorGetOffGrade == 1 || viatorGetOffGrade == 2 || viatorGetOffGrade == 3) {
                    // Green or Yellow or Red
                    QuestManager.Instance.ProgressQuest(QuestTypes._1_mosafer_be_maqsad_beresun, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._2_mosafer_be_maqsad_beresun, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._3_mosafer_be_maqsad_beresun, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._4_mosafer_be_maqsad_beresun, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._5_mosafer_be_maqsad_beresun, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._5_mosafer_be_maqsad_beresun__2, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._5_mosafer_be_maqsad_beresun__3, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._7_mosafer_be_maqsad_beresun, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._6_mosafer_be_maqsad_beresun, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._8_mosafer_be_maqsad_beresun, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._7_mosafer_be_maqsad_beresun__2, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._8_mosafer_be_maqsad_beresun__2, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._8_mosafer_be_maqsad_beresun__3, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._9_mosafer_be_maqsad_beresun, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._9_mosafer_be_maqsad_beresun__2, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._10_mosafer_be_maqsad_beresun, 1f, false);
                }
                
                // The quests named for the yellow zone advance on a yellow drop-off, grade 2.
                if (viatorGetOffGrade == 2) {
                    // Yellow
                    QuestManager.Instance.ProgressQuest(QuestTypes._2_mosafer_dar_mahdude_zard_piade_kon, 1f, false);
                    QuestManager.Instance.ProgressQuest(QuestTypes._3_mosafer_dar_mahdude_zard_piade_kon, 1f, false);
                }
                
                // Grade 0 gets no payment, no fare sound and none of the delivery quests.
                if (viatorGetOffGrade == 0) {
                    // Not in place
                    SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.ViatorGetOffOut, 0.5f);
                }
            } else {
                // Jump
                SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.ViatorJumpOut, 0.5f);
                // A jump plays the jump-out line and counts toward these quests, but pays nothing.
                QuestManager.Instance.ProgressQuest(QuestTypes._3_mosafer_be_maqsad_naresun, 1f, false);
                QuestManager.Instance.ProgressQuest(QuestTypes._5_mosafer_be_maqsad_naresun, 1f, false);
                QuestManager.Instance.ProgressQuest(QuestTypes._5_mosafer_be_maqsad_naresun__2, 1f, false);
            }
            
            // The event fires before Empty() so that handlers still see the passenger's data in
            // the record.
            if (_taxicabEvent != null) {
                _taxicabEvent(!jump ? TaxicabEventTypes.ViatorGetOff : TaxicabEventTypes.ViatorJump, viatorInfo);
            }
            // The flag is read before Empty() runs, so the check does not depend on what Empty()
            // leaves in the record.
            bool arrived = viatorInfo.arrived == 1;
            viatorInfo.Empty();
            _vehicle.PlayVehicleSound("DoorClose");
            // Only an arrival raised the counter, so only an arrival schedules its decrement.
            if (arrived)
                Invoke("Decrease_viatorArrivingCounter", 3f);
        }
    }
    
    /// <summary>
    /// Retries every 3 seconds until the cab is above 90% of its default speed. Until then the
    /// counter, and with it ViatorIsArriving, stays up while the cab is stopped or slow after a
    /// drop-off.
    /// </summary>
    void Decrease_viatorArrivingCounter() {
        if (SpeedIsMoreThanDefault) {
            _viatorArrivingCounter--;
        } else {
            Invoke("Decrease_viatorArrivingCounter", 3f);
        }
    }

    public bool SpeedIsMoreThanDefault {
        get {
            // With DefaultSpeed 10 the cut-off is 9: a speed of exactly 9 fails the test and 9.1
            // passes.
            return Vehicle.CurrentSpeed > Vehicle.DefaultSpeed * 0.9f;
        }
    }

    public void MissedViator(ViatorNames name) {
        if (_taxicabEvent != null) {
            _taxicabEvent(TaxicabEventTypes.ViatorMissed);
        }
    }

    /// <summary>
    /// Returns false at the first empty slot. With no slots at all, as when CabinCapacity is 0, it
    /// returns true.
    /// </summary>
    public bool IsCabinFull() {
        bool isFull = true;
        foreach (ViatorInfo viator in _viatorsList) {
            if (viator.IsEmpty()) {
                isFull = false;
                break;
            }
        }
        return isFull;
    }

    public void InformCabinFull() {
        if (_taxicabEvent != null) {
            _taxicabEvent(TaxicabEventTypes.CabinFull);
        }
    }

    /// <summary>
    /// Handles only colliders that carry a Pickup. The coin and heart events fire only when a
    /// handler is subscribed, but Pick() runs for every Pickup touched, whatever its type.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other) {
        Pickup pickup = other.GetComponent<Pickup>();
        if (pickup != null) {
            if (_taxicabEvent != null) {
                if (pickup.PickupType == PickupTypes.Coin) _taxicabEvent(TaxicabEventTypes.PickedUpCoin);
                if (pickup.PickupType == PickupTypes.Heart) _taxicabEvent(TaxicabEventTypes.PickedUpHeart);
            }
            pickup.Pick();
        }
    }

    /// <summary>
    /// Assigning null always raises EmergencyPassed and advances the emergency quests. A car is
    /// stored only when none is held, and EmergencyComming is raised only in that case.
    /// </summary>
    public GameObject BehindEmergencyCar {
        get { return _behindEmergencyCar; }
        set {
            if (value == null) {
                if (_taxicabEvent != null) _taxicabEvent(TaxicabEventTypes.EmergencyPassed);
                _behindEmergencyCar = null;
                QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_az_atashneshani_jakhali_bede, 1f, false);
                QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_az_atashneshani_jakhali_bede__2, 1f, false);
                QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_az_atashneshani_jakhali_bede__3, 1f, false);
                QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_az_atashneshani_jakhali_bede, 1f, false);
            } else if (_behindEmergencyCar == null) {
                _behindEmergencyCar = value;
                if (_taxicabEvent != null) _taxicabEvent(TaxicabEventTypes.EmergencyComming);
            }
        }
    }

    public GameObject NearPoliceCar {
        get { return _nearPoliceCar; }
        set {
            // Assigning the car already held does nothing, and clearing raises no event. Only a
            // first sighting, while none is held, raises PoliceSeen and plays the driver's line.
            if (value == _nearPoliceCar) return ;
            if (value == null) {
                _nearPoliceCar = null;
            } else if (_nearPoliceCar == null) {
                // Police Car comes close to taxicab
                _nearPoliceCar = value;
                if (_taxicabEvent != null) _taxicabEvent(TaxicabEventTypes.PoliceSeen);
                SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.PoliceSeen);
            }
        }
    }

    /// <summary>
    /// Subtracts the amount through ChangeMoney, then raises Begged and plays the sound whether or
    /// not the balance could cover the amount.
    /// </summary>
    public void BeggTaxi(int money) {
        ChangeMoney(-money, true, 0, 0);
        if (_taxicabEvent != null) {
            _taxicabEvent(TaxicabEventTypes.Begged);
        }
        SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.Begged);
    }

    public bool IsGameOver {
        get {
            return _gameOvered;
        }
    }

    /// <summary>
    /// Runs only once per session: the flag makes later calls return at once, so the accident,
    /// arrest and zero-heart paths can each call it without saving twice.
    /// </summary>
    public void GameOverTaxi(bool backToMenu=false) {
        if (_gameOvered) return;
        _gameOvered = true;
        Chauffeur.Instance.Money = Money;
        // Adds the distance as a whole number and drops the fraction, so 123.9 adds 123.
        Chauffeur.Instance.Travelled += (int)_vehicle.Travelled;
        // When backToMenu is true the GameOver event is skipped, but the save and the engine stop
        // still happen.
        if (!backToMenu && _taxicabEvent != null) {
            _taxicabEvent(TaxicabEventTypes.GameOver);
        }
        // SendMessage calls TurnEngineOff on every component of this GameObject that defines it.
        // DontRequireReceiver keeps it from logging an error when no component does.
        SendMessage("TurnEngineOff", true, SendMessageOptions.DontRequireReceiver);
    }

    public void PoliceRangeOut() {
        if (_taxicabEvent != null) {
            _taxicabEvent(TaxicabEventTypes.PoliceRangeOut);
        }
    }

    public void PoliceChase() {
        if (_taxicabEvent != null) {
            _taxicabEvent(TaxicabEventTypes.PoliceChasing);
        }
    }

    /// <summary>
    /// Stops the vehicle through MovementPrevented and moves to the PoliceCatched state; nothing in
    /// this class sets the flag back to false.
    /// </summary>
    public void PoliceCatch() {
        _vehicle.MovementPrevented = true;
        ChangeState(TaxicabStates.PoliceCatched);
        if (_taxicabEvent != null) {
            _taxicabEvent(TaxicabEventTypes.PoliceCatched);
        }
    }

    /// <summary>
    /// Raises PoliceArrested and then ends the game, so handlers receive PoliceArrested before
    /// GameOver.
    /// </summary>
    public void PoliceArrested() {
        ChangeState(TaxicabStates.PoliceArrested);
        if (_taxicabEvent != null) {
            _taxicabEvent(TaxicabEventTypes.PoliceArrested);
        }
        GameOverTaxi(false);
    }

    public void PoliceRunAwayed(int money) {
        if (_taxicabEvent != null) {
            _taxicabEvent(TaxicabEventTypes.PoliceRunAwayed);
        }
        // The caller supplies the fee, which is handed to the Vehicle as a RunAwayPolice
        // violation.
        _vehicle.BrokeTheLaw(money, LawBreakTypes.RunAwayPolice);
        SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.PoliceOrderNotStop);
    }

    /// <summary>
    /// A collision ends the session. It saves the tech diagnostics changes, releases the horn,
    /// raises AllowMovementSign by one, plays the accident line, advances the collision quests and
    /// finishes with GameOverTaxi.
    /// </summary>
    void OnAccident(GameObject otherVehicleObj) {
        Chauffeur.Instance.SaveTechDiagChanges();
        _vehicle.PressHonkButton(false);
        _vehicle.AllowMovementSign += 1;
        SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.Accident);
        
        QuestManager.Instance.ProgressQuest(QuestTypes._1_bar_tasadof_kon, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._2_bar_tasadof_kon, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._1_bar_tasadof_kon__2, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._2_bar_tasadof_kon__2, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._2_bar_tasadof_kon__3, 1f, false);
        // These quests receive the total distance travelled in the session rather than a step.
        QuestManager.Instance.ProgressQuest(QuestTypes._500_metr_boro_baed_tasadof_kon, _vehicle.Travelled, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._1000_metr_boro_baed_tasadof_kon, _vehicle.Travelled, false);
        // This quest counts only when the Vehicle has no front vehicle at the moment of the crash.
        if (_vehicle.FrontVehicleObj == null)
            QuestManager.Instance.ProgressQuest(QuestTypes._2_bar_tasadof_kon_k_moqaser_nabashi, 1f, false);
        // otherVehicleObj must not be null, because GetComponent is called on it directly.
        if (otherVehicleObj.GetComponent<EmergencyCar>() != null) {
            QuestManager.Instance.ProgressQuest(QuestTypes._500_metr_boro_baed_bezan_be_atashneshani, _vehicle.Travelled, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._500_metr_boro_baed_bezan_be_atashneshani__2, _vehicle.Travelled, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._1_bar_bokhor_be_atashneshani, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_bokhor_be_atashneshani, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_bokhor_be_atashneshani__2, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_bokhor_be_atashneshani__3, 1f, false);
        }
        // Counts only when the vehicle's health reads Broken after the collision.
        if (_vehicle.TechDiagParams.GetHealthCondition() == HealthConditions.Broken)
            QuestManager.Instance.ProgressQuest(QuestTypes._1_bar_mashineto_oraq_kon, 1f, false);
        GameOverTaxi(false);
    }

    void OnStoppedDone(bool noStop) {
        // With no hearts left, stopping ends the game and none of the stop quests below advance.
        if (_heart == 0) {
            GameOverTaxi(false);
            return ;
        }
        // Counts a stop at a Barrier lineation that currently does not allow passing, and plays
        // the red-light line.
        if (_vehicle.CurrentInLineation != null && ! _vehicle.CurrentInLineation.AllowPass
            && _vehicle.CurrentInLineation.LineationType == LineationTypes.Barrier)
        {
            SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.RedLightBehind);
            QuestManager.Instance.ProgressQuest(QuestTypes._1_bar_poshte_cheraq_qrmez_tavaqof_kon, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_poshte_cheraq_qrmez_tavaqof_kon, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_poshte_cheraq_qrmez_tavaqof_kon__2, 1f, false);
        }
        // FrontObstacleObj must carry an Obstacle component. The quest counts only for a Bump, and
        // only when the front vehicle distance is under 2.
        if (_vehicle.FrontObstacleObj && _vehicle.FrontObstacleObj.GetComponent<Obstacle>().ObstacleType == ObstacleTypes.Bump
            && _vehicle.FrontVehicleDistance < 2f)
        {
            QuestManager.Instance.ProgressQuest(QuestTypes._1_bar_moqabele_soratgir_tormoz_kon, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_moqabele_soratgir_tormoz_kon, 1f, false);
        }
        if (_vehicle.CurrentInLineation != null && _vehicle.CurrentInLineation.LineationType == LineationTypes.Passer) {
            QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_joloye_khate_aber_paide_tormoz_kon, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_joloye_khate_aber_paide_tormoz_kon, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_joloye_khate_aber_paide_tormoz_kon__2, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._8_bar_joloye_khate_aber_paide_tormoz_kon, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._10_bar_joloye_khate_aber_paide_tormoz_kon, 1f, false);
        }
    }

    /// <summary>
    /// data holds two elements: the LawBreakTypes value as an int at index 0 and the fee at index
    /// 1. The fee is taken through ChangeMoney, and the Heart setter raises HeartChanged.
    /// </summary>
    void OnBrokeTheLaw(int[] data) {
        LawBreakTypes lawBreakType = (LawBreakTypes)data[0];
        int fee = data[1];
        ChangeMoney(-fee, true, 0, 0);
        // Hearts stop at zero.
        if (_heart > 0)
            Heart--;
        SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.Penalty, 0.3f);
        if (NearPoliceCar != null) {
            NearPoliceCar.GetComponent<PoliceCar>().AgressPolice();
        }
        
        // At zero hearts the cab is forced to stop, and the deceleration coefficient doubles each
        // time.
        if (_heart == 0) {
            // Starting from a coefficient of 1, the first violation at zero hearts makes it 2 and
            // the next makes it 4.
            _vehicle.MovementPreventDecelerateCoef *= 2f;
            _vehicle.MovementPrevented = true;
        }
        
        // A honk violation goes to the generic fine quest only when the honk quest's ProgressQuest
        // returns false. Every other law type always goes to the generic quest.
        bool quest_test = false;
        if (lawBreakType == LawBreakTypes.HonkViolation) {
            quest_test = QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_bughe_mamnue_bezan, 1f, false);
        }
        if (! quest_test)
            QuestManager.Instance.ProgressQuest(QuestTypes._1_bar_jarime_sho, 1f, false);
        if (lawBreakType == LawBreakTypes.RunAwayPolice) {
            QuestManager.Instance.ProgressQuest(QuestTypes._1_bar_az_daste_polis_farar_kon, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_az_daste_polis_farar_kon, 1f, false);
        }
        if (lawBreakType == LawBreakTypes.StopViolation) {
            QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_tavaqofe_mamnue_bokon, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_tavaqofe_mamnue_bokon, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._6_bar_tavaqofe_mamnue_bokon, 1f, false);
        }
    }

    /// <summary>
    /// Bump and Puddle get their own sounds, and the three quests below advance for every obstacle
    /// type. The last group needs a Bump hit while the gas is pressed.
    /// </summary>
    void OnObstacle(Obstacle obs) {
        if (obs.ObstacleType == ObstacleTypes.Bump) {
            SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.Bumpiness);
        }
        if (obs.ObstacleType == ObstacleTypes.Puddle) {
            SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.Puddle);
        }
        QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_bioft_tu_chale, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_bioft_tu_chale, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._6_bar_bioft_tu_chale, 1f, false);
        if (obs.ObstacleType == ObstacleTypes.Bump && _vehicle.IsGasing) {
            QuestManager.Instance.ProgressQuest(QuestTypes._1_bar_az_ruye_soratgir_ba_gaz_rad_sho, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._2_bar_az_ruye_soratgir_ba_gaz_rad_sho, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._2_bar_az_ruye_soratgir_ba_gaz_rad_sho__2, 1f, false);
        }
    }

    /// <summary>
    /// Counts only when the current lineation is a Passer and the gas is pressed.
    /// </summary>
    void OnLineation() {
        if (_vehicle.CurrentInLineation != null && _vehicle.CurrentInLineation.LineationType == LineationTypes.Passer && _vehicle.IsGasing) {
            QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_ba_gaz_az_ruye_khate_aber_piade_rad_sho, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_ba_gaz_az_ruye_khate_aber_piade_rad_sho__2, 1f, false);
        }
    }

    void OnViatorReviledAnswer() {
        SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.ViatorReviledAnswer, 1.5f);
    }

    /// <summary>
    /// Each unsafe maneuver scares one passenger chosen at random from the occupied slots, adds
    /// Unsafe_Reward to the money and angers a nearby police car.
    /// </summary>
    void OnUnsafeDrived() {
        SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.DriveUnsafe);
        
        List<ViatorInfo> frightenedPassengers = new List<ViatorInfo>();
        foreach (ViatorInfo viator in _viatorsList) {
            if (! viator.IsEmpty()) {
                frightenedPassengers.Add(viator);
            }
        }
        
        if (frightenedPassengers.Count > 0) {
            // Random.Range with int arguments excludes the upper bound, so with 3 passengers the
            // index is 0, 1 or 2.
            ViatorInfo frightenedPassenger = frightenedPassengers[UnityEngine.Random.Range(0, frightenedPassengers.Count)];
            if (! frightenedPassenger.IsEmpty()) {
                if (_taxicabEvent != null) {
                    _taxicabEvent(TaxicabEventTypes.ViatorScared, frightenedPassenger);
                }
                SoundManager.Instance.PlaySound_Viator(frightenedPassenger.name, SoundManager.ViatorSoundTypes.DriveUnsafeOrBump, 1f);
                QuestManager.Instance.ProgressQuest(QuestTypes._3_mosafer_ro_betarsun, 1f, false);
                QuestManager.Instance.ProgressQuest(QuestTypes._5_mosafer_ro_betarsun, 1f, false);
                QuestManager.Instance.ProgressQuest(QuestTypes._4_mosafer_ro_betarsun, 1f, false);
                QuestManager.Instance.ProgressQuest(QuestTypes._3_mosafer_ro_betarsun__2, 1f, false);
                QuestManager.Instance.ProgressQuest(QuestTypes._5_mosafer_ro_betarsun__2, 1f, false);
                QuestManager.Instance.ProgressQuest(QuestTypes._4_mosafer_ro_betarsun__2, 1f, false);
                QuestManager.Instance.ProgressQuest(QuestTypes._5_mosafer_ro_betarsun__3, 1f, false);
            }
        }
        // The reward is added whether or not anyone is on board.
        ChangeMoney(Unsafe_Reward, true, 0, 0);
        SoundManager.Instance.PlayFareAudio();
        
        if (NearPoliceCar != null) {
            NearPoliceCar.GetComponent<PoliceCar>().AgressPolice();
        }
        
        if (NearPoliceCar != null)
            QuestManager.Instance.ProgressQuest(QuestTypes._1_bar_joloye_polis_muie_rad_kon, 1f, false);
        
        if (_vehicle.FrontObstacleObj != null) {
            QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_az_chale_muie_rad_kon, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_az_chale_muie_rad_kon, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._8_bar_az_chale_muie_rad_kon, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_az_chale_muie_rad_kon__2, 1f, false);
        }
        
        if (_vehicle.FrontVehicleObj != null && _vehicle.FrontVehicleObj.GetComponent<PoliceCar>() != null) {
            QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_az_mashin_polis_muie_rad_kon, 1f, false);
            QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_az_mashin_polis_muie_rad_kon, 1f, false);
        }

        QuestManager.Instance.ProgressQuest(QuestTypes._2_bar_muie_rad_kon, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_muie_rad_kon, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_muie_rad_kon, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._6_bar_muie_rad_kon, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_muie_rad_kon__2, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._8_bar_muie_rad_kon, 1f, false);
    }

    /// <summary>
    /// The line plays only when the engine starts before the cab has moved one unit.
    /// </summary>
    void OnEngineSingleStartOn() {
        if (_vehicle.Travelled < 1f) {
            SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.StartSingleOn, 0.3f);
        }
    }

    void OnEngineTooLongStart() {
        SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.StartLongNotOn);
    }

    void OnCrossRedLight() {
        SoundManager.Instance.PlaySound_Driver(SoundManager.DriverSoundTypes.RedLightCross);
        QuestManager.Instance.ProgressQuest(QuestTypes._1_bar_cheraq_qermez_rad_kon, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._2_bar_cheraq_qermez_rad_kon, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_cheraq_qermez_rad_kon, 1f, false);
    }
    void OnCrossGreenLight() {
        QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_cheraq_sabz_rad_kon, 1f, false);
    }
    /// <summary>
    /// Pressing the gas or the brake resets the quests that count distance without that pedal;
    /// Update feeds the distance side of those quests.
    /// </summary>
    void OnPressGas() {
        QuestManager.Instance.ResetQuest(QuestTypes._500_metr_bedune_gaz_dadan_dar_yek_dast_boro);
        QuestManager.Instance.ResetQuest(QuestTypes._500_metr_bedune_gaz_dadan_dar_yek_dast_boro__2);
    }
    void OnPressBrake() {
        QuestManager.Instance.ResetQuest(QuestTypes._500_metr_bedune_tormoz_boro);
        QuestManager.Instance.ResetQuest(QuestTypes._700_metr_bedune_tormoz_boro);
        QuestManager.Instance.ResetQuest(QuestTypes._500_metr_bedune_tormoz_dar_yek_dast_boro);
    }
    /// <summary>
    /// Every honk advances the honk quests and resets the no-honk distance quests. Inside a
    /// NoHonking region it also resets the quests that OnEnterNoHonkingRegion advances.
    /// </summary>
    void HonkButtonPressed() {
        QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_bugh_bezan, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_bugh_bezan, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_bugh_bezan_2, 1f, false);
        QuestManager.Instance.ResetQuest(QuestTypes._1000_metr_bedune_bugh_zadan_boro);
        QuestManager.Instance.ResetQuest(QuestTypes._3000_metr_bedune_bugh_zadan_boro);
        if (_vehicle.CurrentInRegion != null && _vehicle.CurrentInRegion.RegionType == RegionTypes.NoHonking) {
            QuestManager.Instance.ResetQuest(QuestTypes._3_bar_bughe_mamnue_nazan);
            QuestManager.Instance.ResetQuest(QuestTypes._3_bar_bughe_mamnue_nazan__2);
            QuestManager.Instance.ResetQuest(QuestTypes._5_bar_bughe_mamnue_nazan);
        }
    }
    /// <summary>
    /// Each entry into a NoHonking region counts once, and a honk inside such a region resets these
    /// counts through HonkButtonPressed.
    /// </summary>
    void OnEnterNoHonkingRegion() {
        QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_bughe_mamnue_nazan, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._3_bar_bughe_mamnue_nazan__2, 1f, false);
        QuestManager.Instance.ProgressQuest(QuestTypes._5_bar_bughe_mamnue_nazan, 1f, false);
    }
}
