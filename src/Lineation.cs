using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A line across the road (a stop line or a pedestrian crossing). Every vehicle that crosses it
/// is told; public cars that reach it while passing is not allowed wait until it is.
/// </summary>
public class Lineation : MonoBehaviour
{
    public LineationTypes LineationType;

    [SerializeField]
    private bool _allowPass = true;

    private List<PublicCar> _stoppedCars = new List<PublicCar>();

    public bool AllowPass
    {
        get { return _allowPass; }
        set
        {
            _allowPass = value;
            if (!_allowPass)
            {
                return;
            }

            foreach (PublicCar car in _stoppedCars)
            {
                if (car != null)
                {
                    car.StopAtLineationRedLight(false);
                }
            }
            _stoppedCars.Clear();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Vehicle vehicle = other.GetComponent<Vehicle>();
        if (vehicle == null)
        {
            return;
        }

        vehicle.DoLineation(this);

        PublicCar publicCar = other.GetComponent<PublicCar>();
        if (publicCar != null && !_allowPass)
        {
            publicCar.StopAtLineationRedLight(true);
            _stoppedCars.Add(publicCar);
        }
    }
}
