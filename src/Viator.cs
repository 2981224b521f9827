/*
 * Street passenger run by a per-frame state machine against the Taxicab singleton. An idle viator
 * walks forward and is scared by a dodging or honking cab; a waiting one, once the cab stops close
 * enough with no public car between, walks to it and disappears inside. Boarding spawns a
 * destination object ahead and registers a ViatorInfo with the cab; when ViatorDestination later
 * calls ReachDestination, the viator reappears and leaves by goodbye or jump. DoChangeState runs
 * most per-transition side effects, and a static list tracks live viators.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Viator : MonoBehaviour 
{
	public ViatorNames ViatorName;
	public GameObject NeedTaxiGlow;
	public GameObject DestinationPrefab;
	/// <summary>
	/// Zero lets boarding pick a destination line at random from 1 to 3; any other value forces
	/// that line.
	/// </summary>
	public int ForceDestinationLine = 0;
	public Transform ViatorModelObjTr;
	public Animator ModelAnimator;
	public ViatorStates InitState = ViatorStates.None;

	public float WalkSpeed = 3f;
	/// <summary>
	/// Bounds of the random travel drawn at boarding; the destination lands travel + 5 units ahead.
	/// </summary>
	public float NeedTravelMin = 100;
	public float NeedTravelMax = 500;

	GameObject _destinationObj;
	Transform _tr;
	ViatorInfo _viatorInfo;
	
	public float GetOnDistance = 2;
	public float MissDistance = 6;
	public float HonkDistance = 5;
	public float MinLimitY = -3.6f;
	public float MaxLimitY = 0.6f;
	public float CabinSayFun = 5;
	public int CabinSayUnsafe = 2;
	
	public float GetoutZOffset = -2f;
	public float HonkRevileDistance = 5f;
	public float NeedTaxiSoundDistance = 15f;
	public float WalkAnimSpeedCoef = 0.3f;
	/// <summary>
	/// Set on the first cabin-full notice so the cab hears it only once from this viator.
	/// </summary>
	bool _cabinIsFullInformed = false;
	
	public float FairCoef = 1f;
	
	/// <summary>
	/// Every started viator joins in Start and leaves in OnDestroy, so AnyViatorNeedTaxi sees only
	/// live ones.
	/// </summary>
	static List<Viator> s_allViators = new List<Viator>();
	
	public GameObject DestinationObj {
		get {
			return _destinationObj;
		}
	}
	
	ViatorStates _currentState = ViatorStates.None;
	
	public ViatorStates CurrentState {
		get {
			return _currentState;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		s_allViators.Add(this);
		_tr = transform;
		// InitState None is a no-op here because it equals the starting state.
		DoChangeState(InitState);
	}
	
	void OnDestroy() 
	{
		s_allViators.Remove(this);
	}
	
	public static bool AnyViatorNeedTaxi()
	{
		bool anyViatorNeedTaxi = false;
		foreach (Viator viator in s_allViators) {
			if (viator.CurrentState == ViatorStates.NeedTaxi) {
				anyViatorNeedTaxi = true;
				break;
			}
		}
		return anyViatorNeedTaxi;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Viatoring();
	}
	
	void Viatoring()
	{
		// Nothing moves while no cab exists.
		var taxicab = Taxicab.Instance;
		if (taxicab == null) {
			return;
		}
		
		// Left <-> Right
		if (_currentState == ViatorStates.NeedTaxi) {
			
			Vector3 scale = ViatorModelObjTr.localScale;
			// Faces the model toward the cab: a negative x scale when the cab is to the left.
			scale.x =  Mathf.Abs(scale.x) * ((taxicab.Tr.position.x < _tr.position.x) ? -1 : 1);
			ViatorModelObjTr.localScale = scale;
			
			// Setting the field to -1 marks the TaxiNeed call as played. It fires once the cab is
			// past viator x minus the distance; e.g. a viator at 100 with 15 calls when the cab
			// passes 85.
			if (NeedTaxiSoundDistance != -1f) {
				Vector3 temp = taxicab.Tr.position;
				
				if (temp.x + NeedTaxiSoundDistance > _tr.position.x) {
					NeedTaxiSoundDistance = -1f;
					SoundManager.Instance.PlaySound_Viator(ViatorName, SoundManager.ViatorSoundTypes.TaxiNeed);
				}
			}
		}
		
		
		// Continue walk if not reviled
		if (_currentState == ViatorStates.Idle) {
			Vector3 pos = _tr.position;
			// Idle viators walk toward +x; the animator speed is scaled, e.g. 3 * 0.3 = 0.9.
			pos.x += WalkSpeed  * Time.deltaTime;
			_tr.position = pos;
			
			ModelAnimator.SetFloat("walkSpeed", WalkAnimSpeedCoef * WalkSpeed);
			
			if (taxicab.Vehicle.IsHonking()) {
				// A honk scares only a viator ahead of the cab, within HonkRevileDistance and on
				// the same sorted line.
				float distance = _tr.position.x - taxicab.Tr.position.x;
				if (distance > 0 && distance < HonkRevileDistance) {
					if (_tr.GetComponent<SortedObject>().LineStep == taxicab.Vehicle.GetComponent<SortedObject>().LineStep) {
						RevileVehicle(taxicab.Vehicle, true);
					}
				}
			}
		} {
			
			// This block runs every frame; each branch checks its own state. A nearby police car
			// that wants the cab stops a waiting viator from approaching.
			bool nearPoliceWantTaxicab = null != taxicab.NearPoliceCar
					&& taxicab.NearPoliceCar.GetComponent<PoliceCar>().IsWantTaxicab();
			// Go to taxicab if taxicab no near police
			if (_currentState == ViatorStates.NeedTaxi && !nearPoliceWantTaxicab) {
				
				Vector3 direction = _tr.position - taxicab.Tr.position;
				
				// Pickup needs the viator level with or above the cab (direction = viator minus
				// cab): within 0.548 in y and GetOnDistance in x, or, while honking, within 1.918
				// and HonkDistance. Example: 1 up and 4 ahead of a stopped, honking cab with
				// defaults qualifies only by the honk rule.
				if (taxicab.Vehicle.IsStopped()) {
					// 没有穿过车辆往taxicab走, 且taxicab已经停下来，检查是否在接近区域内
					if (direction.y >= 0) {
						if (direction.y < 0.548f && Mathf.Abs(direction.x) < GetOnDistance) {
							CheckToPickViator();
						} else if (direction.y < 1.918f && Mathf.Abs(direction.x) < HonkDistance && taxicab.Vehicle.IsHonking()) {
							CheckToPickViator();
						}
					}
				} else  {
					// maximum distance exceeded
					if (-direction.x > MissDistance) {
						// A moving cab more than MissDistance past the viator is a miss; viator at
						// 50 and cab at 57 give 7 > 6.
						DoChangeState(ViatorStates.MissedTaxi);
					}
				}
			}
			
			if (_currentState == ViatorStates.GoTaxi) {
				// Walks straight at the cab in the xy plane. Within 0.3 units, switching to None
				// ends this branch, and boarding completes 0.4 s later through Invoke while
				// getTaxi plays.
				Vector3 diff = taxicab.Tr.position - _tr.position;
				diff.z = 0;
				if (diff.magnitude < 0.3f) {
					DoChangeState(ViatorStates.None);
					Invoke("GoInsideTaxicab", 0.4f);
					if (ModelAnimator != null) {
						ModelAnimator.Play("getTaxi");
					}
					
				} else {
					_tr.Translate(diff.normalized * Time.deltaTime * WalkSpeed);
				}
			}
			
			if (_currentState == ViatorStates.ByeTaxi) {
				
			}
			
			if (_currentState == ViatorStates.JumpOut) {
				
			}
		}
	}
	
	
	// check if there is anty vechicle between Viator and Taxicab
	void CheckToPickViator()
	{
		var taxicab = Taxicab.Instance;
		
		// With room in the cabin, a linecast on the Vehicle layer looks for a PublicCar between
		// viator and cab; any hit blocks GoTaxi this frame, and the check repeats next frame while
		// the pickup conditions hold.
		if (!taxicab.IsCabinFull()) {
			bool verhicleIsPassing = false;
			RaycastHit2D[] allHits = Physics2D.LinecastAll(_tr.position, taxicab.transform.position, LayerMaskUtil.GetLayerMask("Vehicle"));
			foreach (RaycastHit2D temp in allHits) {
				if (temp.collider.GetComponent<PublicCar>() != null) {
					verhicleIsPassing = true;
					DebugConsole.Log("One vehciel is passing");
					break;
				}
			}
			if (!verhicleIsPassing) {
				DoChangeState(ViatorStates.GoTaxi);
			}
		} else if (_cabinIsFullInformed == false) {
			_cabinIsFullInformed = true;
			taxicab.InformCabinFull();
		}
	}
	
	/// <summary>
	/// Last destination spawned by any viator, shared so that consecutive destinations stay at
	/// least 20 units apart.
	/// </summary>
	static GameObject s_lastDestObj = null;
	// As soon as this viator entered taxicab
	// 1. set itself inactive
	// 2. generate a destination benafit
	// 3. update taxicab info for this viator
	void GoInsideTaxicab()
	{
		SortedObject sortedObject = GetComponent<SortedObject>();
		if (ForceDestinationLine == 0) {
			sortedObject.SetLineStep(Random.Range(1, 4));
		} else {
			sortedObject.SetLineStep(ForceDestinationLine);
		}
		
		// should determine the destination point
		Vector3 destination = _tr.position;
		// Example: travel 200 from x 10 puts the destination at 215.
		float travel = Random.Range(NeedTravelMin, NeedTravelMax);
		destination.x += (travel + 5);
		if (s_lastDestObj != null) {
			// Two destination is too close together, at least 20M
			float closeDistance = 20.0f;
			float lastDestPosX = s_lastDestObj.transform.position.x;
			// A destination within 20 units of the previous one is pushed forward to 20 past it,
			// and travel grows by the same amount. From behind: last 300, new 290, fixup 20 + 10 =
			// 30, giving 320. Ahead: new 305, fixup 20 - 5 = 15, also 320. After the first fix the
			// second test fails because 320 is not below 320.
			if (destination.x < lastDestPosX && destination.x > lastDestPosX - closeDistance) {
				float forward = lastDestPosX - destination.x;
				float fixup = closeDistance + forward;
				travel += fixup;
				destination.x += fixup;
				DebugConsole.Log("Two destinations were close, go forward from back");
			}
			if (destination.x > lastDestPosX && destination.x < lastDestPosX + closeDistance) {
				float forward = lastDestPosX - destination.x;
				float fixup = closeDistance + forward;
				travel += fixup;
				destination.x += fixup;
				DebugConsole.Log("Two destinations were close, go forward");
			}
		}
		
		// Generate a prefab
		GameObject prefab = Instantiate(DestinationPrefab, destination, Quaternion.identity);
		ViatorDestination dest = prefab.GetComponent<ViatorDestination>();
		dest.ViatorObj = gameObject;
		_destinationObj = prefab;
		prefab.GetComponent<SortedObject>().SetLineStep(sortedObject.LineStep);
		
		gameObject.SetActive(false);
		// The hidden viator is parked at its destination, so the begin recorded in ViatorInfo is
		// the destination's x, not the pickup point.
		_tr.position = destination;
		
		// Set viator info, then inform taxicab object
		var info = new ViatorInfo(ViatorName, _tr.position.x, travel, 0, CabinSayFun, CabinSayUnsafe, FairCoef);
		_viatorInfo = info;
		dest.ViatorId = info.id;
		Taxicab.Instance.AddViator(info);
		// Releases the brake hold requested when GoTaxi began.
		Taxicab.Instance.Vehicle.NeedHoldBrakePedal(false);
		
		s_lastDestObj = _destinationObj;
	}
	
	void DoChangeState(ViatorStates state)
	{
		// Repeated requests for the current state are ignored, so sounds and cab calls run once
		// per transition.
		if (_currentState == state) {
			return;
		}
		_currentState = state;
		
		// The glow is cleared on every transition and restored only for NeedTaxi.
		NeedTaxiGlow.SetActive(false);
		
		if (state == ViatorStates.NeedTaxi) {
			NeedTaxiGlow.SetActive(true);
		}
		
		if (state == ViatorStates.GoTaxi) {
			Taxicab.Instance.Vehicle.NeedHoldBrakePedal(true);
			if (ModelAnimator != null) {
				ModelAnimator.Play("goTaxi");
			}
		}
		
		if (state == ViatorStates.ByeTaxi) {
			// Grades 1 and 2 play the normal get-off sound, 3 and 0 the red-or-out sound; -1 never
			// reaches here because ReachDestination turns it into JumpOut.
			sbyte getOffGrade = _viatorInfo.getOffGrade;
			
			var taxi = Taxicab.Instance;
			taxi.RemoveViator(_viatorInfo.id, false, 0.2f, 0f, -0.2f);
			
			if (getOffGrade == 1 || getOffGrade == 2) {
				SoundManager.Instance.PlaySound_Viator(ViatorName, SoundManager.ViatorSoundTypes.TaxiGetOff);
			}
			if (getOffGrade == 3 || getOffGrade == 0) {
				SoundManager.Instance.PlaySound_Viator(ViatorName, SoundManager.ViatorSoundTypes.TaxiGetOffRedOrOut);
			}
			
			if (ModelAnimator != null) {
				ModelAnimator.Play("byeTaxi");
			}
		}
		
		if (state == ViatorStates.JumpOut) {
			// Unlike the goodbye path, this removal passes true.
			Taxicab.Instance.RemoveViator(_viatorInfo.id, true, 0.2f, 0f, -0.2f);
			
			if (ModelAnimator != null) {
				ModelAnimator.Play("jumpTaxi");
			}
		}
		
		if (state == ViatorStates.MissedTaxi) {
			
			Taxicab.Instance.MissedViator(ViatorName);
		}
		
		if (state == ViatorStates.Idle && ModelAnimator != null) {
			ModelAnimator.Play("walk");
		}
	}
	
	public void ReachDestination(sbyte getOffGrade)
	{
		// Called by ViatorDestination once it has placed this object at the cab's x. The model
		// shifts by GetoutZOffset in z and 0.822 down to stand beside the cab; grade -1 makes the
		// viator jump and drift 10 units back over five seconds.
		_viatorInfo.getOffGrade = getOffGrade;
		
		// set viator model show
		Vector3 temp = ViatorModelObjTr.position;
		temp.z += GetoutZOffset;
		temp.y -= 0.822f;
		ViatorModelObjTr.position = temp;
		
		bool jump = _viatorInfo.getOffGrade == -1;
		
		if (jump) {
            _tr.DOMove(_tr.position + new Vector3(-10f, 0, 0), 5.0f);
		}
		
		DoChangeState(jump ? ViatorStates.JumpOut : ViatorStates.ByeTaxi);
	}
	
	void OnTriggerEnter2D(Collider2D other) 
	{
		// Only idle walkers react: a vehicle entering the trigger while dodging scares them.
		if (_currentState == ViatorStates.Idle) {
			Vehicle vehicle = other.GetComponent<Vehicle>();
			if (vehicle != null && vehicle.IsDodging()) {
				RevileVehicle(vehicle);
			}	
		}
	}
	
	void OnTriggerStay2D(Collider2D other) 
	{
		if (_currentState == ViatorStates.NeedTaxi) {
			// A waiting viator overlapping a traffic light, no-stop or destination section is
			// pushed 3 units forward on each physics step until it clears it.
			if (other.name == "SectionTrafficLighs" || other.name == "SectionNoStop" || other.name == "SectionDestination") {
				
				_tr.position += new Vector3(3f, 0f, 0f);
			}
		}
	}
	
	void RevileVehicle(Vehicle vehicle, bool withHonk = false)
	{
		// Besides notifying the vehicle and playing the scare, it returns the viator to Idle and
		// angers any police car near the cab.
		vehicle.DoViatorReviled(withHonk);
		SoundManager.Instance.PlaySound_Viator(ViatorName, SoundManager.ViatorSoundTypes.TaxiReviled);
		if (ModelAnimator != null) {
			ModelAnimator.Play("scare");
		}
		DoChangeState(ViatorStates.Idle);
		
		Taxicab taxicab = Taxicab.Instance;
		if (taxicab != null && taxicab.NearPoliceCar != null) {
			taxicab.NearPoliceCar.GetComponent<PoliceCar>().AgressPolice();
		}
	}
}
