/*
 * Runs a repeating league schedule on top of PlayFab: a persistent singleton logs the device in,
 * fetches server time through TimeService, and builds a current and a previous League whose
 * storage names and week index are derived from that date. Days since 2000/1/1 are split into
 * cycles of LeagueDays plus WaitingDays, and the cycles rotate through three slots, with the
 * previous league taking the slot before the current one. Callers go through the static members.
 * Initialize needs Instance, which Awake sets. The league queries need CurrentLeague and
 * LastLeague, which exist only once InitLeagues has run. The display name is kept in step between
 * the local UserName and the server's title display name.
 */
using System;
using System.Collections.Generic;

using PlayFab;
using PlayFab.ClientModels;

using UnityEngine;
using UnityEngine.UI;

namespace SytaVel
{
    /// <summary>
    /// TimeService is fetched in Awake and used by GetCurrentDate, so this component has to sit on
    /// the same object.
    /// </summary>
    [RequireComponent(typeof(TimeService))]
    public class LeagueSystem : MonoBehaviour
    {

        #region Fields

        #region Player
        /// <summary>
        /// Set from the login result, or from the id passed to Initialize when a client is already
        /// logged in; the GetAccountInfo request in Initialize reads it.
        /// </summary>
        [HideInInspector]
        public string PlayFabId;

        /// <summary>
        /// Copied into PlayFabSettings.TitleId only on the path where Init performs the login
        /// itself.
        /// </summary>
        public string TitleId = "Enter Playfab TitleID";

        /// <summary>
        /// "*" marks that no server display name has arrived yet; while it holds, UserName changes
        /// stay local and nothing is sent.
        /// </summary>
        private static string playfabUsername = "*";
        /// <summary>
        /// Local display name; SetServerName fills it from the server only when it is still null or
        /// empty.
        /// </summary>
        private static string username;
        /// <summary>
        /// False while a login is pending; set true after a successful login or when a client was
        /// already logged in. UpdateServerName sends nothing while it is false.
        /// </summary>
        public bool IsOnline;

        #endregion

        #region LeageSystem
        /// <summary>
        /// Set in Awake; each newly awoken instance replaces the previous one.
        /// </summary>
        private static LeagueSystem _refrence;

        //events:
        private System.Action _OnFailedAction = delegate { };

        /// <summary>
        /// Passed to both League.Init calls.
        /// </summary>
        public int GroupMaxSize = 5;
        /// <summary>
        /// LeagueDays plus WaitingDays is the cycle length in days used by every date calculation
        /// below; with these defaults a cycle is 7 days.
        /// </summary>
        public int WaitingDays = 1;
        public int LeagueDays = 6;
        public League CurrentLeague;
        public League LastLeague;

        [HideInInspector]
        public TimeService MyTimeService;
        #endregion

        #region TimeControll
        /// <summary>
        /// When true, GetCurrentDateTime returns DatePlusCatch instead of the local clock;
        /// SetDateTime turns it on and nothing in this class turns it off.
        /// </summary>
        [HideInInspector]
        public bool FakeDate;
        public DateTime DatePlusCatch = new DateTime();
        #endregion;

        #endregion


        #region Player

        /// <summary>
        /// Before a server name has arrived the new name is only stored; after that each change
        /// goes through PlayfabUsername and is sent when it differs from the server's name.
        /// </summary>
        public static string UserName
        {
            get
            {
                return username;
            }
            set
            {
                username = value;

                if (playfabUsername != "*")
                {
                    PlayfabUsername = username;
                }

            }
        }
        private static string PlayfabUsername
        {
            get
            {
                return playfabUsername;
            }
            set
            {

                // A name that differs from the server's is sent, and becomes the server's name.
                if (value != playfabUsername)
                {
                    playfabUsername = value;
                    UpdateServerName(value);
                }
            }
        }

        /// <summary>
        /// Sends the name only while IsOnline. On success the returned name is written back through
        /// UserName, which then matches playfabUsername, so no second request follows. Errors are
        /// ignored and the caches keep the new name.
        /// </summary>
        private static void UpdateServerName(string newName)
        {
            if (LeagueSystem.Instance.IsOnline)
            {
                UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest()
                {
                    DisplayName = newName
                };
                PlayFabClientAPI.UpdateUserTitleDisplayName(request,
                    result =>
                        {
                            LeagueSystem.UserName = result.DisplayName;
                        },
                    error =>
                        {

                        });
            }
        }

