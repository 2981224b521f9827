/*
 * Rebuilds the quest list on every enable, adding one QuestElement per QuestManager invited quest.
 * QuestElement calls UpdateLayoutList by SendMessage after a purchase to refresh the list.
 */
using UnityEngine;

public class QuestLayout : MonoBehaviour {

	public GameObject _questElementObj;
	public GameObject _questsParentObj;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnEnable(){
		UpdateLayoutList ();
	}

	void UpdateLayoutList(){
		foreach (Transform item in _questsParentObj.transform) {
			Destroy (item.gameObject);		
		}
		foreach (var quest in QuestManager.Instance.InvitedsList) {
			var element=Instantiate (_questElementObj,_questsParentObj.transform);
			element.SetActive (true);
			element.GetComponent<QuestElement> ().FillByQuest (quest);
		}
	}
}
