/*
 * Simulates one road vehicle, either the player's car or another car, moving rightward along x and
 * changing lanes along y. Each physics step casts lines ahead and behind to find the nearest
 * vehicle or obstacle, and each frame advances an engine state machine (Off, Starting, On, Out)
 * and then moves the car. Speed targets, top speed, braking and lane-change rate all come from
 * wear values in a TechDiagnosisParams object, and driving, braking and accidents wear those
 * values down. Pedal, honk, region and collision inputs change shared flags that Movement reads on
 * the next frame. Outcomes are reported both through the VehicleEvent delegate and through
 * SendMessage calls to sibling components.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class Vehicle : MonoBehaviour 
{
    /// <summary>
    /// Top speed before wear scaling; DefaultSpeedCoef times this gives the cruising target, for
    /// example 0.5 × 20 = 10 units per second.
    /// </summary>
    private const float MAXIMUM_SPEED = 20f;
    private const float BRAKE_POWER = 16f;
    private const float DDGE_SPEED_COEF = 1.2f;
    private const float MAXIMUM_SPARK = 50f;

    /// <summary>
    /// Lengths of the forward and backward linecasts; when nothing is hit, the distance properties
    /// report these values.
    /// </summary>
    private const float CHECK_FRONT_DISTANCE = 50f;
    private const float CHECK_BEHIND_DISTANCE = 25f;

    /// <summary>
    /// Engine start timing in seconds: a start takes at least the first value, plus up to the third
    /// value as spark wear grows, and counts as a single start only if it finishes within the
    /// second.
    /// </summary>
    private const float Engine_Need_Start_Time = 0.5F;
    private const float Engine_Single_Start_Time = 1.75F;
    private const float Engine_Long_Start_Time = 5.5F;

    public VehicleTypes VehicleType = VehicleTypes.Player;

    /// <summary>
    /// Cruising speed before wear scaling, set once in Awake.
    /// </summary>
    private float _rawDefaultSpeed = 0f;
    /// <summary>
    /// Freeze counter: while above zero, Movement and honking do nothing.
    /// </summary>
    private int _allowMovementSign = 0;

    private float _travelled;
    private float _initX;

    public string VehcileName = string.Empty;

    public float Acceleration = 2f;
    public float Deceleration = 2f;
    public float OutDecelerationCoef = 8f;

    public VehicleEngineStates InitEngineState = VehicleEngineStates.Off;

    public float DefaultSpeedCoef = 0.5f;

    public float ToughBrakeSpeed = 4f;

    public float MovementPreventDecelerateCoef = 2f;

    public TechDiagInitialValues DiagInitialValuesPercent = new TechDiagInitialValues(30f);
    private TechDiagnosisParams _techDiagParams;

    /// <summary>
    /// Wear subtracted from the diagnosis values per unit of distance moved; bodyConsume is only
    /// used as a fixed amount per accident.
    /// </summary>
    class TechDiagConsumeRates
    {
        public float engineConsume = 0.6f;
        public float sparkConsume = 1f;
        public float lentConsume = 10f;
        public float tireConsume = 0.75f;
        public float bodyConsume = 7f;

        public TechDiagConsumeRates()
        {

        }

        /// <summary>
        /// Multiplies four of the rates by num; bodyConsume is not scaled, so accident body damage
        /// keeps its full amount after any call.
        /// </summary>
        public void MinimRtaes(float num)
        {
            engineConsume *= num;
            sparkConsume *= num;
            lentConsume *= num;
            tireConsume *= num;
        }
    }

    private TechDiagConsumeRates _techConsumeRates = new TechDiagConsumeRates();

    private float _currentSpeed;

    /// <summary>
    /// Y position where the current lane change began; progress is measured against it.
    /// </summary>
    private float _dodgeBeginPos;

    private bool _isBraking;
    private bool _isGasing;

    /// <summary>
    /// Lane-change direction; zero means no lane change in progress, and the value is multiplied
    /// into the vertical speed.
    /// </summary>
    private int _dodgeDir;

    /// <summary>
    /// A lane change that begins with a vehicle or obstacle closer than this counts as unsafe
    /// driving.
    /// </summary>
    private const float Driving_Unsafe_Distance = 1.8f;

    private GameObject _frontVehicleObj;
    private GameObject _behindeVehicleObj;

    /// <summary>
    /// Makes sure the halfway lane-change step runs only once per change; it is reset when the
    /// change ends.
    /// </summary>
    private bool _allowDodgingEvent = true;

    private float _frontVehicleDistance = CHECK_FRONT_DISTANCE;
    private float _behindDistance = CHECK_BEHIND_DISTANCE;

    /// <summary>
    /// Starts true so a car created standing still does not report a stop until it has moved once.
    /// </summary>
    private bool _stopDoneOnce = true;

    /// <summary>
    /// While true, releasing the brake is ignored.
    /// </summary>
    private bool _needHoldOnBrakePedal = false;

    private Transform _tr;
    private Collider2D _collider2D;

    /// <summary>
    /// Set only when the forward linecast hits an obstacle before it hits any vehicle.
    /// </summary>
    private float _frontObstacleDistance = CHECK_FRONT_DISTANCE;

    private GameObject _frontObstacleObj;

    private Region _currentInRegion = null;
    private Lineation _currentInLineation = null;

    protected bool _isHonking = false;

    private bool _driveIsUnsafe = false;

    public GameObject[] HealthConditionObjs;
    public Collider2D[] HealthConditionColls;

    public AudioSource EngineSound;
    public AudioSource HonkSound;
    public AudioSource BrakeSound;

    private float _lastEngineSoundVolume;

    /// <summary>
    /// Spark reserve that drains while the engine runs; when it falls below zero the engine conks
    /// out.
    /// </summary>
    private float _currentSpark;

    private float _defaultSpeed;
    /// <summary>
    /// Wear-scaled cruising speed, updated each frame that Movement passes its early returns.
    /// </summary>
    public float DefaultSpeed
    {
        get { return _defaultSpeed; }
    }
    private float _maximumSpeed;
    public float MaximumSpeed
    {
        get { return _maximumSpeed; }
    }

    public float CurrentSpeed
    {
        get { return _currentSpeed; }
    }

    public float FrontVehicleDistance
    {
        get { return _frontVehicleDistance; }
    }

    public GameObject FrontVehicleObj
    {
        get { return _frontVehicleObj; }
    }

    public float BehindDistance
    {
        get { return _behindDistance; }
    }

    public GameObject BehindVehicleObj
    {
        get { return _behindeVehicleObj; }
    }

    public float FrontObstacleDistance
    {
        get { return _frontObstacleDistance; }
    }

    public GameObject FrontObstacleObj
    {
        get { return _frontObstacleObj; }
    }

    public bool IsGasing
    {
        get { return _isGasing; }
    }

    public bool IsBraking
    {
        get { return _isBraking; }
    }

    /// <summary>
    /// True when neither pedal is held.
    /// </summary>
    public bool IsGoing
    {
        get { return !_isGasing && !_isBraking; }
    }

    public float Travelled
    {
        get { return _travelled; }
    }

    public int AllowMovementSign
    {
        get
        {
            return _allowMovementSign;
        }
        set
        {
            int lastSign = _allowMovementSign;
            _allowMovementSign = value;

            // Any value above zero freezes Movement and honking. In the tutorial only the exact
            // steps from 0 to 1 and back to 0 mute and restore the engine. Raising the sign past 1
            // and lowering it back to 1 keeps the first saved volume.
            if (this.IsTutorial)
            {
                if (_allowMovementSign == 1 && lastSign == 0)
                {
                    _lastEngineSoundVolume = this.EngineSound.volume;
                    this.EngineSound.volume = 0f;
                    this.ModelAnimator.enabled = false;
                }

                if (_allowMovementSign == 0)
                {
                    this.EngineSound.volume = _lastEngineSoundVolume;
                    this.ModelAnimator.enabled = true;
                }
            }
        }
    }

    public VehicleEngineStates CurrentEngineState
    {
        get { return _currentEngineState; }
    }

    public Region CurrentInRegion
    {
        get { return _currentInRegion; }
    }

    public Lineation CurrentInLineation
    {
        get { return _currentInLineation; }
    }

    #region Enent

    public delegate void VehicleEventDel(VehicleEventTypes eventType, object eventData = null);

    public event VehicleEventDel VehicleEvent;

    #endregion

    #region animation

    public Animator ModelAnimator;

    public float MoveAnimSpeedCoeff = 0.2f;

    private Transform _brakeLineTr;

    private Material _brakeLineEffectMat;

    public GameObject BrakeLinePrefab;
    public GameObject BrakeSmokePrefab;

    private bool _isInToughBrake = false;

    #endregion

    /// <summary>
    /// Builds diagnosis values from DiagInitialValuesPercent by passing its five values, in the
    /// same order, twice. Awake uses this for tutorial and non-player cars.
    /// </summary>
    public TechDiagnosisParams MakeTechDiagParams()
    {
        TechDiagInitialValues initial = this.DiagInitialValuesPercent;

        TechDiagnosisParams diagParams = new TechDiagnosisParams(
          initial.engine,
          initial.spark,
          initial.lent,
          initial.tire,
          initial.body,
          initial.engine,
          initial.spark,
          initial.lent,
          initial.tire,
          initial.body
        );

        return diagParams;
    }

    /// <summary>
    /// Prepares the diagnosis values and wear rates before any Start runs. Only a non-tutorial
    /// player car takes its values from the current taxi of the Chauffeur singleton and keeps wear
    /// rates at 1% of the defaults. Every other car gets zeroed rates, so driving never wears it
    /// down.
    /// </summary>
    void Awake()
    {
        _tr = transform;

        _rawDefaultSpeed = DefaultSpeedCoef * MAXIMUM_SPEED;

        if(!this.IsTutorial && this.VehicleType == VehicleTypes.Player)
        {
            _techDiagParams = Chauffeur.Instance.CurrentTaxi.TechDiagnosis;
        }
        else
        {
            _techDiagParams = MakeTechDiagParams();
        }

        if (!this.IsTutorial)
        {
            if (this.VehicleType == VehicleTypes.Player)
            {
                this._techConsumeRates.MinimRtaes(0.01f);
            }
            else
            {
                this._techConsumeRates.MinimRtaes(0);
            }
        }
        else
        {
            this._techConsumeRates.MinimRtaes(0);
        }
    }

    /// <summary>
    /// Applies the initial engine state. A car that starts with its engine On gets a full spark
    /// reserve right away, so it does not conk out on its first frame. Then the model and its
    /// colliders are enlarged.
    /// </summary>
    void Start()
    {
        this._currentEngineState = InitEngineState;

        if(this.InitEngineState == VehicleEngineStates.Off)
        {
            this.SetAnimParamInt("EngineParam", 0);
        }

        if(this.InitEngineState == VehicleEngineStates.On)
        {
            this.SetAnimParamInt("EngineParam", 1);
            this.SetAnimTrigger("Move");
            ReinforceSpark();
        }

        // Starting x position; Travelled is measured from here.
        _initX = _tr.position.x;

        // Must run before FixedUpdate, because it chooses the _collider2D that the linecasts start
        // from.
        this.FitHealthConditionBody();

        //model放大
        {
            Vector3 ls = this.ModelAnimator.transform.localScale;
            this.ModelAnimator.transform.localScale = new Vector3(ls.x * Car_Scale, ls.y * Car_Scale, ls.z);

            //model下移
            {
                Vector3 lp = this.ModelAnimator.transform.localPosition;
                lp.y -= 0.05f;
                this.ModelAnimator.transform.localPosition = lp;

                //碰撞体放大
                foreach (Collider2D collider in this.HealthConditionColls)
                {
                    BoxCollider2D boxCollider = collider as BoxCollider2D;
                    Vector2 cs = boxCollider.size;
                    cs.x = cs.x * Car_Scale;
                    boxCollider.size = cs;
                }
            }
        }
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Scans ahead and behind each physics step. Each scan starts 0.1 beyond the edge of the active
    /// collider so it does not hit this car. Ahead, the first hit that is a vehicle or an obstacle
    /// ends the scan, so an obstacle in front of a vehicle leaves the vehicle fields at their reset
    /// values, and the reverse is also true.
    /// </summary>
    void FixedUpdate()
    {
        Vector2 begin;


        //check front vehicle distance
        begin = new Vector2(this._collider2D.bounds.max.x + 0.1f, this._tr.position.y);
        RaycastHit2D[] allFrontCollision = Physics2D.LinecastAll(begin, begin + new Vector2(CHECK_FRONT_DISTANCE, 0f));
        _frontVehicleObj = null;
        _frontVehicleDistance = CHECK_FRONT_DISTANCE;

        _frontObstacleObj = null;
        _frontObstacleDistance = CHECK_FRONT_DISTANCE;

        foreach (RaycastHit2D hit in allFrontCollision)
        {
            if (hit.collider.GetComponent<Vehicle>() != null)
            {
                _frontVehicleObj = hit.collider.gameObject;
                _frontVehicleDistance = hit.distance;

                break;
            }

            Obstacle obstacle = hit.collider.GetComponent<Obstacle>();
            if (obstacle != null)
            {
                _frontObstacleObj = hit.collider.gameObject;
                _frontObstacleDistance = hit.distance;

                break;
            }
        }

        //check behind vehicle distance
        begin = new Vector2(this._collider2D.bounds.min.x - 0.1f, this._tr.position.y);
        allFrontCollision = Physics2D.LinecastAll(begin, begin + new Vector2(-CHECK_BEHIND_DISTANCE, 0f));
        _behindeVehicleObj = null;
        _behindDistance = CHECK_BEHIND_DISTANCE;

        foreach (RaycastHit2D hit in allFrontCollision)
        {
            if (hit.collider.GetComponent<Vehicle>() != null)
            {
                _behindeVehicleObj = hit.collider.gameObject;
                _behindDistance = hit.distance;

                break;
            }
        }

    }

    /// <summary>
    /// While Starting, advances the start timer and turns the engine on once the needed time has
    /// passed. Movement then runs every frame.
    /// </summary>
    void Update()
    {
        if(_currentEngineState == VehicleEngineStates.Starting)
        {
            this._engineStartingTimer += Time.deltaTime;

            if(!this._engineStartTooLongTriggered && this._engineStartingTimer > Engine_Single_Start_Time)
            {
                this._engineStartTooLongTriggered = true;

                this.SendMessage("OnEngineTooLongStart", SendMessageOptions.DontRequireReceiver);
            }

            // Needed start time grows as SparkFactor drops. At 1.0 it is 0.5 s, a single start. At
            // 0.7 it is 0.5 + 0.3 × 5.5 = 2.15 s, so the too-long message fires at 1.75 s and the
            // start is not single.
            float timerToStart = Engine_Need_Start_Time + ( 1 - this._techDiagParams.SparkFactor) * Engine_Long_Start_Time;

            if(this._engineStartingTimer >= timerToStart)
            {
                bool singleStart = this._engineStartingTimer <= Engine_Single_Start_Time;
                this._engineStartingTimer = 0;

                this.TurnEngineOn(singleStart);
            }
        }

        Movement();
    }

    /// <summary>
    /// Setting this clears both pedal flags. While it is set, an engine that is On coasts down to
    /// zero instead of following the pedals.
    /// </summary>
    private bool _movementPrevented = false;
    public bool MovementPrevented
    {
        get
        {
            return this._movementPrevented;
        }
        set
        {
            _movementPrevented = value;
            _isBraking = false;
            _isGasing = false;
        }
    }

    /// <summary>
    /// Computes this frame's speed from engine state, pedals, wear and lane change, then moves the
    /// transform and subtracts wear by the distance moved. Frozen cars and cars with the engine Off
    /// do not move at all.
    /// </summary>
    void Movement()
    {
        if (_allowMovementSign > 0)
        {
            return;
        }

        if (_currentEngineState == VehicleEngineStates.Off)
        {
            return;
        }

        float deltaT = Time.deltaTime;

        float speedNow = _currentSpeed;

        // Wear scales both targets. With a speed coefficient of 0.7, the cruising target is 10 ×
        // 0.7 = 7 and the top speed is 20 × 0.7 = 14.
        float speedNeed = _rawDefaultSpeed * CalculateSpeedCoef();

        float maximumSpeed = MAXIMUM_SPEED * CalculateSpeedCoef();

        float dodgeCoef = DDGE_SPEED_COEF * CalculateDodgeCoef();

        float brakeCoef = BRAKE_POWER * CalculateBrakeCoef();

        this._defaultSpeed = speedNeed;
        this._maximumSpeed = maximumSpeed;

        if (this.EngineSound != null)
        {
            // Engine pitch follows speed relative to the cruising target, with a floor of 0.3.
            float pitch = _currentSpeed / _defaultSpeed;
            if(pitch < 0.3f)
            {
                pitch = 0.3f;
            }

            this.EngineSound.pitch = pitch;
        }

        if(_currentEngineState == VehicleEngineStates.On)
        {
            if(!_movementPrevented)
            {
                if (_isBraking)
                {
                    // Speed is held during a lane change, so braking only takes effect once the
                    // change is done.
                    if (!IsDodging())
                    {
                        speedNow -= brakeCoef * deltaT;
                    }
                    if (speedNow < 0)
                    {
                        speedNow = 0;
                    }

                    float moved = speedNow * deltaT;

                    // Brake and tire wear grow with distance covered while braking; a tough brake
                    // wears the brake five times as fast.
                    _techDiagParams.Lent -= moved * _techConsumeRates.lentConsume * (_isInToughBrake ? 5 : 1);
                    _techDiagParams.Tire -= moved * _techConsumeRates.tireConsume * 2;
                }
                else if (_isGasing)
                {
                    if (speedNow < maximumSpeed)
                    {
                        speedNow += Acceleration * deltaT;
                        if (speedNow > maximumSpeed)
                        {
                            speedNow = maximumSpeed;
                        }
                    }
                }
                else
                {
                    if (speedNow > speedNeed)
                    {
                        if (!IsDodging())
                        {
                            speedNow -= Deceleration * deltaT;
                        }
                        if (speedNow < speedNeed)
                        {
                            speedNow = speedNeed;
                        }
                    }
                    if (speedNow < speedNeed)
                    {
                        speedNow += Acceleration * deltaT;
                        if (speedNow > speedNeed)
                        {
                            speedNow = speedNeed;
                        }
                    }
                }

                float sparkFactor = _techDiagParams.SparkFactor;
                // The spark reserve drains at (1 − SparkFactor) per second. For example, with a
                // reserve of 50 and a SparkFactor of 0.9, it lasts 500 s.
                _currentSpark -= (1 - sparkFactor) * deltaT;
                if(_currentSpark < 0)
                {
                    _currentSpark = 0;

                    this.ConkEngineOut();
                }
            }
            else
            {
                // Movement is blocked: decelerate at MovementPreventDecelerateCoef times
                // Deceleration, which is 2 × 2 = 4 per second with the defaults.
                if (!IsDodging())
                {
                    speedNow -= this.MovementPreventDecelerateCoef * Deceleration * deltaT;
                    if (speedNow < 0)
                    {
                        speedNow = 0;
                    }
                }
            }

            //-----检测是否停止
            if(this.IsStopped())
            {
                // StoppedDone runs only on the first stopped frame after the car has been moving.
                if(!_stopDoneOnce)
                {
                    _stopDoneOnce = true;
                    this.StoppedDone();
                }
            }
            else
            {
                _stopDoneOnce = false;
            }
        }

        // After the engine conks out, the car slows at OutDecelerationCoef × Deceleration (16 per
        // second by default). On reaching zero it turns the engine Off and marks the stop as
        // already handled.
        if(_currentEngineState == VehicleEngineStates.Out && !IsDodging())
        {
            speedNow -= this.OutDecelerationCoef * Deceleration * deltaT;

            if(speedNow < 0)
            {
                speedNow = 0;
                _stopDoneOnce = true;

                this.TurnEngineOff();
            }
        }
            

        //-----躲闪
        if(IsDodging())
        {
            // Vertical distance covered so far. The lane step is moved at 0.685, half of the 1.37
            // full lane offset, and the change ends at 1.37.
            float ydis = Mathf.Abs(_tr.position.y - _dodgeBeginPos);

            if(_allowDodgingEvent && ydis > 0.685f)
            {
                _allowDodgingEvent = false;

                //-----换线
                SortedObject sortedObj = this.GetComponent<SortedObject>();

                // Moves the car into the neighbouring line; _dodgeDir supplies the direction.
                sortedObj.SetLineStep(sortedObj.LineStep + _dodgeDir, false);
              

                if(_driveIsUnsafe)
                {
                    if (VehicleEvent != null)
                    {
                        VehicleEvent(VehicleEventTypes.DrivingUnsafe);
                    }

                    this.SendMessage("OnUnsafeDrived", SendMessageOptions.DontRequireReceiver);
                }
            }

            if (ydis >= 1.37f)
            {
                _allowDodgingEvent = true;
                this.FinishDodge();
            }
        }

        // A nonzero forced speed replaces the computed speed until PressBrakePedal clears it.
        if(_forceSpeed != 0)
        {
            speedNow = _forceSpeed;
        }

        // Vertical speed is horizontal speed times the tire-scaled lane-change coefficient, so a
        // stopped car cannot finish a lane change.
        Vector3 deltaPos = new Vector3(speedNow, (speedNow * dodgeCoef) * _dodgeDir, 0) * deltaT;

        _tr.position += deltaPos;

        _currentSpeed = speedNow;

        this._travelled = _tr.position.x - _initX;

        // Wear uses the full step length, so the vertical lane-change movement wears the car as
        // well.
        float dis = deltaPos.magnitude;
        _techDiagParams.Engine -= dis * _techConsumeRates.engineConsume;
        _techDiagParams.Tire -= dis * _techConsumeRates.tireConsume;
        _techDiagParams.Spark -= dis * _techConsumeRates.sparkConsume;

        SetAnimSpeed("MoveSpeedFactor", _currentSpeed * MoveAnimSpeedCoeff);

        //-----刹车线缩放
        if(this._isInToughBrake && this._brakeLineTr != null)
        {
            // Skid line length is the distance the car has moved past the line's origin plus 0.5.
            // The texture tiling grows together with the scale so the pattern repeats instead of
            // stretching.
            float s = _tr.position.x - _brakeLineTr.position.x + 0.5f;


            Vector3 bsc = _brakeLineTr.localScale;
            bsc.x = 1 + s;
            _brakeLineTr.localScale = bsc;

            Vector2 mains = _brakeLineEffectMat.mainTextureScale;
            mains.x = 1 + s;
            _brakeLineEffectMat.mainTextureScale = mains;

            _brakeLineDistance = s;
        }
    }

    /// <summary>
    /// Runs once when the car comes to a stop. A stop inside a NoStopping region is penalised only
    /// once per region, tracked through _lastPanlizedRegion. Any skid line starts fading.
    /// </summary>
    private void StoppedDone()
    {
        if (this._currentInRegion != null && this._currentInRegion.RegionType == RegionTypes.NoStopping && this._lastPanlizedRegion != this._currentInRegion)
        {
            this._lastPanlizedRegion = this._currentInRegion;

            this.SendMessage("OnStoppedDone", true, SendMessageOptions.DontRequireReceiver);

            if (this.VehicleEvent != null)
            {
                this.VehicleEvent(VehicleEventTypes.StopViolation);
            }
            BrokeTheLaw(_currentInRegion.Penalty, LawBreakTypes.StopViolation);
        }
        else
        {
            this.SendMessage("OnStoppedDone", false, SendMessageOptions.DontRequireReceiver);
        }

        if(!_isInToughBrake)
        {
            this.SetAnimParamInt("StayParam", 1);
        }

        this.KillBrakeLineEffect();
    }

    /// <summary>
    /// Applies fixed wear for a collision, each amount a multiple of the scaled rates. The car
    /// model and collider are then switched to match the new health condition.
    /// </summary>
    private void DoAccident(GameObject otherVehicle)
    {
        if (this.VehicleEvent != null)
        {
            this.VehicleEvent(VehicleEventTypes.Accident);
        }

        _techDiagParams.Body -= _techConsumeRates.bodyConsume;
        _techDiagParams.Tire -= _techConsumeRates.tireConsume * 80f;
        _techDiagParams.Engine -= _techConsumeRates.engineConsume * 190f;
        _techDiagParams.Spark -= _techConsumeRates.sparkConsume * 180f;
        _techDiagParams.Lent -= _techConsumeRates.lentConsume * 30f;

        FitHealthConditionBody();

        this.PlayVehicleSound("Accident");

        this.SendMessage("OnAccident", otherVehicle, SendMessageOptions.DontRequireReceiver);
			this.PlayAnimState("accident");
        if(EngineSound != null)
        EngineSound.pitch = 0.3f;
    }

    /// <summary>
    /// Seconds spent in the Starting state.
    /// </summary>
    private float _engineStartingTimer = -1;

    private bool _engineStartTooLongTriggered = false;

    /// <summary>
    /// Refills the spark reserve to MAXIMUM_SPARK scaled by SparkMaxPercent, so worn parts give a
    /// smaller reserve.
    /// </summary>
    void ReinforceSpark()
    {
        _currentSpark = MAXIMUM_SPARK * _techDiagParams.SparkMaxPercent;
    }

    private VehicleEngineStates _currentEngineState = VehicleEngineStates.Off;

    void ChangeEngineState(VehicleEngineStates newState)
    {
        if (newState == _currentEngineState)
        {
            return;
        }

        _currentEngineState = newState;
    }

    /// <summary>
    /// Plays or stops an AudioSource found under the child SoundsObj, in the child named
    /// soundObjName. A missing child or an empty group does nothing. Groups without "Start" in the
    /// name pick a random source on every call, whether playing or stopping.
    /// </summary>
    public void PlayVehicleSound(string soundObjName, float delay = 0, bool stop = false)
    {
        var soundObjsRoot = _tr.FindChild("SoundsObj");
        if (soundObjsRoot == null)
        {
            return;
        }

        var soundObj = soundObjsRoot.FindChild(soundObjName);
        if(soundObj == null)
        {
            return;
        }

        List<AudioSource> sounds = new List<AudioSource>();
        soundObj.GetComponents<AudioSource>(sounds);
        if (sounds.Count > 0)
        {
            // For "Start" sounds the random source is picked once and reused, so a later stop call
            // reaches the source that was started; a group with fewer sources wraps the index.
            if (soundObj.name.Contains("Start"))
            {
                if (this._startSoundIndex == -1)
                {
                    this._startSoundIndex = UnityEngine.Random.Range(0, sounds.Count);
                }

                AudioSource startSound = sounds[this._startSoundIndex % sounds.Count];

                if (!stop)
                {
                    startSound.PlayDelayed(delay);
                }
                else
                {
                    startSound.Stop();
                }
            }
            else
            {
                var randomIndex = UnityEngine.Random.Range(0, sounds.Count);

                AudioSource sound = sounds[randomIndex];

                if (!stop)
                {
                    sound.PlayDelayed(delay);
                }
                else
                {
                    sound.Stop();
                }
            }
               
        }
    }

    void PlayEngineSound(float delay, bool stop)
    {
        if (this.EngineSound == null)
            return;

        if (stop)
        {
            this.EngineSound.Stop();
        }
        else
        {
            this.EngineSound.PlayDelayed(delay);
        }
    }

    /// <summary>
    /// If no HonkSound is assigned, the horn is played and stopped through the SoundManager
    /// singleton instead.
    /// </summary>
    void PlayHonkSound(float delay, bool stop)
    {
        if (this.HonkSound == null)
        {
            if (!stop)
            {
                SoundManager.Instance.PlaySound_Horn(delay);
            }
            else
            {
                SoundManager.Instance.StopSound_Horn();
            }
        }
        else
        {
            if (!stop)
            {
                this.HonkSound.PlayDelayed(delay);
            }
            else
            {
                this.HonkSound.Stop();
            }
        }
    }

    void PlayBrakeSound(float delay, bool stop)
    {
        if (this.BrakeSound == null)
            return;

        if (!stop)
        {
            this.BrakeSound.PlayDelayed(delay);
        }
        else
        {
            this.BrakeSound.Stop();
        }
    }

    private int _startSoundIndex = -1;

    /// <summary>
    /// cancel false moves any state except On into Starting and resets the start timer, so Update
    /// finishes the start. cancel true has effect only during Starting and returns the engine to
    /// Off.
    /// </summary>
    public void DoEngineStart(bool cancel)
    {
        if(this._currentEngineState == VehicleEngineStates.On)
        {
            return;
        }

        if(!cancel)
        {
            this.SetAnimParamInt("EngineParam", 1);

            this.ChangeEngineState(VehicleEngineStates.Starting);

            this.PlayVehicleSound("EngineStarting");
            _engineStartingTimer = 0;
            _engineStartTooLongTriggered = false;

            if (this.VehicleEvent != null)
            {
                this.VehicleEvent(VehicleEventTypes.EngineStarted);
            }
        }
        else
        {
            if(_currentEngineState == VehicleEngineStates.Starting)
            {
                _engineStartingTimer = -1;

                this.SetAnimParamInt("EngineParam", 2);

                this.ChangeEngineState(VehicleEngineStates.Off);

                this.PlayVehicleSound("EngineStarting", 0, true);

                this.CancelInvoke("TurnEngineOn");
            }
        }
    }

    /// <summary>
    /// Called from Update when the start timer completes. It stops the starting sound, plays the
    /// engine sound after the minimum start time and refills the spark reserve.
    /// </summary>
    private void TurnEngineOn(bool singleStart)
    {
        this.ChangeEngineState(VehicleEngineStates.On);

        this.SetAnimTrigger("Move");

        this.PlayVehicleSound("EngineStarting", 0, true);
        this.PlayVehicleSound("EngineStartOn");

        this.PlayEngineSound(Engine_Need_Start_Time, false);

        ReinforceSpark();

        if(this.VehicleEvent != null)
        {
            this.VehicleEvent(VehicleEventTypes.EngineTurnedOn);
        }

        if(singleStart)
        {
            this.SendMessage("OnEngineSingleStartOn", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// With onlySound true, only the animation parameter and the engine sound change; the engine
    /// state and the event stay as they are.
    /// </summary>
    private void TurnEngineOff(bool onlySound = false)
    {
        this.SetAnimParamInt("EngineParam", 3);

        this.PlayEngineSound(Engine_Need_Start_Time, true);
        if (onlySound) return;

        this.ChangeEngineState(VehicleEngineStates.Off);

        if (this.VehicleEvent != null)
        {
            this.VehicleEvent(VehicleEventTypes.EngineTurnedOff);
        }
    }

    /// <summary>
    /// Sets the Out state; Movement then slows the car and turns the engine Off once it stops.
    /// </summary>
    private void ConkEngineOut()
    {
        this.ChangeEngineState(VehicleEngineStates.Out);

        if(this.VehicleEvent != null)
        {
            this.VehicleEvent(VehicleEventTypes.EngineConkedOut);
        }

        this.PlayEngineSound(0, true);
        this.PlayVehicleSound("EngineConkOut");
    }

    /// <summary>
    /// Computes the cruising target directly instead of reading _defaultSpeed, which holds the
    /// value from the last Movement frame.
    /// </summary>
    public void ForceToDefaultSpeed()
    {
        float t_rawDefaultSpeed = DefaultSpeedCoef * MAXIMUM_SPEED;
        float speedNeed = t_rawDefaultSpeed * CalculateSpeedCoef();

        _currentSpeed = speedNeed;
    }

    //-----Gasing
    private float _forceSpeed = 0f;
    public void ForceSpeed(float speed)
    {
        _forceSpeed = speed;
    }

    /// <summary>
    /// Ignored while braking. The Gas animation plays only when the car is already at or above the
    /// cruising speed.
    /// </summary>
    public void PressGasPedal(bool press)
    {
        if (press && _isBraking)
        {
            return;
        }
        if (press == _isGasing)
        {
            return;
        }

        this._isGasing = press;

        if (press && this._currentSpeed >= _defaultSpeed)
        {
            this.SetAnimTrigger("Gas");
        }

        this.SendMessage("OnPressGas", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Run 0.2 s after a tough brake starts. The smoke is removed after 0.5 s. The skid line is
    /// spawned only when no lane change is in progress, offset by the prefab's own position. Its
    /// material is set to opaque white with unit tiling so Movement can stretch it.
    /// </summary>
    private void ShowBrakeEffetcs()
    {
        if (this.BrakeSmokePrefab != null)
        {
            var posOffset = new Vector3(-0.5f, -0.2f, -0.5f);
            UnityEngine.GameObject smokeObj = UnityEngine.GameObject.Instantiate(this.BrakeSmokePrefab, _tr.position + posOffset, this.BrakeSmokePrefab.transform.rotation);
            UnityEngine.GameObject.Destroy(smokeObj, 0.5f);
        }

        if (!IsDodging() && this.BrakeLinePrefab != null)
        {
            Transform brakeLinePrefabTr = this.BrakeLinePrefab.transform;

            var lineObj = UnityEngine.GameObject.Instantiate(this.BrakeLinePrefab, _tr.position + brakeLinePrefabTr.position, brakeLinePrefabTr.rotation);

            this._brakeLineDistance = 0f;
            _brakeLineTr = lineObj.transform;

            _brakeLineEffectMat = _brakeLineTr.FindChild("Line").GetComponent<MeshRenderer>().material;
            _brakeLineEffectMat.color = new Color(1f, 1f, 1f, 1f);
            _brakeLineEffectMat.mainTextureScale = new Vector2(1f, 1f);

        }
    }

    /// <summary>
    /// Fades the skid line out over 3 s after a 3 s delay and destroys it just after the fade ends.
    /// </summary>
    private void KillBrakeLineEffect()
    {
        if (this._brakeLineTr == null)
        {
            return;
        }

        _brakeLineEffectMat.DOFade(0f, 3f).SetDelay(3f);
        UnityEngine.GameObject.Destroy(_brakeLineTr.gameObject, 3f * 2 + 0.1f);
    }

    /// <summary>
    /// While hold is set, a brake release is ignored; clearing it releases the brake right away.
    /// </summary>
    public void NeedHoldBrakePedal(bool hold)
    {
        if(hold)
        {
            this._needHoldOnBrakePedal = true;
        }
        else
        {
            this._needHoldOnBrakePedal = false;
            this.PressBrakePedal(false);
        }
    }

    //-----Braking
    public void PressBrakePedal(bool press)
    {
        // A release is ignored while the brake must be held down.
        if (!press && this._needHoldOnBrakePedal)
        {
            return;
        }

        // Braking cannot change during a lane change at speeds below 1.
        if(IsDodging() && _currentSpeed < 1)
        {
            return;
        }

        if (press == _isBraking)
        {
            return;
        }

        // Braking clears any forced speed and the gas pedal.
        _forceSpeed = 0f;
        _isGasing = false;
        _isBraking = press;
        if (press)
        {
            //---刹车线
            if(this._currentSpeed > this.ToughBrakeSpeed)
            {
                this.PlayBrakeSound(0, false);
                    
                this._isInToughBrake = true;
                this.SetAnimTrigger("Brake");

                this._brakeLineTr = null;
                this.Invoke("ShowBrakeEffetcs", 0.2f);
            }
            else
            {
                this.PlayAnimState("stay", true);
            }
        }
        else
        {
            if(this._isInToughBrake)
            {
                PlayBrakeSound(0, true);
                this._isInToughBrake = false;
                this.SetAnimTrigger("Unbrake");
            }
            else
            {
                this.SetAnimParamInt("StayParam", 2);
            }

            // A skid line not yet spawned is not spawned after the release.
            this.CancelInvoke("ShowBrakeEffetcs");
            this.KillBrakeLineEffect();
        }

        this.SendMessage("OnPressBrake", SendMessageOptions.DontRequireReceiver);
    }

    //-----Dodging
    public void DoDodge(int dir)
    {
        this.BeginDodge(dir);
    }

    /// <summary>
    /// A lane change is refused when the car is slow, the engine is Off, a tough brake is active,
    /// the car is stopped, a change is already in progress, or the change would cross the y limits
    /// checked here. Whether the change is unsafe is decided now from the latest scan distances.
    /// </summary>
    private void BeginDodge(int dir)
    {
        if(_currentSpeed < 1)
        {
            return;
        }

        if(_currentEngineState == VehicleEngineStates.Off)
        {
            return;
        }

        if(_isInToughBrake)
        {
            return;
        }

        if(IsStopped())
        {
            return;
        }

        if (IsDodging())
        {
            return;
        }

        if (dir < 0 && (_tr.position.y - 1.233f) < -5.114f)
        {
            return;
        }

        if (dir > 0 && (_tr.position.y + 1.233f) > 0.194f)
        {
            return;
        }

        _dodgeDir = dir;

        _dodgeBeginPos = _tr.position.y;

        _driveIsUnsafe = _frontVehicleDistance < Driving_Unsafe_Distance || _frontObstacleDistance < Driving_Unsafe_Distance;
    }

    /// <summary>
    /// Snaps y to exactly one lane offset from the start so frame-step overshoot does not build up,
    /// then ends the lane change.
    /// </summary>
    private void FinishDodge()
    {
        Vector3 newPos = new Vector3(_tr.position.x, _dodgeBeginPos + _dodgeDir * 1.37f, _tr.position.z);
        _tr.position = newPos;

        _dodgeBeginPos = 0f;

        _dodgeDir = 0;
    }

    public bool IsDodging()
    {
        return (_dodgeDir != 0);
    }

    /// <summary>
    /// Speeds below 0.03 count as stopped.
    /// </summary>
    public bool IsStopped()
    {
        return this._currentSpeed < 0.03f;
    }

    //-----Honking
    public void PressHonkButton(bool press)
    {
        // Honking is ignored while the car is frozen, and repeated presses are filtered out. Each
        // new press inside a NoHonking region is a violation.
        if (_allowMovementSign > 0)
        {
            return;
        }

        if (press == _isHonking)
        {
            return;
        }

        if (press)
        {
            this._isHonking = true;

            if(this._currentInRegion != null && this._currentInRegion.RegionType == RegionTypes.NoHonking)
            {
                if (VehicleEvent != null)
                {
                    VehicleEvent(VehicleEventTypes.HonkViolation);
                }

                this.BrokeTheLaw(_currentInRegion.Penalty, LawBreakTypes.HonkViolation);
            }

            this.PlayHonkSound(0f, false);
            this.SendMessage("HonkButtonPressed", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            this._isHonking = false;

            this.PlayHonkSound(0f, true);
        }
    }

    public bool IsHonking()
    {
        return _isHonking;
    }

    /// <summary>
    /// Any trigger contact with another Vehicle counts as an accident.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {

        Vehicle v = other.GetComponent<Vehicle>();
        if (v != null)
        {
            this.DoAccident(v.gameObject);

            return;
        }
    }

    public void DoViatorReviled(bool withHonk)
    {
        if (this.VehicleEvent != null)
        {
            this.VehicleEvent(VehicleEventTypes.ViatorReviled);
        }

        this.SendMessage("OnViatorReviledAnswer", SendMessageOptions.DontRequireReceiver);
    }

    public void DoObstacle(Obstacle obs)
    {
        this.SendMessage("OnObstacle", obs, SendMessageOptions.DontRequireReceiver);

        this.SetAnimTrigger("Bump");
    }

    /// <summary>
    /// Entering stores the region. Leaving any region clears the stored one. Entering a RedLight
    /// region is always penalised at once.
    /// </summary>
    public void DoRegion(Region region, bool enter)
    {
        this._currentInRegion = enter ? region : null;

        VehicleEventTypes eventType = VehicleEventTypes.None;
        if (region.RegionType == RegionTypes.NoStopping)
        {
            eventType = enter ? VehicleEventTypes.EnterNoStopping : VehicleEventTypes.LeaveNoStopping;
        }

        if (region.RegionType == RegionTypes.NoHonking)
        {
            eventType = enter ? VehicleEventTypes.EnterNoHonking : VehicleEventTypes.LeaveNoHonking;
        }

        if (region.RegionType == RegionTypes.RedLight)
        {
            if(enter)
            {
                eventType = VehicleEventTypes.RedLightCross;

                this.SendMessage("OnCrossRedLight", SendMessageOptions.DontRequireReceiver);

                // --标记红灯犯规
                this.BrokeTheLaw(_currentInRegion.Penalty, LawBreakTypes.CrossRedLight);
            }
        }

        if (eventType != VehicleEventTypes.None)
        {
            if (VehicleEvent != null)
            {
                VehicleEvent(eventType);
            }
        }

        if (region.RegionType == RegionTypes.NoHonking)
        {
            if(enter)
            {
                this.SendMessage("OnEnterNoHonkingRegion", SendMessageOptions.DontRequireReceiver);
            }
        }

    }

    /// <summary>
    /// Only forwards a message to sibling components.
    /// </summary>
    public void CrossGreenLight()
    {
        this.SendMessage("OnCrossGreenLight", SendMessageOptions.DontRequireReceiver);
    }

    public void DoLineation(Lineation lineation)
    {
        if (this.VehicleEvent != null)
        {
            this.VehicleEvent(VehicleEventTypes.LineationPass);
        }

        this._currentInLineation = lineation;

        this.SendMessage("OnLineation", SendMessageOptions.DontRequireReceiver);
    }

    public TechDiagnosisParams TechDiagParams
    {
        get
        {
            return _techDiagParams;
        }
    }

    /// <summary>
    /// Shows the model and enables the collider at the index of the current health condition and
    /// hides the rest. The two arrays must match in length and order. Index 0 is the fallback
    /// collider if no entry matches.
    /// </summary>
    public void FitHealthConditionBody()
    {
        _collider2D = HealthConditionColls[0];

        HealthConditions healthIndex = this._techDiagParams.GetHealthCondition();

        for (int i = 0; i < this.HealthConditionObjs.Length; ++i )
        {
            GameObject healthModelObj = this.HealthConditionObjs[i];
            Collider2D healthCollider = this.HealthConditionColls[i];

            if (i == (int)healthIndex)
            {
                healthModelObj.SetActive(true);
                healthCollider.enabled = true;

                _collider2D = healthCollider;
            }
            else
            {
                healthModelObj.SetActive(false);
                healthCollider.enabled = false;
            }
        }
    }

    /// <summary>
    /// Sends the event data as [fine, type], but the SendMessage array is [type, fine].
    /// </summary>
    public void BrokeTheLaw(int fine, LawBreakTypes type)
    {
        if (VehicleEvent != null)
        {
            List<int> list = new List<int>();
            list.Add(fine);
            list.Add((int)type);

            VehicleEvent(VehicleEventTypes.BrokeLaw, list);
        }

        this.SendMessage("OnBrokeTheLaw", new int[] { (int)type, fine }, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Average of the engine and tire products. For example, (0.8 + 0.6) / 2 = 0.7.
    /// </summary>
    private float CalculateSpeedCoef()
    {
        float intoSpeed = _techDiagParams.EngineFactor * _techDiagParams.EngineMaxPercent;
        float tireSpeed = _techDiagParams.TireFactor * _techDiagParams.TireMaxPercent;

        float factor = (intoSpeed + tireSpeed) / 2f;

        return factor;
    }

    /// <summary>
    /// Lane-change rate depends only on the tires.
    /// </summary>
    private float CalculateDodgeCoef()
    {
        float factor = _techDiagParams.TireFactor * _techDiagParams.TireMaxPercent * 1;

        return factor;
    }

    /// <summary>
    /// Average of the brake and tire products. For example, 16 × (0.9 + 0.6) / 2 = 12 speed units
    /// lost per second of braking.
    /// </summary>
    private float CalculateBrakeCoef()
    {
        float lentSpeed = _techDiagParams.LentFactor * _techDiagParams.LentMaxPercent;
        float tireSpeed = _techDiagParams.TireFactor * _techDiagParams.TireMaxPercent;

        float factor = (lentSpeed + tireSpeed) / 2f;

        return factor;
    }

    #region Animator

    /// <summary>
    /// Scale applied in Start to the model's x and y and to collider widths.
    /// </summary>
    private const float Car_Scale = 1.1f;

    /// <summary>
    /// Each animator helper does nothing when ModelAnimator is unset. GetAnimStateInt returns −1
    /// and IsAnimInState returns false in that case.
    /// </summary>
    private void SetAnimParamInt(string paramName, int num)
    {
        if(this.ModelAnimator == null)
        {
            return;
        }

        this.ModelAnimator.SetInteger(paramName, num);
    }

    private void SetAnimSpeed(string paramName, float speed)
    {
        if (this.ModelAnimator == null)
        {
            return;
        }

        this.ModelAnimator.SetFloat(paramName, speed);
    }

    private void SetAnimTrigger(string triggerName)
    {
        if (this.ModelAnimator == null)
        {
            return;
        }

        this.ModelAnimator.SetTrigger(triggerName);
    }

    private void PlayAnimState(string stateName, bool crossFade = false)
    {
        if(this.ModelAnimator == null)
        {
            return;
        }

        if(!crossFade)
        {
            this.ModelAnimator.Play(stateName);
        }
        else
        {
            // Blends into the target state over 0.3 of its normalized duration.
            this.ModelAnimator.CrossFade(stateName, 0.3f);
        }
    }

    private int GetAnimStateInt(string stateName)
    {
        if (this.ModelAnimator == null)
        {
            return -1;
        }

        return this.ModelAnimator.GetInteger(stateName);
    }

    private bool IsAnimInState(string stateName)
    {
        if(this.ModelAnimator == null)
        {
            return false;
        }

        return this.ModelAnimator.GetCurrentAnimatorStateInfo(0).IsName(stateName);
    }
    #endregion

    /// <summary>
    /// Current skid line length, updated while a tough brake stretches the line.
    /// </summary>
    private float _brakeLineDistance;
    public float BrakeLineDistance
    {
        get
        {
            return this._brakeLineDistance;
        }
    }

    public bool IsTutorial = false;

    /// <summary>
    /// The last NoStopping region already penalised, so stopping again in that region costs
    /// nothing.
    /// </summary>
    [SerializeField]
    private Region _lastPanlizedRegion;
}
