using UnityEngine;

/// <summary>
/// Keeps the camera level with the taxi along the road, at the distance it had when the taxi was
/// given.
/// </summary>
public class CameraControl : MonoBehaviour
{
    private Transform _followerTaxi;
    private float _offsetX;

    public Transform FollowerTaxi
    {
        get { return _followerTaxi; }
        set
        {
            _followerTaxi = value;
            _offsetX = transform.position.x - value.position.x;
        }
    }

    void LateUpdate()
    {
        if (_followerTaxi == null)
        {
            return;
        }

        Vector3 pos = transform.position;
        pos.x = _followerTaxi.position.x + _offsetX;
        transform.position = pos;
    }
}
