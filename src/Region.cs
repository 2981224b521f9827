/*
 * Marks a stretch of road as a trigger zone that tells a taxi's Vehicle when it enters or leaves,
 * through DoRegion. On start, once the player's taxi has travelled more than 200, it asks the
 * police generator to consider spawning police at the region. For a red light, the spawn point is
 * 7 units earlier.
 */
using UnityEngine;

public class Region : MonoBehaviour {
	public RegionTypes RegionType;
	public int Penalty;
	public PoliceGenerator PoliceGen;
	
	private bool _regionEnabled = true;
	public bool RegionEnabled {
		get { return _regionEnabled; }
		set { _regionEnabled = value; }
	}
	void Start () {
		if (PoliceGen != null && Taxicab.Instance != null && Taxicab.Instance.Vehicle.Travelled > 200f) {
			float posX = transform.position.x;
			if (RegionType == RegionTypes.RedLight) {
				posX -= 7f;
			} 
			PoliceGen.CheckCreatePolice(posX);
		}
	}
	
	private void OnTriggerEnter2D (Collider2D other) {
		// A disabled red-light region no longer reports entry and exit. Instead, a taxi passing
		// through it is told it crossed on green.
		if (!_regionEnabled) {
			if (RegionType == RegionTypes.RedLight) {
				Vehicle vehicle = other.GetComponent<Vehicle>();
				if (vehicle != null && vehicle.VehicleType == VehicleTypes.Taxi) {
					vehicle.CrossGreenLight();
				}
			}
			return;
		}
		
		
		Vehicle obj = other.GetComponent<Vehicle>();
		if (obj != null && obj.VehicleType == VehicleTypes.Taxi) {
			obj.DoRegion(this, true);
		}
		
	}
	
	void OnTriggerExit2D (Collider2D other) {
		if (!_regionEnabled) return;
			
		Vehicle obj = other.GetComponent<Vehicle>();
		if (obj != null && obj.VehicleType == VehicleTypes.Taxi) {
			obj.DoRegion(this, false);
		}
	}
}
