/*
 * Cycles a traffic light through its lamp objects on a timer, showing one lamp at a time. On the
 * last lamp it enables and shows the region and blocks passage at the lineation.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class TrafficLights : MonoBehaviour {

	public List<float> Intervals = new List<float>();

	public List<GameObject> LightObjs = new List<GameObject>();

	public GameObject LineationObj, TrafficLightRegionObj;

	public int StartLightIndex = -1;

	int _lightIndex = 0;

	Sequence _warningAnimSequence = null;

	void Start () {

		_lightIndex = StartLightIndex;

		if (_lightIndex == -1)
		{
			_lightIndex = Random.Range (0, LightObjs.Count);
		}

		// ChagneLight increments before showing, so a start index of k first shows lamp k+1,
		// wrapping to 0.
		ChagneLight ();
	}

	void ChagneLight()
	{
		_lightIndex++;

		if (_lightIndex >= LightObjs.Count)
			_lightIndex = 0;

		for (int i = 0; i < LightObjs.Count; i++)
		{
			var obj = LightObjs [i];

			obj.SetActive (_lightIndex == i);
		}

		bool alwaysRegionEnabled = _lightIndex == LightObjs.Count-1;

		TrafficLightRegionObj.GetComponent<Region> ().RegionEnabled = alwaysRegionEnabled;

		LineationObj.GetComponent<Lineation> ().AllowPass = !alwaysRegionEnabled;

		TrafficLightRegionObj.GetComponent<MeshRenderer> ().enabled = alwaysRegionEnabled;

		float interval = Intervals [_lightIndex];

		// Re-arms itself with the current lamp's interval, so Intervals needs an entry for each
		// lamp.
		Invoke ("ChagneLight", interval);
	}

	void OnDestroy()
	{
		CancelInvoke ("ChagneLight");
	}
}
