/*
 * Tracks one weekly league group for the local player, using PlayFab statistics and a server time
 * service reached through LeagueSystem.Instance. Init resets the lists, stores the state (current
 * or last week) and the group size, then checks registration with a leaderboard query around the
 * player, which also starts a ranking refresh. GetRanking finds the player's group on the
 * match-info leaderboard; GetPlayersScore then fetches scores, trophies and award weeks through a
 * cloud script, builds and sorts MyPlayers, and may grant a weekly award. SubmitScore registers
 * the player first when needed, writes the week's score and retries on failure. Almost every step
 * is asynchronous, and errors raised inside callbacks are thrown as UnityException.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace SytaVel
{
	public class League
	{
		/// <summary>
		/// Read from LeagueSystem.Instance when the object is constructed, so that instance must
		/// already exist; Init overwrites the value with its groupMaxSize argument.
		/// </summary>
		private int GroupMaxSize = LeagueSystem.Instance.GroupMaxSize;
		//INTERFACE

		public delegate void LeaguePlayerWinDelegate (int rank);

		/// <summary>
		/// Raised by playerWin after an award is stored, with a 1-based rank, so first place is
		/// reported as 1.
		/// </summary>
		public event LeaguePlayerWinDelegate OnPlayerWin;
		//INTERFACE END

		//variable INTERFACE
		public List<PlayerLeaderboardEntry> PlayerList;
		public Dictionary<string, int> PlayerScores;
		//variable INTERFACE END

		//PUBLIC
		public List<LeagueSystem.LeaguePlayer> MyPlayers;

		/// <summary>
		/// Public mirror of isAvailbe, kept in step by IsAvailabile, GetRanking and
		/// RegisterNewWeek.
		/// </summary>
		public AvailbltyState LeagueAvailble;

		/// <summary>
		/// Set only by GetTimeToEndLeague, so it stays false until that method has run.
		/// </summary>
		public bool IsLeagueRunning;
		//PUBLIC END

		public LeagueState MyState;
		/// <summary>
		/// True once the local player has a nonzero match-info statistic for this league.
		/// SubmitScore reads it to decide whether to register first, and RegisterNewWeek refuses to
		/// run while it is true.
		/// </summary>
		private bool isAvailbe = false;

		//Action
		private Action<FuncErrorState> errorLoadLeage;
		//Action END

		public LeagueSystem.LeaguePlayer GetLocalPlayer ()
		{
			// Scans the whole list and keeps the last entry with IsMe set; returns null if none is
			// marked. MyPlayers must have been created by Init.
			LeagueSystem.LeaguePlayer returnPlayer = null;
			for (int i = 0; i < MyPlayers.Count; i++) {
				if (MyPlayers [i].IsMe) {
					returnPlayer = MyPlayers [i];
				}
			}
			return returnPlayer;
		}

		string myMatchInfoName (DateTime dateTime)
		{
			// Picks the match-info statistic for the week this league represents; any other state
			// falls back to the current week's name.
			switch (MyState) {
			case LeagueState.Current:
				return LeagueSystem.Instance.GetCurrentMathInfoName (dateTime);
			case LeagueState.Last:
				return LeagueSystem.Instance.GetLastMathInfoName (dateTime);
			}
			return LeagueSystem.Instance.GetCurrentMathInfoName (dateTime);
		}

		string myMatchScoreName (DateTime dateTime)
		{
			// Unlike myMatchInfoName, any state other than Current or Last falls back to the last
			// week's score name.
			switch (MyState) {
			case LeagueState.Current:
				return LeagueSystem.Instance.GetCurrentScoreWeekName (dateTime);
			case LeagueState.Last:
				return LeagueSystem.Instance.GetLastScoreWeekName (dateTime);
			}
			return LeagueSystem.Instance.GetLastScoreWeekName (dateTime);
		}

		public void Init (LeagueState state, int groupMaxSize, string matchInfoMatch,string matchScoreName,int weekNumber, Action OnEnd)
		{
			
			//Reset list
			PlayerList = new List<PlayerLeaderboardEntry> ();
			MyPlayers = new List<LeagueSystem.LeaguePlayer> ();
			PlayerScores = new Dictionary<string, int> ();
			MyState = state;
			GroupMaxSize = groupMaxSize;
			//try service online and get playerdat	
			try {
			 
				// IsAvailabile throws at once when the league system is offline, and this try
				// catches that. OnEnd is called after the registration check, and for the current
				// league only after the time to the end has been fetched.
				IsAvailabile (delegate(bool response) {
					if (MyState == LeagueState.Current) {
					
						try {
							GetTimeToEndLeague (delegate (int i) {
								OnEnd.Invoke ();
							
							});
						} catch (Exception e) {
							// Only an exception with this exact message still invokes OnEnd; every
							// exception is rethrown afterwards.
							if (e.Message == "Current League's time is over. not imposible to register.") {
								OnEnd.Invoke ();
							}
							throw;
						}
					} else {
						OnEnd.Invoke ();
					}
				});

			} catch (Exception e) {
				Debug.Log ("Exception caught:" + e.Message);
			}


		}

		void IsAvailabile (Action<bool> result)
		{
			if (!LeagueSystem.Instance.IsOnline) {
				throw new UnityException ("League system is not initilized. Please call league system Init first.");
			}
				
			// Asks for at most two entries around the local player, which is enough to see whether
			// the player's own entry is on this week's match-info leaderboard.
			LeagueSystem.Instance.MyTimeService.GetTime (delegate(DateTime timeResult) {
				// We need check if player is playing in current week or not.
				GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest {
					StatisticName = myMatchInfoName (timeResult),
					MaxResultsCount = 2
				};

				PlayFabClientAPI.GetLeaderboardAroundPlayer (request, (GetLeaderboardAroundPlayerResult response) => {
					//we don't need top user. so we use 2 MaxResultsCount and check playfabId
					PlayerLeaderboardEntry localdata = new PlayerLeaderboardEntry ();

					isAvailbe = false;

					for (int i = 0; i < response.Leaderboard.Count; i++) {
						// A player counts as registered only with a matching id and a nonzero
						// value, so a stored value of 0 reads as not registered.
						if (response.Leaderboard [i].PlayFabId == LeagueSystem.Instance.PlayFabId && response.Leaderboard [i].StatValue != 0) {
							LeagueAvailble = AvailbltyState.Registered;
							isAvailbe = true;
							result (true);
						}  
					}
					if (!isAvailbe) {
						LeagueAvailble = AvailbltyState.NotRegister;
					
						isAvailbe = false;
						result (false);
					}
					try {
						// Refreshes PlayerList and MyPlayers with an empty callback. A
						// UnityException thrown synchronously, for example when offline, is
						// swallowed here.
						GetRanking (delegate(List<LeagueSystem.LeaguePlayer> players) {
						
						});

					} catch (UnityException) {

					}
				}, (PlayFabError error) => {
					throw new UnityException ("Playfab dont send response. playfab error :" + error.ErrorMessage);
				});

			}, delegate(string timeError) {
				throw new UnityException ("Time service is not availble. Please Check internet connection or try later.");

			});


		}


		void RegisterNewWeek (Action suc)
		{
			if (isAvailbe == true) {
				throw new UnityException ("Player is registered in current league. Not possible to register again.");
			}

			// Registration writes only to the current week's leaderboard, so it is refused for the
			// last-week league.
			if (MyState == LeagueState.Last) {
				throw new UnityException ("Last League's time is over. not imposible to register.");
			
			}

			//checkService

			if (!LeagueSystem.Instance.IsOnline) {
				throw new UnityException ("League system is not initilized. Please call league system Init first.");

			}
				
			LeagueSystem.Instance.MyTimeService.GetTime (delegate(DateTime timeResult) {
				Debug.Log ("IsLeagueDays : " + LeagueSystem.Instance.IsLeagueDays (timeResult));
				if (!LeagueSystem.Instance.IsLeagueDays (timeResult)) {
					throw new UnityException ("Current League's time is over. not imposible to register.");
				}

				int CurrentWeek = myWeekNumber (timeResult);



				string ClientWithCurrentLeagueMatchInfo = myMatchInfoName (timeResult);

				// Registration value is Int32.MaxValue minus the current time in seconds. It
				// shrinks as time passes, so an earlier registration stores a larger number, and
				// for any realistic time it stays nonzero, which the registration checks require.
				int calculateTaileTime = (Int32.MaxValue - LeagueSystem.Instance.GetCurrentTimeInSecond (timeResult));
				//submit and save tale time

				List<StatisticUpdate> values = new List<StatisticUpdate> ();
				values.Add (new StatisticUpdate () { StatisticName = ClientWithCurrentLeagueMatchInfo, Value = calculateTaileTime });

				var statreq = new UpdatePlayerStatisticsRequest {
					Statistics = values
				}; 
				PlayFabClientAPI.UpdatePlayerStatistics (statreq, 
					(UpdatePlayerStatisticsResult result) => {
						suc ();
						LeagueAvailble = AvailbltyState.Registered;
						
						isAvailbe = true;
					},
					(PlayFabError error) => {
						LeagueAvailble = AvailbltyState.NotRegister;
						
						isAvailbe = false;
						throw new UnityException ("Playfab dont send response. playfab error :" + error.ErrorMessage);
					});
			}, delegate(string timeError) {
				throw new UnityException ("Time service is not availble. Please Check internet connection or try later.");

			});
		}

		int myWeekNumber (DateTime dateTime)
		{

			// Picks the week number for the week this league represents; any other state uses the
			// current week.
			switch (MyState) {
			case LeagueState.Current:
				return LeagueSystem.Instance.GetCurrentWeek (dateTime);
			case LeagueState.Last:
				return LeagueSystem.Instance.GetLastWeekInt (dateTime);
			}
			return LeagueSystem.Instance.GetCurrentWeek (dateTime);
		}


		//get ranking of the player's group. if player isn't registered in league the lists are cleared.
		public void GetRanking (Action<List<LeagueSystem.LeaguePlayer>> onTableLoaded)
		{
			if (!LeagueSystem.Instance.IsOnline) {
				throw new UnityException ("League system is not initilized. Please call league system Init first.");
			}
							
			LeagueSystem.Instance.MyTimeService.GetTime (delegate(DateTime timeResult) {
				// We need check if player is playing in current week or not.
				GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest {
					StatisticName = myMatchInfoName (timeResult),
					MaxResultsCount = 2
				};

				PlayFabClientAPI.GetLeaderboardAroundPlayer (request, (GetLeaderboardAroundPlayerResult result) => {
					//we don't need top user. so we use 2 MaxResultsCount and check playfabId
					PlayerLeaderboardEntry localdata = new PlayerLeaderboardEntry ();

					isAvailbe = false;

					for (int i = 0; i < result.Leaderboard.Count; i++) {
						if (result.Leaderboard [i].PlayFabId == LeagueSystem.Instance.PlayFabId && result.Leaderboard [i].StatValue != 0) {
							localdata = result.Leaderboard [i];
							LeagueAvailble = AvailbltyState.Registered;
							
							isAvailbe = true;
							break;
						}  
					}
					if (!isAvailbe) {
						LeagueAvailble = AvailbltyState.NotRegister;
						//display, lider board isn't availble
						PlayerList.Clear ();
						MyPlayers.Clear ();
						return;
					}



					//get first place
					int firstPlace = (Mathf.RoundToInt (localdata.Position / GroupMaxSize)) * GroupMaxSize;

					// Fetches up to 10 entries from the group's first position, so the group list
					// can never hold more than 10 players even if GroupMaxSize is larger.
					GetLeaderboardRequest gamificationR = new GetLeaderboardRequest {
						StatisticName = myMatchInfoName (timeResult),
						MaxResultsCount = 10,
						StartPosition = firstPlace
					};
					PlayFabClientAPI.GetLeaderboard (gamificationR,
						(GetLeaderboardResult result2) => {
							// display all the players in the league => input userlearners map
							PlayerList.Clear ();

							int localFirstPlaceReplace = 0;

							for (int i = 0; i < result2.Leaderboard.Count; i++) {
								// Finds which returned entry sits at the group's first position;
								// if none matches, the index stays 0.
								if (result2.Leaderboard [i].Position == firstPlace) {
									localFirstPlaceReplace = i;
									break;
								}
							}


							// Copies up to GroupMaxSize entries from that index, stopping early
							// when the response has fewer.
							for (int i = localFirstPlaceReplace; i < localFirstPlaceReplace + GroupMaxSize; i++) {
								if (i < result2.Leaderboard.Count) {
									PlayerList.Add (result2.Leaderboard [i]);
								}
							}

							GetPlayersScore (timeResult, onTableLoaded);
						
						},
						(PlayFabError error) => {
							throw new UnityException ("Playfab didn't send response. playfab error :" + error.ErrorMessage);
						});

				}, (PlayFabError error) => {
					throw new UnityException ("Playfab dont send response. playfab error :" + error.ErrorMessage);

				});

			}, delegate(string timeError) {
				throw new UnityException ("Time service is not availble. Please Check internet connection or try later.");

			});
		}


		//call this script when local player have been rank change
		void GetPlayersScore (DateTime dateTime, Action<List<LeagueSystem.LeaguePlayer>> rankingLoadLeage)
		{
			//....Change this function please change code on server too.
			//call server for get Player score of current week.
			List<string> listOfId = new List<string> ();
			// The ids are sent in PlayerList order, and the values in the reply are later matched
			// back to PlayerList by index.
			for (int i = 0; i < PlayerList.Count; i++) {
				listOfId.Add (PlayerList [i].PlayFabId);
			}

			var request = new ExecuteCloudScriptRequest {
				FunctionName = "GetPlayersScore",
				FunctionParameter = new {
					matchInfoName = myWeekNumber (dateTime),
					playfabs = listOfId
				},
				GeneratePlayStreamEvent = true,
			};
			PlayFabClientAPI.ExecuteCloudScript (request,
				(ExecuteCloudScriptResult result) => {

					JsonObject jsonResult = (JsonObject)result.FunctionResult;
					// Fixed buffers of GroupMaxSize; the score, trophy and award loops write by
					// index into them, so the reply must not hold more values than that.
					string[] playfabs = new string[GroupMaxSize];
					int[] scores = new int[GroupMaxSize];
					int[] trophies = new int[GroupMaxSize];
					int[] LastAward = new int[GroupMaxSize];

					// Each reply array is parsed as text: its first character is removed, then the
					// first "]" is removed, then the rest is split on commas. For example,
					// [5,12,7] becomes 5,12,7 and then the values 5, 12 and 7.
					string playfabString = jsonResult ["playfabs"].ToString ();
					playfabString = playfabString.Remove (0, 1); //remove first "
					int endStrIndex = playfabString.IndexOf ("]");
					if (endStrIndex != -1) {
						playfabString = playfabString.Remove (endStrIndex, 1); 
					}
					playfabs = playfabString.Split (',');

					for (int i = 0; i < playfabs.Length; i++) {
						// Strips the first character and then the next quote from each piece, so
						// "A1" becomes A1.
						playfabs [i] = playfabs [i].Remove (0, 1); //remove first "
						playfabs [i] = playfabs [i].Remove (playfabs [i].IndexOf ("\""), 1); //remove second. or ", 5");
					}


					string scoreString = jsonResult ["scores"].ToString ();
					scoreString = scoreString.Remove (0, 1); //remove first "
					int endStrIndexscore = scoreString.IndexOf ("]");
					if (endStrIndexscore != -1) {
						scoreString = scoreString.Remove (endStrIndexscore, 1);
					}

					string[] scoresNewArray = scoreString.Split (',');


					for (int i = 0; i < scoresNewArray.Length; i++) {
						
						// int.TryParse leaves 0 in the slot when a piece does not parse.
						int.TryParse (scoresNewArray [i], out scores [i]);
					}

					//trophies

					string trophyString = jsonResult ["trophies"].ToString ();
					trophyString = trophyString.Remove (0, 1); //remove first "
					int endStrIndextroph = trophyString.IndexOf ("]");
					if (endStrIndextroph != -1) {
						trophyString = trophyString.Remove (endStrIndextroph, 1);
					}

					string[] trophyColl = trophyString.Split (',');


					for (int i = 0; i < trophyColl.Length; i++) {
						
						int.TryParse (trophyColl [i], out trophies [i]);
					}

					//LeagueAward
					string LastAwardString = jsonResult ["lastAwardTakedWeek"].ToString ();
					LastAwardString = LastAwardString.Remove (0, 1); //remove first "
					int endStrIndexLastAward = LastAwardString.IndexOf ("]");
					if (endStrIndexLastAward != -1) {
						LastAwardString = LastAwardString.Remove (endStrIndexLastAward, 1);
					}

					string[] LastAwardN = LastAwardString.Split (',');


					for (int i = 0; i < LastAwardN.Length; i++) {
						
						int.TryParse (LastAwardN [i], out LastAward [i]);
					}




					//update player's score
					//Score
					for (int i = 0; i < playfabs.Length; i++) {
						
						if (PlayerList.Count > i) {
							// Scores are assigned by position, so the cloud script must return
							// them in the order of the ids it was sent.
							PlayerList [i].StatValue = scores [i];
						}
					
					}

					List<LeagueSystem.LeaguePlayer> returnPlayers = new List<LeagueSystem.LeaguePlayer> ();
					LeagueSystem.LeagueRanking myRanking = new LeagueSystem.LeagueRanking ();

					//make ranking new class
					for (int i = 0; i < PlayerList.Count; i++) {
						LeagueSystem.LeaguePlayer newPlayer = new LeagueSystem.LeaguePlayer ();
						newPlayer.Name = PlayerList [i].DisplayName;
						newPlayer.PlayFabId = PlayerList [i].PlayFabId;
						newPlayer.Score = PlayerList [i].StatValue;
						if (newPlayer.PlayFabId == LeagueSystem.Instance.PlayFabId) {
							
							newPlayer.IsMe = true;
							// The local player is shown with LeagueSystem.UserName instead of the
							// leaderboard display name.
							newPlayer.Name = LeagueSystem.UserName;
						}
						// Trophies and award weeks are taken by PlayerList index, which is why
						// they are copied before the list is sorted.
						newPlayer.LastAwardWeek = LastAward [i];
						newPlayer.Trophy = trophies [i];
						newPlayer.Rank = i;
						returnPlayers.Add (newPlayer);
					}


					// Sorts by score, highest first. List.Sort is not stable, so players with
					// equal scores can come out in any order.
					returnPlayers.Sort (delegate(LeagueSystem.LeaguePlayer p1, LeagueSystem.LeaguePlayer p2) {
						return p2.Score.CompareTo (p1.Score);
					});
						
					for (int i = 0; i < returnPlayers.Count; i++) {
						// Ranks are renumbered from 0 after sorting, and playerWin gives a trophy
						// only to rank 0.
						returnPlayers [i].Rank = i;
					}



					MyPlayers = returnPlayers;
					LeagueSystem.LeaguePlayer checkPlayer = GetLocalPlayer ();
					if (checkPlayer != null) {
						// Checked on every ranking load. LastAwardWeek is what stops the same week
						// from being awarded twice.
						checkPlayerWin (checkPlayer);
					}	
					rankingLoadLeage (returnPlayers);
				},
				(PlayFabError error) => {
			
					throw new UnityException ("playfab error : " + error.ErrorMessage);

				});

		}

		void checkPlayerWin (LeagueSystem.LeaguePlayer player)
		{
			LeagueSystem.Instance.MyTimeService.GetTime (delegate(System.DateTime dateTime) {

				switch (MyState) {
				case LeagueState.Current:
					// In the current league an award is due only after the league days have ended,
					// which CalculateTimeToEndOfLeague reports as 0 or less, and only if that week
					// has not been awarded yet.
					if (CalculateTimeToEndOfLeague (dateTime) <= 0 && player.LastAwardWeek < LeagueSystem.Instance.GetNumberOfWeek (dateTime)) {
				
						playerWin (player, dateTime, LeagueSystem.Instance.GetNumberOfWeek (dateTime));
					}	
					break;
				case LeagueState.Last:
					// In the last-week league the award belongs to the previous week, so the week
					// number is reduced by one.
					if (player.LastAwardWeek < LeagueSystem.Instance.GetNumberOfWeek (dateTime) - 1) {

						playerWin (player, dateTime, LeagueSystem.Instance.GetNumberOfWeek (dateTime) - 1);
					}
					break;
				}
					
			}, delegate(string error) {

			});

		}

		void playerWin (LeagueSystem.LeaguePlayer player, DateTime dateTime, int NumberOfWeek)
		{
			List<StatisticUpdate> values = new List<StatisticUpdate> ();
			// Always records the awarded week; the trophy count is raised by one only for first
			// place.
			values.Add (new StatisticUpdate () { StatisticName = "LastAwardTakedWeek", Value = NumberOfWeek });
			if (player.Rank == 0) {
				//first place 
				values.Add (new StatisticUpdate () { StatisticName = "Trophy", Value = (player.Trophy + 1) });

			
			}

			var statreq = new UpdatePlayerStatisticsRequest {
				Statistics = values
			}; 

			PlayFabClientAPI.UpdatePlayerStatistics (statreq, 
				(UpdatePlayerStatisticsResult result) => {
					// The local copy is updated only after the server accepts the write, and a
					// failed write is ignored.
					player.LastAwardWeek = NumberOfWeek;
					if (OnPlayerWin != null)
						OnPlayerWin (player.Rank + 1);
				},
				(PlayFabError error) => {


				});

		}

		//submit score
		private int tryToSubmitScoreCount;
		/// <summary>
		/// Count of retries so far, shared by every SubmitScore call on this object; it is reset to
		/// 0 after a success or after the final failure.
		/// </summary>
		private int failedScore;
	
		public void SubmitScore (int score, Action<int> OnSubmit = null)
		{
			Debug.Log ("Submit Start");
			//check last week league regiter 
			if (!isAvailbe) {
				// Registers for the current week first, then calls SubmitScore again once
				// registration succeeds.
				RegisterNewWeek (delegate() {
					SubmitScore (score, OnSubmit);
				});
				return;
			}
			if (MyState == LeagueState.Last) {
				throw new UnityException ("Last League's time is over. not imposible to SubmitScore.");
			
			}

			if (!LeagueSystem.Instance.IsOnline) {
				throw new UnityException ("League system is not initilized. Please call league system Init first.");

			}

			LeagueSystem.Instance.MyTimeService.GetTime (delegate(DateTime timeResult) {
				if (!LeagueSystem.Instance.IsLeagueDays (timeResult)) {
					throw new UnityException ("Current League's time is over. not imposible to register.");
				}
				var statreq = new UpdatePlayerStatisticsRequest {
					Statistics = new List<StatisticUpdate> {
						new StatisticUpdate { StatisticName = myMatchScoreName (timeResult), Value = score }
					}
				};

				PlayFabClientAPI.UpdatePlayerStatistics (statreq, 
					(UpdatePlayerStatisticsResult done) => {

						tryToSubmitScoreCount = 0;
						if (OnSubmit != null)
							OnSubmit (score);

					}, (PlayFabError errorlocal) => {
						// Server and time-service failures both go through the same retry path.
						OnFailedSubmittingScore (score, OnSubmit, errorlocal.ErrorMessage);
					});
			}, delegate(string timeErro) {
				OnFailedSubmittingScore (score, OnSubmit, "Failed to retrieve time from server. " + timeErro);
			});
						
		}

		private void OnFailedSubmittingScore (int score, Action<int> OnSubmit, string errorMessage)
		{
			Debug.Log ("Try " + tryToSubmitScoreCount + "  Time: " + Time.time);
			// With the counter starting at 0, the first three failures each resubmit, and the
			// fourth reports through LeagueSystem.FailedToConnectToServer, so there are at most
			// four attempts.
			if (tryToSubmitScoreCount < 3) {
				tryToSubmitScoreCount++;
				SubmitScore (score, OnSubmit);
			} else {
				tryToSubmitScoreCount = 0;
				LeagueSystem.FailedToConnectToServer (errorMessage);
			}
		}

		public void GetTimeToEndLeague (Action<int> result)
		{
			if (MyState != LeagueState.Current) {
				throw new UnityException ("this league isn't active. use current league.");
			}
							
			LeagueSystem.Instance.MyTimeService.GetTime (delegate(System.DateTime timeResult) {
				// Outside the league days it reports 0 seconds left instead of the computed value.
				if (!LeagueSystem.Instance.IsLeagueDays (timeResult)) {
					IsLeagueRunning = false;
					result (0);
					return;
				} else {
					IsLeagueRunning = true;
				}
				int almostEngOfLeague = CalculateTimeToEndOfLeague (timeResult);
				result (almostEngOfLeague);
			}, delegate(string timeError) {
				throw new UnityException ("Time service is not availble. Please Check internet connection or try later.");

			});
		}

		private static int CalculateTimeToEndOfLeague (System.DateTime timeResult)
		{


			//calculate time to league end. 
			int input = LeagueSystem.Instance.GetCurrentTimeInSecond (timeResult);

			// Splits time into cycles of LeagueDays plus WaitingDays and measures to the end of
			// the league days in the current cycle. With LeagueDays 5, WaitingDays 2 and input
			// 867600 (10 days plus 3600 s): cycle start is day 7, the end is day 12 = 1036800, and
			// the result is 169200. During the waiting days the result is negative.
			int afterDays = input / (86400);
			int afterLeague = afterDays / (LeagueSystem.Instance.LeagueDays + LeagueSystem.Instance.WaitingDays);
			afterLeague *= LeagueSystem.Instance.LeagueDays + LeagueSystem.Instance.WaitingDays;
			var daytoTick = (afterLeague + LeagueSystem.Instance.LeagueDays) * 86400;

			int almostEnd = daytoTick - input;
			return almostEnd;
		}

		public void GetTimeToStartNextLeague (Action<int> result)
		{
							
			LeagueSystem.Instance.MyTimeService.GetTime (delegate(System.DateTime timeResult) {

				int almostEngOfLeague = CalculateTimeToEndOfLeague (timeResult);
				// Adds the waiting period to the time to the league's end. In the example above,
				// 169200 + 172800 gives 342000 seconds; during the waiting days the negative end
				// value leaves only the remaining wait.
				almostEngOfLeague += LeagueSystem.Instance.WaitingDays * 86400;
				result (almostEngOfLeague);
			}, delegate(string timeError) {
				throw new UnityException ("Time service is not availble. Please Check internet connection or try later.");

			});
		}
	}

}
