/*
 * Moves a fixed pool of decoration objects ahead of the moving taxicab along the x axis. Start
 * resets each one to its parent's origin and, with 69% odds, shifts one by the first offset. Each
 * frame, Generate waits until the cab has covered a random distance, then moves a random
 * decoration that distance ahead of the cab.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecorGenerator : MonoBehaviour
{
    #region Member variables
    public List<GameObject> DecorsObjs = new List<GameObject>();
    public float DecorDistanceMin = 40f;
    public float DecorDistanceMax = 80f;
    public float FisrtDecorOffset = 20f;

    private float _decorDistance;
    /// <summary>
    /// float.MinValue means no cab position is recorded yet, so the first Generate call only
    /// records it.
    /// </summary>
    private float _decorLastPosX = float.MinValue;
    private int _lastDecorPutIndex = -1;
    #endregion

    //===================================================================================
    #region MonoBehavior functions
    private void Start ()
    {
        _decorDistance = Random.Range(DecorDistanceMin, DecorDistanceMax);
        foreach (var obj in DecorsObjs)
        {
            obj.transform.localPosition = Vector3.zero;
        }

        var prob = Random.Range(0, 100);
        if (prob > 30)
        {
            var ind = Random.Range(0, DecorsObjs.Count);
            var obj = DecorsObjs[ind];
            obj.transform.position = obj.transform.position + new Vector3(FisrtDecorOffset, 0, 0);
        }
    }

    private void Update () 
    {
        Generate();
    }
    #endregion

    //===================================================================================
    #region Other functions
    private void Generate()
    {
        if (Taxicab.Instance == null)
        {
            return;
        }
        if (_decorLastPosX == float.MinValue)
        {
            _decorLastPosX = Taxicab.Instance.Tr.position.x;
            return;
        }
        var currPosX = Taxicab.Instance.Tr.position.x;
        var dist = currPosX - _decorLastPosX;
        if (dist < _decorDistance)
        {
            return;
        }
        _decorLastPosX = currPosX;
        _decorDistance = Random.Range(DecorDistanceMin, DecorDistanceMax);

        int ind;
        // Redraws while it hits the last-placed index, unless the pool holds only one decoration.
        do
        {
            ind = Random.Range(0, DecorsObjs.Count);
        } while (_lastDecorPutIndex == ind && DecorsObjs.Count > 1);
        var toPut = DecorsObjs[ind];
        var tr = toPut.transform;
        var pos = tr.position;
        // Example: cab at 100, new distance 50 puts the decoration at 150, and the next placement
        // fires when the cab reaches 150.
        pos.x = (currPosX + _decorDistance);
        toPut.transform.position = pos;
        _lastDecorPutIndex = ind;
    }
    #endregion
}
