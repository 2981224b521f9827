/*
 * A trigger obstacle that reports itself to any Vehicle entering it; a cone also swaps its
 * standing model for its fallen one.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {
    public ObstacleTypes ObstacleType;

    public int Damage;
    public GameObject ConeObj;
    public GameObject FallObj;


    // Use this for initialization
    void Start () {
        // Cones start with only the standing model shown; other types leave both objects as
        // placed.
        if (ObstacleType == ObstacleTypes.Cone)
            FallObj.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other) {
        Vehicle vehicle = other.GetComponent<Vehicle>();
        if (vehicle != null) {
            vehicle.DoObstacle(this);
            if (ObstacleType == ObstacleTypes.Cone)
                CreateCorpse();
        }
    }

    void CreateCorpse() {
        FallObj.SetActive(true);
        ConeObj.SetActive(false);
    }
}
