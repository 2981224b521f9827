using UnityEngine;

/// <summary>
/// Puts a police car on the road where a region asks for one; the car stands on this generator's
/// lane (its y and z).
/// </summary>
public class PoliceGenerator : MonoBehaviour
{
    public GameObject PolicePrefab;

    private GameObject _policeObj;

    /// <summary>
    /// Does nothing while a police car is on the road or the generators are paused.
    /// </summary>
    public void CheckCreatePolice(float x)
    {
        if (!enabled || _policeObj != null || PoliceCar.PoliceExists)
        {
            return;
        }

        Vector3 pos = transform.position;
        pos.x = x;
        _policeObj = Instantiate(PolicePrefab, pos, Quaternion.identity);
    }
}
