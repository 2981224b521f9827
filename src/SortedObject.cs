using UnityEngine;

/// <summary>
/// The lane an object of the road is on: LineStep 1 is the lowest lane and 4 the lane by the kerb.
/// </summary>
public class SortedObject : MonoBehaviour
{
    // The four lanes lie 1.37 apart, centred between the road limits Vehicle.BeginDodge keeps to
    // (-5.114 and 0.194): lane 1 at y -4.515, 2 at -3.145, 3 at -1.775, 4 at -0.405.
    private const float Road_Center_Y = -2.46f;
    private const float Lane_Height = 1.37f;

    private int _lineStep;

    public int LineStep
    {
        get { return _lineStep; }
    }

    void Awake()
    {
        // Unless already set, starts on the lane nearest to where it stands; the pavement above
        // the road counts as lane 4.
        if (_lineStep == 0)
        {
            int step = Mathf.RoundToInt((transform.position.y - Road_Center_Y) / Lane_Height + 2.5f);
            _lineStep = Mathf.Clamp(step, 1, 4);
        }
    }

    /// <summary>
    /// Only moveToLane moves the object, onto the lane's y; otherwise the lane is just recorded, as
    /// when a vehicle's own lane change reaches its halfway point.
    /// </summary>
    public void SetLineStep(int step, bool moveToLane = false)
    {
        _lineStep = step;

        if (moveToLane)
        {
            Vector3 pos = transform.position;
            pos.y = Road_Center_Y + (step - 2.5f) * Lane_Height;
            transform.position = pos;
        }
    }
}
