using UnityEngine;

/// <summary>
/// A fire engine driven through its Vehicle. While the taxi is ahead of it, it goes faster than
/// the taxi; close behind the taxi in the taxi's lane it is following it, until the taxi leaves
/// the lane (gives way) or it gets past.
/// </summary>
public class EmergencyCar : MonoBehaviour
{
    public float OverSpeed = 5f;
    public float FollowDistance = 25f;

    private Transform _tr;
    private Vehicle _vehicle;
    private SortedObject _sortedObj;
    private bool _isFolowing = false;

    public bool IsFolowing
    {
        get { return _isFolowing; }
    }

    void Start()
    {
        _tr = transform;
        _vehicle = GetComponent<Vehicle>();
        _sortedObj = GetComponent<SortedObject>();
    }

    void Update()
    {
        Taxicab taxicab = Taxicab.Instance;
        if (taxicab == null)
        {
            return;
        }

        float distToTaxi = taxicab.Tr.position.x - _tr.position.x;

        // Rushes while the taxi is ahead, unless another vehicle is in front of it in its lane;
        // otherwise it keeps its own default speed (a forced speed of 0 is none).
        bool rush = distToTaxi > 0 && (_vehicle.FrontVehicleObj == null || _vehicle.FrontVehicleObj == taxicab.gameObject);
        _vehicle.ForceSpeed(rush ? taxicab.Vehicle.CurrentSpeed + OverSpeed : 0f);

        bool following = distToTaxi > 0 && distToTaxi < FollowDistance
            && _sortedObj.LineStep == taxicab.GetComponent<SortedObject>().LineStep;

        if (following && !_isFolowing)
        {
            _isFolowing = true;
            taxicab.BehindEmergencyCar = gameObject;
        }
        else if (!following && _isFolowing)
        {
            _isFolowing = false;
            // Clearing reports the taxi gave way, so only the car that was recorded clears it.
            if (taxicab.BehindEmergencyCar == gameObject)
            {
                taxicab.BehindEmergencyCar = null;
            }
        }
    }

    /// <summary>
    /// Hitting the taxi, or being hit by it, stops it for good: the taxi did not give way.
    /// </summary>
    void OnAccident(GameObject vehicleObj)
    {
        if (vehicleObj.GetComponent<Vehicle>().VehicleType == VehicleTypes.Taxi)
        {
            _vehicle.AllowMovementSign++;
            enabled = false;
        }
    }
}
