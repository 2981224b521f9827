using UnityEngine;
using UnityEngine.UI;

public class QuestElement : MonoBehaviour {
	public Text _descText;
	public Text _rewardText;
	public Button _buyButton;
	public Text _brandText;
	/// <summary>
	/// Shows quest.Percent followed by a percent sign.
	/// </summary>
	public Text _remainText; //the word remain really means Your ranking percentage for the quest
	public GameObject _failedPanelObj;
	public GameObject _doneObj;


	Quest _quest;

	public void FillByQuest(Quest quest){
		_quest = quest;
		_descText.text = quest.Description;
		_remainText.text = quest.Percent.ToString() + "%";
		_rewardText.text = quest.Reward.ToString();
		_doneObj.SetActive (_quest.IsDone);
	}

	// Use this for initialization
	void Start () {
		_buyButton.onClick.AddListener (BuyQuest);
	}

	void BuyQuest(){
		// The balance is checked on Taxicab, while the money text is updated with the price taken.
		if(QuestManager.Quest_Price > Taxicab.Instance.Money){
			NotifMessage.Instance.ShowNotif(NotifMessageNames.InsufficientMoney.ToString(), true);
			return;
		}

		QuestManager.Instance.BuyQuest (_quest.Type);

		UpdateQuestLayout ();
		var failedpanel = _failedPanelObj.GetComponent<FailedPanel> ();
		failedpanel.UpdateMoneyText(-QuestManager.Quest_Price);
		failedpanel.UpdateExperienceText();
	}


	void UpdateQuestLayout(){
		// The list owner is assumed to be exactly three parents up; SendMessage stays silent if it
		// is not there.
		transform.parent.parent.parent.gameObject.SendMessage ("UpdateLayoutList",SendMessageOptions.DontRequireReceiver);	
	}
}
