/*
 * Drives an ordinary AI car through a small state machine (Go, Brake, Gas, RedLight) that presses
 * and releases its Vehicle's brake and gas pedals. Each frame it keeps a speed-scaled gap to the
 * vehicle ahead, brakes behind taxis, police or stopped public cars, and can urge a public car
 * ahead to speed up by setting that car's state directly. A check every 0.2 seconds brakes or
 * dodges when a police car is ahead. A pedal is released only when the state still matches the one
 * that pressed it.
 */
using UnityEngine;

public class PublicCar : MonoBehaviour {
	public float LongitudinalDistance = 3f;
	public float ChangeLineDistance = 5f;
	public float BehindHonkDistance = 8f;
	public float BehindGoDistance = 12f;
	
	private Vehicle _vehicle;
	private AIStates _aiState;
	private Transform _tr;
	
	public Vehicle Vehicle {
		get { return _vehicle; }
	}
	
	void Start () {
		this._tr = transform;
		this._aiState = AIStates.Go;
		this._vehicle = GetComponent<Vehicle>();
		// The method is found by its name string, so renaming it silently stops the repeating
		// check.
		InvokeRepeating("ChnageLineForPolice", 0.2f, 0.2f);
	}
	
	void Update () {
		DoCarAI();
	}
	
	private void DoCarAI () {
		
		// The gap grows with speed but never drops below LongitudinalDistance: speed 15 gives 5 ×
		// 3 = 15, while speed 1 gives 1, which is clamped up to 3.
		float speedingFactor = _vehicle.CurrentSpeed / 3f;
		float longitudinalDistance = speedingFactor * LongitudinalDistance;
		if (longitudinalDistance < LongitudinalDistance) longitudinalDistance = LongitudinalDistance;
		
		// 如果按照这个车辆限定的距离, 前面有车, 刹车
		if (_vehicle.FrontVehicleDistance < longitudinalDistance && _vehicle.FrontVehicleObj != null) {
			
			Vehicle frontVehicle = _vehicle.FrontVehicleObj.GetComponent<Vehicle>();
			// 当是出租车, 警车的时候, 立即刹车
			if (frontVehicle.VehicleType == VehicleTypes.Taxi || frontVehicle.VehicleType == VehicleTypes.Police) {
				if (_aiState == AIStates.Go || _aiState == AIStates.Gas) {
					_vehicle.PressBrakePedal(true);
					_aiState = AIStates.Brake;
				}
				
			} else if (frontVehicle.VehicleType == VehicleTypes.Public) {
				PublicCar frontPublicCar = frontVehicle.GetComponent<PublicCar>();
				if (frontPublicCar != null) {
					if (frontPublicCar._aiState == AIStates.Go) {
						// The car ahead is pushed to speed up only when nothing is in front of it,
						// or when what is in front of it is not a police car.
						if (frontVehicle.FrontVehicleObj == null || frontVehicle.FrontVehicleObj.GetComponent<PoliceCar>() == null) { 
							frontVehicle.PressGasPedal(true);
							frontPublicCar._aiState = AIStates.Gas;
						}
					}
						
					if (frontPublicCar._aiState == AIStates.Brake || frontPublicCar._aiState == AIStates.RedLight) {
						_vehicle.PressBrakePedal(true);
						_aiState = AIStates.Brake;
					}
				}
					
			}
		} 
		// Only a Brake state is released here, so a red-light stop holds even once the road ahead
		// is clear.
		if (_vehicle.FrontVehicleDistance >= longitudinalDistance || _vehicle.FrontVehicleObj == null) {
			if (_aiState == AIStates.Brake) {
				_vehicle.PressBrakePedal(false);
				_aiState = AIStates.Go;
			}
		}
		
		// A honking taxi close behind, with an empty road ahead, makes the car speed up.
		if (_vehicle.BehindVehicleObj != null && _vehicle.FrontVehicleObj == null) {
			Taxicab behindTaxi = _vehicle.BehindVehicleObj.GetComponent<Taxicab>();
			if (behindTaxi != null && behindTaxi.Vehicle.IsHonking() && _vehicle.BehindDistance < BehindHonkDistance && _aiState == AIStates.Go) {
				_vehicle.PressGasPedal(true);
				_aiState = AIStates.Gas;
			}
		}
		
		// Gas starts within 8 units and stops only beyond 12, and the band between them keeps the
		// pedal from toggling every frame.
		if (_vehicle.BehindVehicleObj == null || _vehicle.BehindDistance > BehindGoDistance) {
			if (_aiState == AIStates.Gas) {
				_vehicle.PressGasPedal(false);
				_aiState = AIStates.Go;
			}
		}
		
	}

	public void StopAtLineationRedLight (bool stop) {
		_vehicle.PressBrakePedal(stop);
		// This overrides whatever state the car was in, including Brake or Gas.
		_aiState = stop ? AIStates.RedLight: AIStates.Go;
	}
	
	private void ChnageLineForPolice () {
		if (_vehicle.FrontVehicleObj == null) return;
		
		PoliceCar foundedPolice = _vehicle.FrontVehicleObj.GetComponent<PoliceCar>();
		if (foundedPolice == null) return;
		
		Vector2 fromV = _tr.position;
		fromV.y -= 0.3425f;
		// The segment runs from 8 units behind to 4 units ahead of the car, 1.37 units below its
		// lowered position. A Vehicle hit anywhere on it means there is no room to move over.
		Vector2 start = fromV + new Vector2 (-8f, -1.37f);
		Vector2 end = fromV + new Vector2 (4f, -1.37f);
		RaycastHit2D carHit =  Physics2D.Linecast(start, end);
		
		if (carHit.collider != null && carHit.collider.GetComponent<Vehicle>() != null) {
			_vehicle.PressBrakePedal(true);
			_aiState = AIStates.Brake;
			return;
		}
		
		// Only a brake this check applied is released; a red-light stop or a gas push stays.
		if (_aiState == AIStates.Brake) {
			_vehicle.PressBrakePedal(false);
			_aiState = AIStates.Go;
		}
		
		if (_vehicle.FrontVehicleDistance < ChangeLineDistance) {
			// The car dodges only when the police car is already closer than ChangeLineDistance.
			_vehicle.DoDodge(-1);
		}
	}
	
	private void OnAccident (GameObject vehicleObj) {
		Vehicle vehicle = vehicleObj.GetComponent<Vehicle>();
		// 只要有警车或者出租车过来, 立马停止
		if (vehicle.VehicleType == VehicleTypes.Police || vehicle.VehicleType == VehicleTypes.Taxi) {
			// This is a counter rather than a flag, so overlapping hits stack, and each one is
			// undone by its own delayed call three seconds later.
			_vehicle.AllowMovementSign ++;
			Invoke("SetAllowMovement", 3f);
		}
	}
	
	private void SetAllowMovement () {
		_vehicle.AllowMovementSign --;
	}
	
	public enum AIStates {
		Go,
		Brake,
		Gas,
		RedLight,
	}
}
