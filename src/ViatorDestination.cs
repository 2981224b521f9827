/*
 * Marks a passenger's drop-off point and decides how the ride ends. Each frame it tells the cab
 * once when the point comes within SeenDistance, grades the cab's distance after the cab enters
 * its trigger, and shows the matching arrow. When the cab stops with a nonzero grade the ride ends
 * with it; driving JumpDistance past ends it with -1. DoneViator sets _done, reactivates the
 * linked Viator at the cab's x, passes the grade through ReachDestination and destroys this
 * object.
 */
using UnityEngine;

public class ViatorDestination : MonoBehaviour 
{
	public float LimitGreen = 2;
	public float LimitYellow = 3;
	public float LimitRed = 5;
	public float JumpDistance = 10f;
	
	public float SeenDistance = 20;
	
	public float FairGreenCoef = 0.2f;
	public float FairYellowCoef;
	public float FairRedCoef = -0.2f;
	
	public GameObject[] GetoffArrowObjs;
	
	[HideInInspector]
	public int ViatorId;
	
	/// <summary>
	/// Entry starts grading; exit forces the grade to 0 from then on.
	/// </summary>
	bool _isTaxicabEntered = false;
	bool _isTaxicabExited = false;

	GameObject _viatorObj;
	
	bool _done = false;
	Transform _tr;
	
	bool _taxiSeen = false;
	
	public GameObject ViatorObj {
		get {
			return _viatorObj;
		}
		set {
			_viatorObj = value;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		_tr = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		CheckViatorArrive();
	}
	
	void CheckViatorArrive()
	{
		if (_done) {
			return;
		}
		var taxi = Taxicab.Instance;
		
		if (!_taxiSeen && !_isTaxicabEntered && !_isTaxicabExited) {
			var diff = _tr.position.x - taxi.transform.position.x;
			if (diff < SeenDistance) {
				_taxiSeen = true;
                taxi.ViatorArrive(ViatorId);
			}			
		}
		
		// Grade 1 within LimitGreen, 2 within LimitYellow, 3 within LimitRed, else 0; with
		// defaults a 2.5 unit gap gives 2.
		sbyte getOffGrade = 0;
		
		if (_isTaxicabEntered) {
			float absDiff = Mathf.Abs(_tr.position.x - taxi.transform.position.x);
			if (absDiff <= LimitGreen) {
				getOffGrade = 1;
			} else if (absDiff <= LimitYellow) {
				getOffGrade = 2;
			} else if (absDiff <= LimitRed) {
				getOffGrade = 3;
			}
			
			if (_isTaxicabExited) {
				getOffGrade = 0;
				
				GetoffArrowObjs[0].transform.parent.gameObject.SetActive(false);
			} else {
				GetoffArrowObjs[0].transform.parent.gameObject.SetActive(true);
				
				// Shows only the arrow matching grades 1 to 3 and moves each to the cab's x; grade
				// 0 shows none. At least three arrows are needed.
				for (int i = 0; i < 3; i++) {
					GameObject obj = GetoffArrowObjs[i];
					obj.SetActive(getOffGrade == i + 1);
					
					var temp = GetoffArrowObjs[0].transform.position;
					temp.x = Taxicab.Instance.Tr.position.x;
					obj.transform.position = temp;
				}
			}
		}
		
		
		// With grade 0, a stop ends the ride only once the cab is more than LimitRed past this
		// point, so stopping short of the zone does nothing.
		if (Taxicab.Instance.Vehicle.IsStopped()) {
			if (getOffGrade != 0) {
				DoneViator(getOffGrade);
			} else {
				// set the distance far away
				float distance = _tr.position.x + LimitRed;
				if (taxi.Tr.position.x > distance) {
					DoneViator(getOffGrade);
					return;
				}
			}
		}
		
		
		// set the distance far away
		float jumpDstX = _tr.position.x + JumpDistance;
		// Passing JumpDistance beyond the point, moving or not, ends with -1, which Viator treats
		// as jumping out.
		if (taxi.Tr.position.x > jumpDstX) {
			DoneViator(-1);
		}
	}
	
	void DoneViator(sbyte getOffGrade)
	{
		_done = true;
		
		_viatorObj.SetActive(true);
		_viatorObj.GetComponent<SortedObject>().SetLineStep(Taxicab.Instance.GetComponent<SortedObject>().LineStep);
		Transform viatorObjTr = _viatorObj.transform;
		Vector3 temp = _viatorObj.transform.position;
		temp.x = Taxicab.Instance.Tr.position.x;
		// The viator keeps its own y and z but takes the cab's x and line.
		viatorObjTr.position = temp;
		
		var viatorComp = _viatorObj.GetComponent<Viator>();
		
		viatorComp.ReachDestination(getOffGrade);
		Destroy(gameObject);
	}
	
	void OnTriggerEnter2D(Collider2D other) 
	{
		// Taxicab arrived
		var taxi = Taxicab.Instance;
		// Only the cab's own object counts.
		if (other.gameObject == taxi.gameObject) {
			_isTaxicabEntered = true;
		}
	}
	
	void OnTriggerExit2D(Collider2D other) 
	{
		var taxi = Taxicab.Instance;
		if (other.gameObject == taxi.gameObject) {
			_isTaxicabExited = true;
		}
		
		DebugConsole.Log(other.gameObject.name);
	}
	
	void OnTriggerStay2D(Collider2D other) 
	{
		// Same push as in Viator: 3 units forward per physics step while overlapping these
		// sections, dragging the hidden viator along.
		if (other.name == "SectionTrafficLighs" || other.name == "SectionNoStop" || other.name == "SectionDestination") {
			
			_tr.position += new Vector3(3f, 0f, 0f);
			_viatorObj.transform.position = _tr.position;
		}
	}
}