        /// <summary>
        /// Reconciles the server's name with the local one: an empty local name adopts the
        /// server's, while a non-empty local name wins and is pushed to the server. For example,
        /// server name X and local name Y leaves both caches at Y and sends an update for Y.
        /// </summary>
        public static void SetServerName(string name)
        {
            playfabUsername = name;

            if (playfabUsername != username)
            {
                if (string.IsNullOrEmpty(username))
                {
                    username = playfabUsername;
                }
                else
                {
                    playfabUsername = username;
                    UpdateServerName(username);
                }
            }
        }

        /// <summary>
        /// Use this only in editor. When you made a change in ranking table.
        /// </summary>
        [ContextMenu("ReserPlayerPrefs")]
        public void ResetPlayerPrefs()
        {
            // Clears every PlayerPrefs key of the application.
            PlayerPrefs.DeleteAll();
        }   

        #endregion

        #region static

        public static LeagueSystem Instance
        {
            // Null until a LeagueSystem has run Awake.
            get { return _refrence; }
        }
        public static event Action OnInitialize;
        public static event LeaguePlayerWin OnPlayerWinInLeague;

        /// <summary>
        /// Does nothing when no instance exists yet. The account-info request is started but not
        /// awaited: OnInit and OnInitialize fire right after it is sent, so the server display name
        /// may arrive later through SetServerName.
        /// </summary>
        public static void Initialize(Action OnInit = null, string playFabId = "",System.Action onFailedAction = null)
        {

            if (Instance != null)
            {
                Instance._OnFailedAction = onFailedAction;
                Instance.Init(() =>
                {
                    try
                    {
                        var request = new GetAccountInfoRequest { PlayFabId = Instance.PlayFabId };
                        PlayFabClientAPI.GetAccountInfo(request,
                            result =>
                                {
                                    // Runs asynchronously, after the init callbacks have already
                                    // fired; errors from GetAccountInfo are ignored.
                                    SetServerName(result.AccountInfo.TitleInfo.DisplayName);
                                },
                            error =>
                                {

                                });

                        if (OnInit != null)
                        {
                            OnInit();
                        }

                        if (LeagueSystem.OnInitialize != null)
                        {
                            LeagueSystem.OnInitialize();
                        }
                    }
                    catch (Exception e)
                    {
                        throw;
                    }

                }, playFabId);
            }

        }
        /// <summary>
        /// The log lines only report why the result is false. A destroyed Instance also yields
        /// false through Unity's object-to-bool conversion.
        /// </summary>
        public static bool IsLeagueRunning
        {
            get
            {
                if (Instance == null)
                {
                    Debug.Log("instance is null");
                }

                else if (Instance.CurrentLeague == null)
                {
                    Debug.Log("current league is null");
                }

                return LeagueSystem.Instance && Instance.CurrentLeague != null && Instance.CurrentLeague.IsLeagueRunning;
            }
        }
        public static bool IsParticipating
        {
            get
            {
                // Throws until the league has loaded its availability; it also requires Instance
                // and CurrentLeague to exist.
                if (Instance.CurrentLeague.LeagueAvailble == AvailbltyState.None)
                {
                    throw new UnityException("This League data is not availble yet. Plaese wait for OnInitilize event.");
                }
                return Instance.CurrentLeague.LeagueAvailble == AvailbltyState.Registered;
            }
        }
        public static bool WasParticipatingInLastLeague
        {
            get
            {
                if (Instance.CurrentLeague.LeagueAvailble == AvailbltyState.None)
                {
                    throw new UnityException("This League data is not availble yet. Plaese wait for OnInitilize event.");
                }
                return Instance.LastLeague.LeagueAvailble == AvailbltyState.Registered;
            }
        }

        /// <summary>
        /// Needs a completed Initialize, since CurrentLeague is created in InitLeagues.
        /// </summary>
        public static void SubmitScore(int score, Action<int> OnSubmit = null)
        {
            Instance.CurrentLeague.SubmitScore(score, OnSubmit);
        }

        public static void GetRankingTable(Action<List<LeaguePlayer>> onTableLoaded)
        {

            // A null callback skips the request entirely.
            if (onTableLoaded != null)
            {
                Instance.CurrentLeague.GetRanking(onTableLoaded);
            }

        }

