/*
 * Drives the league screen, where one panel switches between a fetch message, a register page, a
 * ranking table and a finished page, and LeagueElement fills each table row. On a first opening,
 * OnEnable hides every page, wires the buttons and starts league initialization. Its callback
 * _Initialized picks the page from participation state: it either requests the current or last
 * table, whose callbacks build rows in MakeRankList, or shows the register page. A win event from
 * the league system replaces the shown page with the win or lose view. The static _closed flag is
 * shared by every panel: ClosePanel sets it, OnEnable clears it, and late callbacks check it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class LeagueElement : MonoBehaviour {
    public Text _rankText;
    public Text _nameText;
    public Text _scoreText;
    public Text _trophyText;
    public GameObject _myselfBadge;

    /// <summary>
    /// Fills one row. The badge shows only on the player's own row, which also turns its Image
    /// green.
    /// </summary>
    public void FillElement(int rank, string name, int score, int trophy, bool me){
        _rankText.text = rank.ToString ();
        _nameText.text = name;
        _scoreText.text = score.ToString ();
        _trophyText.text = trophy.ToString ();
        _myselfBadge.SetActive (me);
        if (me)
            GetComponent<Image> ().color = Color.green;
                
    }
}

public class LeaguePanel : MonoBehaviour
{

    public Button _closeButton;
    public GameObject _fetchDataMessage;
    public GameObject _failMessage;

    [Header("Register")]
    public GameObject _registerPageObj;
    public Text _daysText;
    public Text _groupSizeText;
    public Text _moreText;
    public Text _priceText;
    public Text _rewardText;
    public Button _registerButton;
    public RectTransform _lightAnimTr;


    [Header("Rank")]
    public GameObject _rankPageObj;
    public GameObject _rankPageContent;
    public GameObject _rankElementObj;
    public Text _remainingTimeTex;
    public GameObject _lastLeagueBadgeObj;

    [Header("Finished")]
    public GameObject _finishedPageObj;
    public GameObject _winObj;
    public GameObject _loseObj;
    public Button _claimButton;
    public Button _contineButton;
    public Text _remainingTimeNextTex;

    /// <summary>
    /// Both amounts are shown as grouped numbers (format N0). Only _reward changes money, and only
    /// through ClaimReward.
    /// </summary>
    public int _price =5000;
    public int _reward =50000;
    /// <summary>
    /// Static, so it outlives this panel and is shared by every instance. It is true from
    /// ClosePanel until the next OnEnable, and while it is true _Initialized does nothing.
    /// </summary>
    static bool _closed;
    /// <summary>
    /// Static, so once _Initialized has run with the panel open, later openings in any scene skip
    /// Initialize and call _Initialized directly.
    /// </summary>
    static bool _leagueSystemInitialized;


    /// <summary>
    /// Set by _Initialized. Once it is true, OnEnable only replays the opening bounce and keeps the
    /// page built before.
    /// </summary>
    bool _showedOnce=false;
        
    void Start(){
        _rankElementObj.SetActive(false);
    }

    void ClaimReward(){
        Chauffeur.Instance.Money += _reward;
        ClosePanel ();
    }

    void OnEnable(){
        _closed = false;
        SytaVel.LeagueSystem.UserName = Chauffeur.Instance.ChauffeurName;
        // A reopened panel keeps the page it built, so only a first opening shows the fetch
        // message.
        if (_showedOnce)
        {
            // Scales the AnimObject child from 0.3 to 1 in half a second with a bounce.
            // SetUpdate(true) lets the tween run while time is paused.
            var baloon = this.transform.FindChild("AnimObject") as RectTransform;
            baloon.localScale = new Vector3(0.3f, 0.3f, 1);

            baloon.DOScale(1,.5f).SetEase(Ease.OutBounce).SetUpdate(true);
            
            return;
        }


        _fetchDataMessage.SetActive (true);
        _registerPageObj.SetActive (false);
        _rankPageObj.SetActive (false);
        _finishedPageObj.SetActive (false);
        _failMessage.SetActive (false);

        _registerButton.onClick.AddListener (DoRegister);

        // Spins the light endlessly at one linear turn every 8 seconds.
        _lightAnimTr.DORotate (new Vector3 (0, 0, 360), 8, RotateMode.WorldAxisAdd).SetLoops(-1).SetEase(Ease.Linear);

        _closeButton.onClick.AddListener (ClosePanel);
        _contineButton.onClick.AddListener (ClosePanel);
        _claimButton.onClick.AddListener(ClaimReward);

        // Exceptions thrown while starting initialization are logged and show the fail message.
        try {
            if (_leagueSystemInitialized)
			        _Initialized ();
			    else
			        SytaVel.LeagueSystem.Initialize(() =>
			        {
			            _Initialized();
			        }
			        , User.CurrentUser.PlayfabID
			        , () => {
			        _failMessage.SetActive(true);
			        _fetchDataMessage.SetActive(false);
			    });
		} catch (System.Exception e) {
			Debug.Log (e.Message);
			_failMessage.SetActive(true);
			_fetchDataMessage.SetActive(false);
		}
        // Register-page figures are filled straight after initialization is started, whatever its
        // outcome.
        var league = SytaVel.LeagueSystem.Instance;
        _daysText.text = league.LeagueDays.ToString();
        _groupSizeText.text = league.GroupMaxSize.ToString();
        _moreText.text = league.GroupMaxSize.ToString();
        _priceText.text = _price.ToString("N0");
        _rewardText.text = _reward.ToString("N0");
        _claimButton.transform.FindChild("reward").GetComponent<Text>().text = _reward.ToString("N0");
    }
        
    /// <summary>
    /// A score of 0 is how the player enters a running league. ClosePanel may run again from
    /// _SubmitDone, where the _closed guard makes the second call do nothing.
    /// </summary>
    void DoRegister(){
        SubmitScore(0);
        ClosePanel ();
    }
        
    void _Initialized(){
        if (_closed)
            return;
        _leagueSystemInitialized = true;
        _showedOnce = true;

        // The countdown to the league's end arrives later in _TimeFetched.
        SytaVel.LeagueSystem.Instance.CurrentLeague.GetTimeToEndLeague (_TimeFetched);
        // Unsubscribed in OnDestroy, so a panel of an unloaded scene is not called.
        SytaVel.LeagueSystem.OnPlayerWinInLeague += SytaVel_LeagueSystem_OnPlayerWinInLeague;

        var partic=SytaVel.LeagueSystem.IsParticipating;
        var prevPartic=SytaVel.LeagueSystem.WasParticipatingInLastLeague;

        // If neither participating nor running, the last league's table is asked for; without
        // one, no page is switched on and the fetch message stays shown.
        if (partic)
        {
            // The rank page is shown by the table callback, which also hides the fetch message.
            _registerPageObj.SetActive (false);
            _finishedPageObj.SetActive (false);
            GetLeagueTable ();
        } else if (SytaVel.LeagueSystem.IsLeagueRunning)
        {
            _fetchDataMessage.SetActive (false);
            _registerPageObj.SetActive (true);
            _rankPageObj.SetActive (false);
        } else
            GetLastLeagueTable ();
    }

    void SytaVel_LeagueSystem_OnPlayerWinInLeague (SytaVel.LeagueState state, int rank)
    {
        // A win reported for the current league (its days over) or the last one ends it: rank 1
        // shows the win page; any other rank shows the lose page with that rank. The close button
        // is hidden, so continue or claim is the only way out.
        if(state==SytaVel.LeagueState.Current || state==SytaVel.LeagueState.Last)
        {
            _rankPageObj.SetActive (false);
            _registerPageObj.SetActive (false);
            _finishedPageObj.SetActive (true);
            _closeButton.gameObject.SetActive(false);
            bool win = rank == 1;
            _winObj.SetActive (win);
            _loseObj.SetActive (!win);
            // The rank child of the lose view is filled even on a win, where it stays hidden.
            _loseObj.transform.Find("rank").GetComponent<Text>().text = rank.ToString();
            // The countdown to the next league arrives in _TimeForNextLeagueFetched.
            SytaVel.LeagueSystem.GetTimeTStartOfNextLeague (_TimeForNextLeagueFetched);
        }
    }

    /// <summary>
    /// Splits seconds into days, hours of the day and minutes of the hour. For example, 90061 gives
    /// 1 day, 1 hour and 1 minute, and the leftover second is dropped. Zero seconds hides the
    /// countdown.
    /// </summary>
    void _TimeFetched(int seconds){
        var days=seconds/(24*60*60);
        var hours = seconds %(24*60*60)/60/60;
        var minutes=(seconds %(60*60))/60;
        _remainingTimeTex.gameObject.SetActive (seconds!=0);
        _remainingTimeTex.transform.Find ("day").GetComponent<Text> ().text = days.ToString ();
        _remainingTimeTex.transform.Find ("hour").GetComponent<Text> ().text = hours.ToString ();
        _remainingTimeTex.transform.Find ("minute").GetComponent<Text> ().text = minutes.ToString ();
    }
    /// <summary>
    /// Hours are not capped at a day, so 90061 seconds shows "25 : 1". Minutes have no leading
    /// zero.
    /// </summary>
    void _TimeForNextLeagueFetched(int seconds){
        var hours = seconds / 60/60;
        var minutes = (seconds % (60 * 60)) / 60;
        _remainingTimeNextTex.text =string.Format( "{0} : {1}" , hours, minutes);
    }

    /// <summary>
    /// Does nothing when no league is running. The result comes back in _SubmitDone.
    /// </summary>
    public void SubmitScore(int score){
        if(SytaVel.LeagueSystem.IsLeagueRunning )
            SytaVel.LeagueSystem.SubmitScore(score,_SubmitDone);
    }

    /// <summary>
    /// Only result 0 is handled, by closing the panel; any other value leaves it open.
    /// </summary>
    void _SubmitDone(int val){
        switch (val) {
        case 0:
            ClosePanel ();
            break;
        }
    }

    public void GetLeagueTable(){
        if(SytaVel.LeagueSystem.IsParticipating )
            SytaVel.LeagueSystem.GetRankingTable(_LeagueDataFetched);
    }

    void _LeagueDataFetched(List<SytaVel.LeagueSystem.LeaguePlayer> list){
        MakeRankList (list, false);
    }

    public void GetLastLeagueTable(){
        if (SytaVel.LeagueSystem.WasParticipatingInLastLeague)
            SytaVel.LeagueSystem.GetLastLeagueRankingTable (_LastLeagueDataFetched);
    }

    void _LastLeagueDataFetched(List<SytaVel.LeagueSystem.LeaguePlayer> list){
        MakeRankList (list, true);

    }

    /// <summary>
    /// Clears old rows, then adds one row per player in list order. Destroy is deferred to the end
    /// of the frame, so old rows still exist briefly. Rank is shown plus one, so a Rank of 0 reads
    /// "1".
    /// </summary>
    void MakeRankList (List<SytaVel.LeagueSystem.LeaguePlayer> list, bool isLast)
    {
        _fetchDataMessage.SetActive (false);
        _rankPageObj.SetActive (true);

        foreach (Transform item in _rankPageContent.transform) 
        {
            Destroy (item.gameObject);
        }
        foreach (var item in list) {
            var element=Instantiate (_rankElementObj,_rankPageContent.transform);
            element.SetActive (true);
            element.GetComponent<LeagueElement> ().FillElement (item.Rank + 1, item.Name, item.Score, item.Trophy, item.IsMe);
            element.transform.localScale = Vector3.one;
        }
    }

    public void ShowPanel(){
        gameObject.SetActive (true);

    }
    /// <summary>
    /// The _closed guard means repeated calls from buttons, registering and submitting hide the
    /// panel once.
    /// </summary>
    public void ClosePanel(){
        if(_closed)
            return;

        _closed = true;
        gameObject.SetActive (false);
    }

    /// <summary>
    /// Because both messages are hidden here, a reopened panel, which returns early in OnEnable,
    /// shows neither.
    /// </summary>
    void OnDisable(){
        _failMessage.SetActive (false);
        _fetchDataMessage.SetActive (false);
    }

    void OnDestroy(){
        SytaVel.LeagueSystem.OnPlayerWinInLeague -= SytaVel_LeagueSystem_OnPlayerWinInLeague;
    }

}
