/*
 * Runs a police car's pursuit each frame from the taxicab's x distance, with ChangeState applying
 * each state's effects on this car's Vehicle and on Taxicab. In Policing, Standby moves to Chase
 * only after AgressPolice; Chase leads to Catch then Arrested, or to Failed, which charges a
 * penalty and destroys the car.
 */
using UnityEngine;
using DG.Tweening;

public class PoliceCar : MonoBehaviour {
    public PoliceCarStates InitState;
    public AudioSource AlarmSound;

    public float PoliceRangeLeft = 20;
    public float PoliceRangeRight = 15;
    public float ChaseDistance = 15;
    public float ArrestDistance = 9;
    public int RunAwayPenalty = 50;
    public float ChaseSpeedCoef = 0.5f;

    /// <summary>
    /// Shared by all instances: with two cars alive, destroying either one clears it.
    /// </summary>
    static bool s_policeExists;
    public static bool PoliceExists { get { return s_policeExists; } }


    Transform _tr;
    Vehicle _vehicle;
    bool _aggressed = false;
    bool _outOfRange = false;
    float _initPosX;
    PoliceCarStates _currentState = PoliceCarStates.None;


    public PoliceCarStates CurrentState { get { return _currentState; } }

    // Use this for initialization
    void Start () {
        s_policeExists = true;
        _tr = transform;
        _vehicle = GetComponent<Vehicle>();
        _initPosX = _tr.position.x;

        ChangeState(InitState);
    }

    void OnDestroy() {
        s_policeExists = false;
    }
	
	// Update is called once per frame
	void Update () {
		Policing();
	}

    void Policing() {
        if (Taxicab.Instance == null)
            return;
        var taxicab = Taxicab.Instance;
        float distToPoliceCar;

        // Positive while the taxicab is ahead of (right of) the police car.
        distToPoliceCar = taxicab.Tr.position.x - _tr.position.x;
        
            float distToPoliceCarAbs = Mathf.Abs(distToPoliceCar);
            distToPoliceCarAbs = Mathf.Clamp(distToPoliceCarAbs, 0, ChaseDistance);
            // Volume rises as the taxicab nears: 1.1 at distance 0, 0.6 at 7.5 with ChaseDistance
            // 15, 0.1 at ChaseDistance or beyond.
            AlarmSound.volume = 1 - distToPoliceCarAbs / ChaseDistance + 0.1f;

            // Claims the taxicab's NearPoliceCar slot once the taxicab passes PoliceRangeLeft
            // behind the start position, unless another car already holds it.
            if (taxicab.Tr.position.x>_initPosX - PoliceRangeLeft && taxicab.NearPoliceCar == null)
                taxicab.NearPoliceCar = gameObject;

            // Past PoliceRangeRight the taxicab is told once; a car that was never aggressed then
            // frees the slot and removes itself.
            if (taxicab.Tr.position.x>_initPosX + PoliceRangeRight) {
                if(!_outOfRange) {
                    _outOfRange = true;
                    taxicab.PoliceRangeOut();
                }
                if(!_aggressed) {
                    taxicab.NearPoliceCar = null;
                    Destroy(gameObject);
                }
                
            }

            // Chase starts only when the aggressed car sees the taxicab more than ChaseDistance -
            // 2 ahead, 13 units by default.
            if (_currentState == PoliceCarStates.Standby && _aggressed && distToPoliceCar > ChaseDistance - 2)
                ChangeState(PoliceCarStates.Chase);

            if (_currentState == PoliceCarStates.Chase) {
                int policeLineStep = taxicab.GetComponent<SortedObject>().LineStep + 1;
                if (policeLineStep > 4)
                    policeLineStep = 3;
                GetComponent<SortedObject>().SetLineStep(policeLineStep);

                if (distToPoliceCar < ArrestDistance)
                    ChangeState(PoliceCarStates.Catch);

                if (distToPoliceCar > ChaseDistance)
                    ChangeState(PoliceCarStates.Failed);
            }

            // Arrested once the police car overtakes the taxicab and the distance turns negative.
            if (_currentState == PoliceCarStates.Catch && distToPoliceCar<0)
                ChangeState(PoliceCarStates.Arrested);

    }

    public void AgressPolice() {
        _aggressed = true;
    }

    public void ChangeState(PoliceCarStates state) {
        // Requests for the current state are ignored, so each state's effects run once per entry.
        if (state == _currentState)
            return;


        if (state == PoliceCarStates.Standby)
            _vehicle.PressBrakePedal(true);

        if (state == PoliceCarStates.Chase) {
            _vehicle.PressBrakePedal(false);
            var taxicabVehicle = Taxicab.Instance.Vehicle;

            // Chase speed lies between the taxicab's default and maximum: default 10, maximum 20
            // and coefficient 0.5 give 15.
            float chaseSpeed = taxicabVehicle.DefaultSpeed + (taxicabVehicle.MaximumSpeed - taxicabVehicle.DefaultSpeed) * ChaseSpeedCoef;
            _vehicle.ForceSpeed(chaseSpeed);
            InvokeRepeating("PlayOrderSound", 0f, 3);
            Taxicab.Instance.PoliceChase();
            AlarmSound.Play();

        }

        if (state == PoliceCarStates.Catch) {
            Taxicab.Instance.PoliceCatch();
            CancelInvoke("PlayOrderSound");
        }

        if (state == PoliceCarStates.Arrested) {
            _vehicle.PressBrakePedal(true);
        }

        if (state == PoliceCarStates.Failed) {
            CancelInvoke("PlayOrderSound");
            Taxicab.Instance.PoliceRunAwayed(RunAwayPenalty);
            Taxicab.Instance.NearPoliceCar = null;
            // Destroy takes effect at frame end, so _currentState is still set to Failed below.
            Destroy(gameObject);
        }
        _currentState = state;
    }

    /// <summary>
    /// The alarm stops whenever this runs; the taxicab hears of the arrest only in Arrested.
    /// </summary>
    void OnStoppedDone(bool noStop) {
        if(_currentState == PoliceCarStates.Arrested) {
            Taxicab.Instance.PoliceArrested();
        }
        AlarmSound.Stop();
    }

    void PlayOrderSound() {
        SoundManager.Instance.PlaySound_Police();
    }

    public bool IsWantTaxicab() {
        return CurrentState != PoliceCarStates.Failed && CurrentState != PoliceCarStates.Standby;
    }

    void OnAccident(GameObject vehicleObj) {
        Vehicle vehicle = vehicleObj.GetComponent<Vehicle>();
        // Only an accident with a Public vehicle makes the car give up.
        if (vehicle.VehicleType == VehicleTypes.Public)
            ChangeState(PoliceCarStates.Failed);


    }
}