        public static void GetLastLeagueRankingTable(Action<List<LeaguePlayer>> onTableLoaded)
        {

            if (onTableLoaded != null)
            {
                Instance.LastLeague.GetRanking(onTableLoaded);
            }

        }

        public static event System.Action<string> OnFailedToConnectToServer;
        /// <summary>
        /// Raising the event is a no-op when nobody has subscribed.
        /// </summary>
        public static void FailedToConnectToServer(string errorMessage)
        {
            if (OnFailedToConnectToServer != null)
            {
                OnFailedToConnectToServer(errorMessage);
            }
        }

        /// <summary>
        /// Both time queries ask CurrentLeague, including the one about the next league.
        /// </summary>
        public static void GetTimeToEndOfLeague(System.Action<int> seconds)
        {
            Instance.CurrentLeague.GetTimeToEndLeague(seconds);
        }

        public static void GetTimeTStartOfNextLeague(System.Action<int> seconds)
        {
            Instance.CurrentLeague.GetTimeToStartNextLeague(seconds);    
        }

        #endregion

        #region LeageSystem

        void Start()
        {
            DontDestroyOnLoad(gameObject);
        }
        void Awake()
        {
            // Setting Instance in Awake lets Initialize called from any Start method find it.
            // TimeService is guaranteed on this object by the RequireComponent attribute.
            _refrence = this;
            DontDestroyOnLoad(gameObject);
            MyTimeService = GetComponent<TimeService>();
        }

        /// <summary>
        /// Either logs in first and then builds the leagues, or builds them at once when a client
        /// session already exists. OnInit runs only after InitLeagues reports both leagues ready.
        /// </summary>
        private void Init(Action OnInit, string playFabId = "")
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                IsOnline = false;
                // PlayFab needs the title id before the first API call.
                PlayFabSettings.TitleId = TitleId;

