// Stand-in for the online service's client and game server (PlayFab): accounts kept in a file in the host's data folder, answers on a later frame; the server's clock starts at the UTC moment written in <data folder>/playfab-clock.txt when that file is there (else at this machine's), and runs on in real time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public static class PlayFabClientAPI
    {
        class Account
        {
            public string PlayFabId { get; set; }
            public string CustomId { get; set; }
            public string DisplayName { get; set; }
            public Dictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> Statistics { get; set; } = new Dictionary<string, int>();
        }

        class Refusal : Exception
        {
            public readonly PlayFabErrorCode Code;

            public Refusal(PlayFabErrorCode code, string message) : base(message)
            {
                Code = code;
            }
        }

        static List<Account> accounts;
        static string accountsPath;
        static Account session;
        static TimeSpan clockAhead;

        // Reads the accounts of the current data folder from its file on first use; a new folder
        // is another device, so the session ends with it.
        static void Load()
        {
            string path = Path.Combine(EngineHost.DataFolder, "playfab-accounts.json");
            if (accounts == null || path != accountsPath)
            {
                accountsPath = path;
                session = null;
                accounts = File.Exists(path)
                    ? JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(path))
                    : new List<Account>();
                string clock = Path.Combine(EngineHost.DataFolder, "playfab-clock.txt");
                clockAhead = File.Exists(clock)
                    ? DateTime.Parse(File.ReadAllText(clock), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal) - DateTime.UtcNow
                    : TimeSpan.Zero;
            }
        }

        static List<Account> Accounts
        {
            get
            {
                Load();
                return accounts;
            }
        }

        static Account Session
        {
            get
            {
                Load();
                return session;
            }
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(accountsPath));
            File.WriteAllText(accountsPath, JsonSerializer.Serialize(accounts));
        }

        static Account Player()
        {
            if (Session == null)
            {
                throw new Refusal(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            }
            return session;
        }

        static Account Find(string playFabId)
        {
            Account me = Player();
            if (string.IsNullOrEmpty(playFabId))
            {
                return me;
            }
            Account account = Accounts.FirstOrDefault(a => a.PlayFabId == playFabId);
            if (account == null)
            {
                throw new Refusal(PlayFabErrorCode.AccountNotFound, "User not found");
            }
            return account;
        }

        // Does the work on a later frame and hands its result, or its refusal, to the callbacks.
        static void Answer<T>(Func<T> work, Action<T> done, Action<PlayFabError> failed)
        {
            EngineHost.Later(() =>
            {
                T result;
                try
                {
                    result = work();
                }
                catch (Refusal refusal)
                {
                    if (failed != null)
                    {
                        failed(new PlayFabError { Error = refusal.Code, ErrorMessage = refusal.Message });
                    }
                    return;
                }
                if (done != null)
                {
                    done(result);
                }
            });
        }

        public static bool IsClientLoggedIn()
        {
            return Session != null;
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> done, Action<PlayFabError> failed)
        {
            Answer(() =>
            {
                if (string.IsNullOrEmpty(request.TitleId ?? PlayFabSettings.TitleId))
                {
                    throw new Refusal(PlayFabErrorCode.InvalidTitleId, "Must have a title id set to log in");
                }
                // A null or empty CustomId is accepted here and matched like any other value,
                // while PlayFab refuses a login request without one.
                Account account = Accounts.FirstOrDefault(a => a.CustomId == request.CustomId);
                bool created = false;
                if (account == null)
                {
                    if (!request.CreateAccount)
                    {
                        throw new Refusal(PlayFabErrorCode.AccountNotFound, "User not found");
                    }
                    account = new Account { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(), CustomId = request.CustomId };
                    accounts.Add(account);
                    Save();
                    created = true;
                }
                session = account;
                return new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created };
            }, done, failed);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> done, Action<PlayFabError> failed)
        {
            Answer(() =>
            {
                // Another player's data comes back in full here, while PlayFab gives other players
                // only the keys marked public.
                Account account = Find(request.PlayFabId);
                var data = new Dictionary<string, UserDataRecord>();
                foreach (KeyValuePair<string, string> each in account.Data)
                {
                    if (request.Keys == null || request.Keys.Count == 0 || request.Keys.Contains(each.Key))
                    {
                        data[each.Key] = new UserDataRecord { Value = each.Value };
                    }
                }
                return new GetUserDataResult { Data = data };
            }, done, failed);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> done, Action<PlayFabError> failed)
        {
            Answer(() =>
            {
                Account account = Player();
                foreach (KeyValuePair<string, string> each in request.Data)
                {
                    account.Data[each.Key] = each.Value;
                }
                Save();
                return new UpdateUserDataResult();
            }, done, failed);
        }

        // The title's data comes from title-data.json beside this assembly.
        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> done, Action<PlayFabError> failed)
        {
            Answer(() =>
            {
                Player();
                string path = Path.Combine(Path.GetDirectoryName(typeof(PlayFabClientAPI).Assembly.Location), "title-data.json");
                return new GetTitleDataResult { Data = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) };
            }, done, failed);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> done, Action<PlayFabError> failed)
        {
            Answer(() =>
            {
                Account account = Find(request.PlayFabId);
                return new GetAccountInfoResult { AccountInfo = new UserAccountInfo { TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName } } };
            }, done, failed);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> done, Action<PlayFabError> failed)
        {
            Answer(() =>
            {
                Account account = Player();
                // Any name is taken here, including null, empty or one that another account
                // already holds, while PlayFab refuses names outside 3 to 25 characters and names
                // already in use.
                account.DisplayName = request.DisplayName;
                Save();
                return new UpdateUserTitleDisplayNameResult { DisplayName = account.DisplayName };
            }, done, failed);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> done, Action<PlayFabError> failed)
        {
            Answer(() =>
            {
                Account account = Player();
                foreach (StatisticUpdate update in request.Statistics)
                {
                    account.Statistics[update.StatisticName] = update.Value;
                }
                Save();
                return new UpdatePlayerStatisticsResult();
            }, done, failed);
        }

        // Everyone with the statistic, and the asking player with 0 when it has none: highest
        // value first, then in the order the accounts were made; positions from 0.
        static List<PlayerLeaderboardEntry> Ranking(string statisticName, Account asking)
        {
            var ranked = Accounts
                .Where(a => a.Statistics.ContainsKey(statisticName) || a == asking)
                .Select(a => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, StatValue = Value(a, statisticName) })
                .OrderByDescending(e => e.StatValue)
                .ToList();
            for (int i = 0; i < ranked.Count; i++)
            {
                ranked[i].Position = i;
            }
            return ranked;
        }

        static int Value(Account account, string statisticName)
        {
            int value;
            return account.Statistics.TryGetValue(statisticName, out value) ? value : 0;
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> done, Action<PlayFabError> failed)
        {
            Answer(() =>
            {
                Player();
                List<PlayerLeaderboardEntry> ranked = Ranking(request.StatisticName, null);
                return new GetLeaderboardResult { Leaderboard = ranked.Skip(request.StartPosition).Take(request.MaxResultsCount).ToList() };
            }, done, failed);
        }

        // A window of MaxResultsCount entries that holds the player, the player as near its middle
        // as the ends of the board allow.
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> done, Action<PlayFabError> failed)
        {
            Answer(() =>
            {
                Account account = Player();
                List<PlayerLeaderboardEntry> ranked = Ranking(request.StatisticName, account);
                int position = ranked.FindIndex(e => e.PlayFabId == account.PlayFabId);
                int start = Math.Max(0, Math.Min(position - request.MaxResultsCount / 2, ranked.Count - request.MaxResultsCount));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = ranked.Skip(start).Take(request.MaxResultsCount).ToList() };
            }, done, failed);
        }

        // The title's cloud scripts. The result travels as JSON text and arrives as a JsonObject.
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> done, Action<PlayFabError> failed, object customData = null)
        {
            // customData is never read here, while PlayFab's SDK hands it back on the result's
            // CustomData.
            Answer(() =>
            {
                Player();
                object result;
                if (request.FunctionName == "getUTC")
                {
                    result = new { messageValue = new DateTimeOffset(DateTime.UtcNow + clockAhead).ToUnixTimeMilliseconds() };
                }
                else if (request.FunctionName == "GetPlayersScore")
                {
                    result = PlayersScore(JsonSerializer.SerializeToElement(request.FunctionParameter));
                }
                else
                {
                    throw new Refusal(PlayFabErrorCode.CloudScriptNotFound, "Cloud script not found: " + request.FunctionName);
                }
                return new ExecuteCloudScriptResult { FunctionResult = JsonWrapper.DeserializeObject<JsonObject>(JsonSerializer.Serialize(result)) };
            }, done, failed);
        }

        // For the ids asked: each one's score in week matchInfoName, its trophies and the last
        // week it took an award for, 0 where it has none.
        static object PlayersScore(JsonElement parameter)
        {
            string scoreName = "MatchScore" + (parameter.GetProperty("matchInfoName").GetInt32() + 1);
            var ids = parameter.GetProperty("playfabs").EnumerateArray().Select(e => e.GetString()).ToList();
            var players = ids.Select(id => Accounts.FirstOrDefault(a => a.PlayFabId == id) ?? new Account()).ToList();
            return new
            {
                playfabs = ids,
                scores = players.Select(a => Value(a, scoreName)),
                trophies = players.Select(a => Value(a, "Trophy")),
                lastAwardTakedWeek = players.Select(a => Value(a, "LastAwardTakedWeek"))
            };
        }
    }
}
