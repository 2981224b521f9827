using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One quest of QuestTypes. Its name says it all: the number it starts with is the target, its
/// words are the description, and "dar_yek_dast" (in one go) makes it count within one ride.
/// </summary>
public class Quest
{
    private const string Progress_Key = "Quest_{0}_Progress";
    private const string Done_Key = "Quest_{0}_Done";
    // Quests later in QuestTypes are the harder ones and pay more experience.
    private const int Reward_Base = 50;
    private const int Reward_Step = 10;

    private QuestTypes _type;
    private float _target;
    private float _progress;
    private bool _isDone;

    public Quest(QuestTypes type)
    {
        _type = type;
        string name = type.ToString();
        string[] words = name.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
        _target = int.Parse(words[0]);
        // A trailing "__2" only tells apart two quests of the same words.
        int twinMark = name.IndexOf("__", 1);
        Description = string.Join(" ", words, 0, twinMark > 0 ? words.Length - 1 : words.Length);
        Reward = Reward_Base + Reward_Step * (int)type;
        InOneRide = name.Contains("dar_yek_dast");
        _progress = PlayerPrefs.GetFloat(string.Format(Progress_Key, name), 0f);
        _isDone = PlayerPrefs.GetInt(string.Format(Done_Key, name), 0) == 1;
    }

    public QuestTypes Type { get { return _type; } }
    public string Description { get; private set; }
    public int Reward { get; private set; }
    public bool InOneRide { get; private set; }
    public float Target { get { return _target; } }
    public float Progress { get { return _progress; } }
    public bool IsDone { get { return _isDone; } }

    /// <summary>
    /// Progress against the target, 0 to 100.
    /// </summary>
    public int Percent
    {
        get { return _isDone ? 100 : (int)Mathf.Clamp(_progress / _target * 100f, 0f, 100f); }
    }

    /// <summary>
    /// Sets the progress, never below zero; reaching the target makes the quest done. Returns
    /// whether it became done now.
    /// </summary>
    public bool SetProgress(float progress)
    {
        _progress = Mathf.Max(progress, 0f);
        bool doneNow = !_isDone && _progress >= _target;
        if (doneNow)
        {
            _isDone = true;
            PlayerPrefs.SetInt(string.Format(Done_Key, _type), 1);
        }
        PlayerPrefs.SetFloat(string.Format(Progress_Key, _type), _progress);
        return doneNow;
    }
}

/// <summary>
/// Keeps every quest's progress and offers a few of them at a time: the first ones in QuestTypes
/// order that are not done. The offer holds through a ride, so the quests done in it still show
/// as done at its end, and is renewed when the ride is over.
/// </summary>
public class QuestManager : MonoBehaviour
{
    private const int Invited_Count = 3;
    public const int Quest_Price = 100;

    private static QuestManager s_instance;

    private List<Quest> _allQuests = new List<Quest>();
    private List<Quest> _invitedsList = new List<Quest>();

    public event Action<Quest> QuestDoneEvent;

    public static QuestManager Instance
    {
        get
        {
            return s_instance;
        }
    }

    public List<Quest> InvitedsList
    {
        get { return _invitedsList; }
    }

    void Awake()
    {
        s_instance = this;
        foreach (QuestTypes type in Enum.GetValues(typeof(QuestTypes)))
        {
            _allQuests.Add(new Quest(type));
        }
        InviteQuests();
    }

    void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    void InviteQuests()
    {
        _invitedsList.Clear();
        foreach (Quest quest in _allQuests)
        {
            if (_invitedsList.Count == Invited_Count)
            {
                break;
            }
            if (!quest.IsDone)
            {
                _invitedsList.Add(quest);
            }
        }
    }

    Quest GetInvited(QuestTypes type)
    {
        return _invitedsList.Find(quest => quest.Type == type);
    }

    /// <summary>
    /// Adds the amount to an offered quest, or with absolute makes it the progress. Returns false
    /// when the quest is not offered or already done.
    /// </summary>
    public bool ProgressQuest(QuestTypes type, float amount, bool absolute)
    {
        Quest quest = GetInvited(type);
        if (quest == null || quest.IsDone)
        {
            return false;
        }
        if (quest.SetProgress(absolute ? amount : quest.Progress + amount))
        {
            Chauffeur.Instance.TempXp += quest.Reward;
            if (QuestDoneEvent != null)
            {
                QuestDoneEvent(quest);
            }
            PlayerPrefs.Save();
        }
        return true;
    }

    public void ResetQuest(QuestTypes type)
    {
        Quest quest = GetInvited(type);
        if (quest != null && !quest.IsDone)
        {
            quest.SetProgress(0f);
        }
    }

    /// <summary>
    /// Completes an offered quest for Quest_Price, paid from the ride's money when in a ride.
    /// </summary>
    public void BuyQuest(QuestTypes type)
    {
        Quest quest = GetInvited(type);
        if (quest == null || quest.IsDone)
        {
            return;
        }
        if (Taxicab.Instance != null)
        {
            Taxicab.Instance.ChangeMoney(-Quest_Price, false, 0, 0);
            Chauffeur.Instance.Money = Taxicab.Instance.Money;
        }
        else
        {
            Chauffeur.Instance.Money -= Quest_Price;
        }
        ProgressQuest(type, quest.Target, true);
    }

    /// <summary>
    /// At the end of a ride: the in-one-ride quests not done lose their progress, and the offer
    /// is renewed.
    /// </summary>
    public void PeogressZeroOnPlayQuests()
    {
        foreach (Quest quest in _allQuests)
        {
            if (quest.InOneRide && !quest.IsDone && quest.Progress > 0f)
            {
                quest.SetProgress(0f);
            }
        }
        PlayerPrefs.Save();
        InviteQuests();
    }
}