                // CreateAccount lets the first login on a device create the account, so later
                // logins with the same id reach the same player.
                var request = new LoginWithCustomIDRequest
                {
                    CustomId = SystemInfo.deviceUniqueIdentifier + "10",
                    CreateAccount = true
                };
                PlayFabClientAPI.LoginWithCustomID(request, r =>
                {
                    PlayFabId = r.PlayFabId;

                    // IsOnline is set before InitLeagues starts, not when it finishes: with the
                    // server time cached, InitLeagues builds the leagues at once.
                    LeagueSystem.Instance.IsOnline = true;
                    InitLeagues(() =>
                    {
                        OnInit();
                    });
                }, OnLoginFailure);

            }
            else
            {
                // On this path the caller's playFabId is used as given; the empty default leaves
                // PlayFabId empty.
                PlayFabId = playFabId;

                LeagueSystem.Instance.IsOnline = true;
                InitLeagues(() =>
                {
                    OnInit();
                });
            }
        }
        /// <summary>
        /// Only logs and calls the failure callback; IsOnline stays false and no retry is made.
        /// </summary>
        private void OnLoginFailure(PlayFabError error)
        {
            Debug.LogWarning("Something went wrong with your first API call.  :(");

            if (_OnFailedAction != null)
            {
                _OnFailedAction();
            }
        }

        /// <summary>
        /// Each call replaces both leagues with new objects. Each Init callback sets its own flag
        /// and checks the other's. Suc therefore fires from whichever of the two completes second.
        /// </summary>
        private void InitLeagues(System.Action Suc)
        {
            CurrentLeague = new League();
            LastLeague = new League();

            bool currentReady = false;
            bool lastReady = false;

            System.Action<DateTime> _function = (DateTime d) =>
                {
                    // The storage names and the week index all come from the server date d.
                    CurrentLeague.Init(LeagueState.Current, GroupMaxSize, GetCurrentMathInfoName(d), GetCurrentScoreWeekName(d), GetCurrentWeek(d), () =>
                    {
                        currentReady = true;

                        if (lastReady)
                        {
                            Suc();
                        }
                    });
                    // The last league uses the previous slot in the three-slot rotation. Day 100
                    // with 7-day cycles gives current slot 2 (MatchInfo3, MatchScore3) and last
                    // slot 1 (MatchInfo2, MatchScore2).
                    LastLeague.Init(LeagueState.Last, GroupMaxSize, GetLastMathInfoName(d), GetLastScoreWeekName(d), GetLastWeekInt(d), () =>
                    {
                        lastReady = true;

                        if (currentReady)
                        {
                            Suc();
                        }
                    });
                    // Subscribed after both Init calls are started; OnDisable removes these
                    // handlers.
                    CurrentLeague.OnPlayerWin += CurrentLeague_OnPlayerWin;
                    LastLeague.OnPlayerWin += LastLeague_OnPlayerWin;
                };

            System.Action<string> failedBecause = delegate(string error)
            {
                Debug.Log("Cant " + error);
                if (_OnFailedAction != null)
                {
                    _OnFailedAction();
                }
            };

            // If the time fetch fails, neither league is initialised, Suc is never called and the
            // failure callback runs.
            GetCurrentDate(_function, failedBecause);
        }

        /// <summary>
        /// Both handlers turn a league's win into the static OnPlayerWinInLeague event, tagged with
        /// the league it came from.
        /// </summary>
        private void LastLeague_OnPlayerWin(int rank)
        {
            if (OnPlayerWinInLeague != null)
            {
                OnPlayerWinInLeague(LeagueState.Last, rank);
            }
        }

        void CurrentLeague_OnPlayerWin(int rank)
        {
            if (OnPlayerWinInLeague != null)
            {
                OnPlayerWinInLeague(LeagueState.Current, rank);
            }
        }

        /// <summary>
        /// Only use when testing.
        /// </summary>
        /// <param name="d"></param>
        public void SetDateTime(DateTime d)
        {
            // The fake date affects only GetCurrentDateTime and the parameterless name methods.
            // InitLeagues still uses server time from TimeService.
            FakeDate = true;

            DatePlusCatch = d;
        }

        /// <summary>
        /// Gets current date time from server
        /// Result void funtions which get a DateTime value
        /// </summary>
        /// <param name="_function">Result function</param>
        public void GetCurrentDate(System.Action<DateTime> _function, System.Action<string> failed)
        {
            // With a null _function nothing is requested and neither callback runs. On a fetch
            // error failed is invoked directly, so it must be non-null whenever the fetch can
            // fail.
            if (_function != null)
            {
                MyTimeService.GetTime((DateTime result) => {
                    _function(result);
                },
                (string error)=>
                    {
                        failed(error);
                    }
                );
            }
        }

        /// <summary>
        /// Current date time. Uses SetDateTime to modifay
        /// </summary>
        /// <returns>current DateTime</returns>
        public DateTime GetCurrentDateTime()
        {
            DateTime d = new DateTime();
            if (FakeDate)
            {
                d = DatePlusCatch;
            }
            else
            {
                // Local device time, not server time.
                d = DateTime.Now;
            }

            return d;
        }

        /// <summary>
        /// This name is used to get current match information. Ex(MatchInfo5).
        /// </summary>
        /// <returns>Name</returns>
        public string GetCurrentMathInfoName()
        {
            // The parameterless overloads use GetCurrentDateTime, so they follow SetDateTime.
            // InitLeagues passes the server date to the DateTime overloads instead.
            int id = GetCurrentWeek(GetCurrentDateTime());

            // Slots 0 to 2 become suffixes 1 to 3.
            string name = "MatchInfo" + (id + 1).ToString();

            return name;
        }

        /// <summary>
        /// This name is used to get current match information. Ex(MatchInfo5).
        /// </summary>
        /// <param name="dateTime">Time to calculate with</param>
        /// <returns>Name</returns>
        public string GetCurrentMathInfoName(DateTime dateTime)
        {
            int id = GetCurrentWeek(dateTime);

            string name = "MatchInfo" + (id + 1).ToString();

            return name;
        }
        /// <summary>
        /// This name is used to get current match Score. Ex(MatchScore5).
        /// </summary>
        /// <returns>Name</returns>
        public string GetCurrentScoreWeekName()
        {
            int id = GetCurrentWeek(GetCurrentDateTime());

            string name = "MatchScore" + (id + 1).ToString();

            return name;
        }

        /// <summary>
        /// This name is used to get current match Score. Ex(MatchScore5).
        /// </summary>
        /// <param name="dateTime">Time to calculate with</param>
        /// <returns>Name</returns>
        public string GetCurrentScoreWeekName(DateTime dateTime)
        {
            int id = GetCurrentWeek(dateTime);

            string name = "MatchScore" + (id + 1).ToString();

            return name;
        }

        /// <summary>
        /// Gets Last match week int
        /// </summary>
        /// <returns>Last League week</returns>
        ///
        public int GetLastWeekInt()
        {
            // Maps each slot to the one before it in the rotation: 0 to 2, 1 to 0 and 2 to 1. Any
            // other value returns 0. That happens for dates more than one cycle before 2000/1/1,
            // because the C# remainder keeps the sign of the negative cycle count.
            switch (GetCurrentWeek(GetCurrentDateTime()))
            {
                case 0:
                    return 2;
                case 1:
                    return 0;
                case 2:
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// Gets Last match week int to match dateTime
        /// </summary>
        /// <param name="dateTime">Time to calculate with</param>
        /// <returns>Last League week</returns>
        public int GetLastWeekInt(DateTime dateTime)
        {
            // Same mapping as the parameterless overload, applied to the given date.
            switch (GetCurrentWeek(dateTime))
            {
                case 0:
                    return 2;
                case 1:
                    return 0;
                case 2:
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// This name is used to get Last match information. Ex(MatchInfo5).
        /// </summary>
        /// <returns>Name</returns>
        public string GetLastMathInfoName()
        {
            int id = GetLastWeekInt();

            string name = "MatchInfo" + (id + 1).ToString();

            return name;
        }

        /// <summary>
        /// This name is used to get League match information. Ex(MatchInfo5).
        /// </summary>
        /// <param name="dateTime">Time to calculate with</param>
        /// <returns>Name</returns>
        public string GetLastMathInfoName(DateTime dateTime)
        {
            int id = GetLastWeekInt(dateTime);

            string name = "MatchInfo" + (id + 1).ToString();

            return name;
        }

        /// <summary>
        /// This name is used to get Last match Score. Ex(MatchScore5).
        /// </summary>
        /// <returns>Name</returns>
        public string GetLastScoreWeekName()
        {
            int id = GetLastWeekInt();

            string name = "MatchScore" + (id + 1).ToString();

            return name;
        }

        /// <summary>
        /// This name is used to get Last match Score. Ex(MatchScore5).
        /// </summary>
        /// <param name="dateTime">Time to calculate with</param>
        /// <returns>Name</returns>
        public string GetLastScoreWeekName(DateTime dateTime)
        {
            int id = GetLastWeekInt(dateTime);

            string name = "MatchScore" + (id + 1).ToString();

            return name;
        }
        /// <summary>
        /// Returns counts seconds from 2000/1/1 to parameter date
        /// </summary>
        /// <param name="t">check this</param>
        /// <returns>seconds that pass</returns>
        public int GetCurrentTimeInSecond(DateTime t)
        {
            // Whole days since 2000/1/1 times 86400 plus the time of day. Milliseconds are dropped
            // and dates before 2000 give negative values. For 2000/1/2 06:00:30 the result is
            // 86400 + 21600 + 30 = 108030.
            int second = 0;
            second += t.Second;
            second += t.Minute * 60;
            second += t.Hour * (60 * 60);
            second += (t.Date - new DateTime(2000, 1, 1)).Days * (24 * 60 * 60);

            return second;
        }

        /// <summary>
        /// Gets the week index:
        /// </summary>
        /// <param name="w">Check this day</param>
        /// <returns>0,1,2. 0 is first week, 1 is second, 2 is third.</returns>
        public int GetCurrentWeek(DateTime w)
        {
            int week = 0;
            // Integer division turns the seconds back into whole days since 2000/1/1 and then into
            // the number of completed cycles; that count modulo 3 is the slot. Day 100 with 7-day
            // cycles gives 100 / 7 = 14 and 14 % 3 = 2.
            int day = GetCurrentTimeInSecond(w) / 60 / 60 / 24;
            int divid = day / (LeagueDays + WaitingDays);

            week = divid % 3;
            return week;
        }

        /// <summary>
        /// The same cycle count as GetCurrentWeek before the modulo, so it keeps growing over time;
        /// day 100 with 7-day cycles gives 14.
        /// </summary>
        public int GetNumberOfWeek(DateTime date)
        {
            int num = 0;
            int day = GetCurrentTimeInSecond(date) / 60 / 60 / 24;
            int divid = day / (LeagueDays + WaitingDays);

            num = divid;

            return num;
        }
        /// <summary>
        /// The result is in the same seconds as GetCurrentTimeInSecond. Days beyond
        /// about 24,855 exceed int.
        /// </summary>
        public int GetSecondOfDay(int day)
        {
            return day *= 24 * 60 * 60;
        }
        /// <summary>
        /// The cycle starts on day divid and its league part lasts LeagueDays days. The check is
        /// inclusive at both ends, so the exact midnight ending the league part still counts. With
        /// 7-day cycles and day 100 the cycle starts on day 98 and ends on day 104. The result is
        /// true from day 98 00:00 up to and including day 104 00:00:00, and false for the rest of
        /// day 104.
        /// </summary>
        public bool IsLeagueDays(DateTime date)
        {
            int allSeconds = GetCurrentTimeInSecond(date);

            int Day = allSeconds / 60 / 60 / 24;
            int divid = Day / (LeagueDays + WaitingDays);
            divid = divid * (LeagueDays + WaitingDays);

            int lastDay = divid + LeagueDays;
            int endSec = GetSecondOfDay(lastDay);
            int startSec = GetSecondOfDay(divid);

            if (allSeconds >= startSec && allSeconds <= endSec)
            {
                return true;
            }

            return false;


        }

        /// <summary>
        /// Gets the day index in a cycle of three days:
        /// </summary>
        /// <param name="w">Check this day</param>
        /// <returns>0,1,2.</returns>
        public int GetCurrentDay3(DateTime w)
        {
            int week = 0;
            // This uses the whole-day numbers of GetCurrentTimeInSecond, real days since 2000/1/1.
            int day = GetCurrentTimeInSecond(w) / 60 / 60 / 24;

            // Counts plain days rather than league cycles, so the value changes every day and
            // repeats every three days; day 100 gives 1.
            week = day % 3;
            return week;
        }
        #endregion

        #region Events

        /// <summary>
        /// Unsubscribing only affects the leagues that exist at this moment.
        /// </summary>
        void OnDisable()
        {
            if (CurrentLeague != null)
            {
                CurrentLeague.OnPlayerWin -= CurrentLeague_OnPlayerWin;
            }

            if (LastLeague != null)
            {
                LastLeague.OnPlayerWin -= LastLeague_OnPlayerWin;
            }

        }

        #endregion


        /// <summary>
        /// Data for one row of a ranking table. The string-based AddPlayer sets only Name,
        /// PlayFabId and Score, leaving Rank, Trophy, LastAwardWeek and IsMe at their defaults.
        /// </summary>
        [System.Serializable]
        public class LeaguePlayer
        {
            public string Name;
            public string PlayFabId;
            public int Score;
            public int Rank;
            public int Trophy;
            public int LastAwardWeek;
            public bool IsMe;
        }
        [System.Serializable]
        public class LeagueRanking
        {
            public List<LeaguePlayer> Players = new List<LeaguePlayer>();
            public void AddPlayer(LeaguePlayer player)
            {
                Players.Add(player);
            }
            public void AddPlayer(string name, string playfabId, int score)
            {
                LeaguePlayer Player = new LeaguePlayer();
                // A null or empty name falls back to the PlayFab id, so the row still has a name
                // to show.
                if (!string.IsNullOrEmpty(name))
                {
                    Player.Name = name;
                }
                else
                {
                    Player.Name = playfabId;
                }
                Player.PlayFabId = playfabId;
                Player.Score = score;
                Players.Add(Player);
            }
            public void RemovePlayer(LeaguePlayer player)
            {
                // List.Remove drops the first entry equal to player; LeaguePlayer does not
                // override equality, so entries are matched by reference.
                Players.Remove(player);
            }
            public void SortPlayers()
            {
                // Highest score first. List.Sort is unstable, so players with equal scores may
                // come out in any order, and Rank is not updated here.
                Players.Sort((LeaguePlayer p1, LeaguePlayer p2) => p2.Score.CompareTo(p1.Score));
            }
        }

        /// <summary>
        /// Carries which league, current or last, raised the win, and the rank that league
        /// reported.
        /// </summary>
        public delegate void LeaguePlayerWin(LeagueState State, int Rank);
    }
}
