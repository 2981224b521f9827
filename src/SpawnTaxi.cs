/*
 * On Awake, registers itself as the static instance and, in the game scene, spawns the player's
 * taxi at this object's position. It then sets the taxi's sorting line and gives its transform to
 * the camera to follow.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnTaxi : MonoBehaviour
{
    public List<GameObject> AllTaxiPrefabs = new List<GameObject>();
    public List<CarSymbolItem> AllCarSymbols = new List<CarSymbolItem>();
    private static SpawnTaxi s_instance;
    public GameObject _cameraObj;
    public bool _isInGameScene;

    public static SpawnTaxi Instance
    {
        get
        {
            return s_instance;
        }
    }

    private void Awake()
    {
        s_instance = this;
        this.Spawn();
    }
    private void Spawn()
    {
        if (this._isInGameScene)
        {
            // The brand enum value is used as a list index, so the prefab list order must match
            // the enum order.
            GameObject taxiPrefab = this.AllTaxiPrefabs[(int)Chauffeur.Instance.CurrentTaxi.Brand];
            GameObject taxiObj = Object.Instantiate<GameObject>(taxiPrefab, base.transform.position, Quaternion.identity);
            SortedObject sortedObject = taxiObj.GetComponent<SortedObject>();
            sortedObject.SetLineStep(4, true);
            if (this._cameraObj != null)
            {
                this._cameraObj.GetComponent<CameraControl>().FollowerTaxi = taxiObj.transform;
            }
        }
    }
}
