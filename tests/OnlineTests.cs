/*
 * Covers the online side: sign-in and renaming, the server clock, the league's registration,
 * ranking and award, the banner ad and user data. The server's state lives in the data folder as
 * an accounts JSON file and a clock file, so tests fix the time by writing the clock file and seed
 * players by writing the accounts file. Script tests use Host.Boot or Play and search the log; the
 * others reset the engine, build a Managers object with User, Chauffeur and LeagueSystem, sign in,
 * and advance frames with Wait. Pointing EngineHost.DataFolder at a new folder during a test
 * leaves the signed-in session unknown to the server, which the failure cases rely on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using SytaVel;
using UnityEngine;
using Xunit;
using static Host;

/// <summary>The account, the server time, the league, the ads and the banner.</summary>
public class OnlineTests
{
    /// <summary>
    /// Opens the league panel by sending straight to MainMenu, so it works whether or not the
    /// league button is shown.
    /// </summary>
    const string Open = "send MainMenu ShowLeaguePanel";
    const string LeagueDay = "2025-01-12T00:00:00Z"; // cycle 1306 (week index 1), its second day
    /// <summary>
    /// Path prefix to the fields of the first row in the ranking table.
    /// </summary>
    const string Row = "show _rankPageContent/_rankElementObj(Clone)/";

    [Fact]
    public void AccountRenamesOnTheServerAndAnUnknownSavedIdStaysUnsigned()
    {
        Host host = new Host();
        // The display name is set through the property setter by sending set_DisplayName to
        // Managers.
        Assert.Contains("Display name changed", host.Boot("send Managers set_DisplayName Bob", "wait 1"));

        string again = host.Boot("scene");
        Assert.Contains("Got Account info, display name=Bob", again);
        Assert.Contains("CoinsK: 1", again);
        Assert.Contains("scene: 1 Menu", again);

        // Without the accounts file the saved id is unknown to the server, and the boot stays on
        // scene 0.
        File.Delete(Path.Combine(host.Data, "playfab-accounts.json"));
        string unknown = host.Boot("scene");
        Assert.Contains("doesnot exist", unknown);
        Assert.Contains("scene: 0 Loading", unknown);
    }

    [Fact]
    public void ServerTimeIsTheServersClockShiftedByTheFixedOffset()
    {
        Host host = Clock(new Host(), LeagueDay);
        // Traced: the clock's 00:00 plus the offset reads 03:30; the last digit is left free for
        // the seconds the boot takes.
        Assert.Matches(@"serverTime = 01/12/2025 03:30:0\d", host.Boot(Open, "wait 1", "show Managers TimeService serverTime"));
    }

    [Fact]
    public void LeagueRegistersRanksAndAwardsItsWinner()
    {
        Host host = Clock(new Host(), LeagueDay);
        // Registers, reopens the panel and submits 1234, so the next boot finds this player
        // ranked.
        string register = host.Boot(Open, "wait 1", "show _daysText Text text", "show _groupSizeText Text text",
            "show _priceText Text text", "show _rewardText Text text", "click _registerButton", "wait 1", Open,
            "show _fetchDataMessage GameObject activeSelf", "send LeaguePanel SubmitScore 1234", "wait 1");
        Assert.Contains("_daysText Text.text = 6", register);
        Assert.Contains("_groupSizeText Text.text = 5", register);
        Assert.Contains("_priceText Text.text = 5,000", register);
        Assert.Contains("_rewardText Text.text = 50,000", register);
        Assert.Contains("no active object _fetchDataMessage", register); // reopened on its page

        string ranked = host.Boot(Open, "wait 1", Row + "_rankText Text text", Row + "_scoreText Text text",
            Row + "_myselfBadge GameObject activeSelf", "show _remainingTimeTex/day Text text", "show _remainingTimeTex/hour Text text");
        Assert.Contains("_rankText Text.text = 1", ranked);
        Assert.Contains("_scoreText Text.text = 1234", ranked);
        Assert.Contains("_myselfBadge GameObject.activeSelf = True", ranked);
        // Traced: from 03:30 on the 12th to the inclusive end at midnight on the 17th is 4 days
        // 20.5 hours, shown as 4 and 20.
        Assert.Contains("day Text.text = 4", ranked);
        Assert.Contains("hour Text.text = 20", ranked);

        Clock(host, "2025-01-17T12:00:00Z"); // the waiting day of cycle 1306
        string ended = host.Boot(Open, "wait 1", "show _winObj GameObject activeSelf", "show _remainingTimeNextTex Text text",
            "click _claimButton", "wait 1", "show Managers Chauffeur Money");
        Assert.Contains("_winObj GameObject.activeSelf = True", ended);
        // Traced: 12:00 plus the 3:30 offset is 15:30 on the waiting day, 8 hours 30 minutes
        // before the next midnight; 29 allows for a minute passing.
        Assert.Matches(@"_remainingTimeNextTex Text.text = 8 : (30|29)", ended);
        // Claiming adds the 50,000 reward to the money.
        Assert.Contains("Chauffeur.Money = 50000", ended);
        string server = File.ReadAllText(Path.Combine(host.Data, "playfab-accounts.json"));
        // The server records the claimed cycle and a trophy.
        Assert.Contains("\"LastAwardTakedWeek\":1306", server);
        Assert.Contains("\"Trophy\":1", server);

        // Awarded once; the ended league's table stays, without a countdown.
        string after = host.Boot(Open, "wait 1", "show _rankPageObj GameObject activeSelf", "show _remainingTimeTex GameObject activeSelf");
        Assert.Contains("_rankPageObj GameObject.activeSelf = True", after);
        Assert.Contains("no active object _remainingTimeTex", after);
    }

    [Fact]
    public void BannerFillsAfterThreeSecondsShowsInItsTestSceneAndRetriesFailuresAfter120Seconds()
    {
        // Four seconds let the first banner fill; the no-network action is then followed by a 119
        // s wait, while the ad is still unavailable, and 2 more seconds, by which time it has
        // filled again.
        string output = new Host().Play("wait 4", "click TestSceneButton", "wait 1", "show titleText Text text",
            "show contentGameObject GameObject activeSelf", "send Banner Banner_Clicked", "wait 1", "scene",
            "send Banner onNoNetworkAction none", "wait 119", "show Banner TapsellBannerManager IsAdAvailable", "wait 2",
            "show Banner TapsellBannerManager IsAdAvailable");
        Assert.Matches(@"filled for zone banner\s+> click TestSceneButton", output);
        Assert.Contains("titleText Text.text = Sample ad", output);
        Assert.Contains("contentGameObject GameObject.activeSelf = True", output);
        // The click is the shown ad's, not the one fetched since.
        Assert.Matches(@"ads: banner shown (\S+)[\s\S]*ads: banner clicked \1\n", output);
        Assert.Contains("scene: 1 Menu", output);
        // Four fills in all across the run.
        Assert.Equal(4, Regex.Matches(output, "filled for zone banner").Count);
        // The retried fill comes in the 2 s after the 119 s mark.
        Assert.Matches(@"IsAdAvailable = False\s+> wait 2\s+ads: banner \S+ filled for zone banner\s+> show .*\s+.*IsAdAvailable = True", output);
    }

    [Fact]
    public void LeagueWeeksRotateOverThreeNamesAndLeagueDaysEndInclusively()
    {
        // A LeagueSystem with its time set by hand and no sign-in, so only its date arithmetic is
        // tested.
        EngineHost.Reset();
        LeagueSystem league = new GameObject("League").AddComponent<LeagueSystem>();
        league.SetDateTime(new DateTime(2025, 1, 12, 3, 30, 0));
        // On the 12th at 03:30 the current week's names end in 2 and the previous one's in 1.
        Assert.Equal("MatchInfo2", league.GetCurrentMathInfoName());
        Assert.Equal("MatchScore2", league.GetCurrentScoreWeekName());
        Assert.Equal("MatchInfo1", league.GetLastMathInfoName());
        Assert.Equal(1306, league.GetNumberOfWeek(league.GetCurrentDateTime()));
        // One day apart across a month boundary is exactly 86,400 seconds.
        Assert.Equal(86400, league.GetCurrentTimeInSecond(new DateTime(2025, 2, 1)) - league.GetCurrentTimeInSecond(new DateTime(2025, 1, 31)));

        DateTime end = new DateTime(2025, 1, 17);
        // Midnight on the 17th still counts as a league day, but one second later does not, even
        // though the week index stays 1.
        Assert.True(league.IsLeagueDays(end));
        Assert.False(league.IsLeagueDays(end.AddSeconds(1)));
        Assert.Equal(1, league.GetCurrentWeek(end.AddSeconds(1)));
        // Traced: the week index turns 1, 2, 0 and each name ends in that index plus one, so on
        // week 2 the previous info is MatchInfo2 and on week 0 the previous score is MatchScore3.
        Assert.Equal(2, league.GetCurrentWeek(end.AddDays(1)));
        Assert.Equal("MatchInfo2", league.GetLastMathInfoName(end.AddDays(1)));
        Assert.Equal(0, league.GetCurrentWeek(end.AddDays(8)));
        Assert.Equal("MatchScore3", league.GetLastScoreWeekName(end.AddDays(8)));
    }

    [Fact]
    public void RegisteringJoinsTheGroupOfFiveByRegistrationOrderRankedByScore()
    {
        // Seven players registered before this one: it is eighth, so its group is places 5 to 9.
        StringWriter log = SignedIn(Registered(Enumerable.Range(0, 7).Select(i => 2000000000 - i).ToArray()));
        bool ready = false;
        LeagueSystem.Initialize(() => ready = true, User.CurrentUser.PlayfabID);
        Wait(1);
        Assert.True(ready && LeagueSystem.IsLeagueRunning);
        Assert.False(LeagueSystem.IsParticipating);
        // The previous league does not take scores.
        Assert.Throws<UnityException>(() => LeagueSystem.Instance.LastLeague.SubmitScore(1));

        // Submitting is what makes the player a participant.
        LeagueSystem.SubmitScore(280);
        Wait(1);
        Assert.True(LeagueSystem.IsParticipating);
        List<LeagueSystem.LeaguePlayer> table = null;
        LeagueSystem.GetRankingTable(players => table = players);
        Wait(1);
        Assert.Equal(new[] { "P6", User.CurrentUser.PlayfabID, "P5" }, table.Select(p => p.PlayFabId));
        // Ordered by score, so the 280 falls between P6's 300 and P5's 250; ranks count from 0.
        Assert.Equal(new[] { 300, 280, 250 }, table.Select(p => p.Score));
        Assert.Equal(new[] { 0, 1, 2 }, table.Select(p => p.Rank));
        Assert.Equal(new[] { false, true, false }, table.Select(p => p.IsMe));

        // Setting UserName changes the display name on the server, which GetAccountInfo then reads
        // back.
        LeagueSystem.UserName = "Rostam";
        Wait(1);
        User.CurrentUser.GetAccountInfo();
        Wait(1);
        Assert.Equal("Rostam", User.CurrentUser.DisplayName);

        // A score that cannot reach the server is sent again three times, then reported.
        string failure = null;
        LeagueSystem.OnFailedToConnectToServer += message => failure = message;
        // A new folder leaves the session unknown to the server, so every submission fails from
        // here on.
        EngineHost.DataFolder = Folder(null);
        // Only the log written after this point is counted.
        int before = log.ToString().Length;
        LeagueSystem.SubmitScore(300);
        Wait(1);
        Assert.NotNull(failure);
        // Four starts: the first try and three resends.
        Assert.Equal(4, Regex.Matches(log.ToString().Substring(before), "Submit Start").Count);
    }

    [Fact]
    public void AGroupOfThreeIsTheThreePlacesFromItsFirstAndEachRankingRequestIsAnswered()
    {
        // Seven registered before this player and two after it: eighth of ten, its group is places 6 to 8.
        SignedIn(Registered(Enumerable.Range(0, 7).Select(i => 2000000000 - i).Concat(new[] { 2, 1 }).ToArray()));
        // Set before Initialize so the league forms groups of three.
        LeagueSystem.Instance.GroupMaxSize = 3;
        LeagueSystem.Initialize(null, User.CurrentUser.PlayfabID);
        Wait(1);
        LeagueSystem.SubmitScore(280);
        Wait(1);
        List<LeagueSystem.LeaguePlayer> table = null;
        LeagueSystem.GetRankingTable(players => table = players);
        Wait(1);
        // Ordered by score: P7's 350, P6's 300 and this player's 280.
        Assert.Equal(new[] { "P7", "P6", User.CurrentUser.PlayfabID }, table.Select(p => p.PlayFabId));

        // A ranking asked for when the league has checked its players, while its own ranking is on the way.
        League league = LeagueSystem.Instance.CurrentLeague;
        table = null;
        league.Init(LeagueState.Current, 3, null, null, 0, () => league.GetRanking(players => table = players));
        Wait(1);
        // The ranking asked for from inside the check callback is still answered, with all three
        // players.
        Assert.Equal(3, table.Count);
    }

    [Fact]
    public void LeagueInitAnswersWhenStartedBeforeItsStartOnAnotherSignInAndWhenTheTimeFails()
    {
        SignedIn(Folder(LeagueDay));
        bool ready = false, failed = false;
        new GameObject("League").AddComponent<LeagueSystem>();
        LeagueSystem.Initialize(() => ready = true, User.CurrentUser.PlayfabID);
        Wait(1);
        Assert.True(ready);

        // Another device: the league logs in itself, with the server time already known.
        EngineHost.DataFolder = Folder(LeagueDay);
        ready = false;
        LeagueSystem.Initialize(() => ready = true);
        Wait(1);
        Assert.True(ready && LeagueSystem.IsLeagueRunning);

        new GameObject("League").AddComponent<LeagueSystem>();
        // An empty id together with a failure callback; only that callback is expected to run.
        LeagueSystem.Initialize(null, "", () => failed = true);
        EngineHost.DataFolder = Folder(LeagueDay); // the session is gone before the time is asked
        Wait(1);
        Assert.True(failed);
    }

    [Fact]
    public void TheLeaguesEndReachesTheOpenPanelAfterAnEarlierOneWasUnloaded()
    {
        // Submits a score with a first panel open, then destroys that panel before the league
        // ends.
        SignedIn(Folder(LeagueDay));
        LeagueSystem.Initialize(null, User.CurrentUser.PlayfabID);
        Wait(1);
        Transform canvas = Kit.Canvas("Canvas").transform;
        GameObject first = Online.League(canvas);
        first.GetComponent<LeaguePanel>().ShowPanel();
        Wait(1);
        LeagueSystem.SubmitScore(100);
        Wait(1);
        UnityEngine.Object.Destroy(first);
        Wait(0.1f);

        TimeService time = User.CurrentUser.GetComponent<TimeService>();
        // serverTime is private, so reflection moves it forward without another server request.
        FieldInfo serverTime = typeof(TimeService).GetField("serverTime", BindingFlags.NonPublic | BindingFlags.Instance);
        // Traced: 03:30 on the 12th plus 5.5 days is 15:30 on the 17th, after the inclusive end at
        // midnight.
        serverTime.SetValue(time, ((DateTime)serverTime.GetValue(time)).AddDays(5.5)); // the waiting day
        LeaguePanel second = Online.League(canvas).GetComponent<LeaguePanel>();
        second.ShowPanel();
        Wait(1);
        // The end reaches the second panel, the one that is alive, and shows the win.
        Assert.True(second._winObj.activeInHierarchy);
    }

    [Fact]
    public void UserDataComesInPairsAndFailedCallsRetryUpToMaxTryCount()
    {
        StringWriter log = SignedIn(Folder(null));
        User user = User.CurrentUser;
        // Three items do not make pairs, so only the second call is stored.
        user.SetUserData("car", "red", "odd");
        user.SetUserData("car", "red");
        Wait(1);
        user.GetUserData();
        Wait(1);
        Assert.Contains("error: Number of items passed to SetUserData must be in pairs", log.ToString());
        // The stored pair is read back as car == red.
        Assert.Contains("[userdata]=>car == red", log.ToString());

        EngineHost.DataFolder = Folder(null); // another device: the session is gone
        int failed = 0;
        user.GetAccountInfo(null, (method, error) => failed++);
        user.GetTitleData(null, (method, error) => failed++);
        Wait(1);
        // Each call's failure callback runs once.
        Assert.Equal(2, failed);
        // Account info is retried up to User.MAX_TRY_COUNT times, while title data logs its error
        // once.
        Assert.Equal(User.MAX_TRY_COUNT, Regex.Matches(log.ToString(), "Got error retrieving user data").Count);
        Assert.Single(Regex.Matches(log.ToString(), "Got error getting titleData"));
    }

    [Fact]
    public void ServerTimeIsFetchedOnceAnHourAndAnsweredFromTheCacheBetween()
    {
        SignedIn(Folder(LeagueDay));
        TimeService time = User.CurrentUser.GetComponent<TimeService>();
        DateTime got = default;
        time.GetTime(d => got = d);
        Assert.Equal(default, got); // asked the server: it answers on a later frame
        Wait(1);
        // The clock file's midnight plus the offset gives 03:30, within five seconds.
        Assert.Equal(new DateTime(2025, 1, 12, 3, 30, 0), got, TimeSpan.FromSeconds(5));

        DateTime first = got;
        time.GetTime(d => got = d);
        Assert.InRange(got - first, TimeSpan.Zero, TimeSpan.FromSeconds(5)); // at once, from the cache

        // Setting the last sync an hour back makes the next call ask the server again.
        typeof(TimeService).GetField("syncTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(time, DateTime.Now.AddHours(-1));
        got = default;
        time.GetTime(d => got = d);
        Assert.Equal(default, got);
        Wait(1);
        // The server clock has not moved, so the new fetch matches the first within five seconds.
        Assert.Equal(first, got, TimeSpan.FromSeconds(5));
    }

    [Fact]
    public void LeaguePanelShowsTheFailMessageWhenTheLeagueCannotLogIn()
    {
        EngineHost.Reset();
        EngineHost.DataFolder = Folder(null);
        GameObject managers = Managers();
        // With an empty TitleId the league cannot log in; no sign-in is made first.
        managers.GetComponent<LeagueSystem>().TitleId = string.Empty;
        LeaguePanel panel = Online.League(Kit.Canvas("Canvas").transform).GetComponent<LeaguePanel>();
        panel.ShowPanel();
        Wait(1);
        Assert.True(panel._failMessage.activeSelf);
        // The fail message replaces the fetching message.
        Assert.False(panel._fetchDataMessage.activeSelf);
    }

    static Host Clock(Host host, string utc)
    {
        // Creates the host's data folder if needed so the clock file can be written before the
        // first boot.
        Directory.CreateDirectory(host.Data);
        File.WriteAllText(Path.Combine(host.Data, "playfab-clock.txt"), utc);
        return host;
    }

    static string Folder(string clock)
    {
        // A random name under the temporary path gives each call its own server state.
        string folder = Path.Combine(Path.GetTempPath(), "taxi-online-" + Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        // With a null clock no clock file is written.
        if (clock != null)
        {
            File.WriteAllText(Path.Combine(folder, "playfab-clock.txt"), clock);
        }
        return folder;
    }

    /// <summary>A data folder on a league day whose server holds players P0, P1, ... registered with these values.</summary>
    static string Registered(params int[] infos)
    {
        string folder = Folder(LeagueDay);
        // Each player gets the given value under MatchInfo2 and a MatchScore2 of 250 + (i - 5) ×
        // 50, so P5 has 250, P6 300, P7 350 and P0 0.
        File.WriteAllText(Path.Combine(folder, "playfab-accounts.json"), JsonSerializer.Serialize(infos.Select((info, i) => new
        {
            PlayFabId = "P" + i, CustomId = "P" + i, DisplayName = "P" + i, Data = new Dictionary<string, string>(),
            Statistics = new Dictionary<string, int> { ["MatchInfo2"] = info, ["MatchScore2"] = 250 + (i - 5) * 50 }
        })));
        return folder;
    }

    static GameObject Managers()
    {
        // The object is named Managers so scripts that use "send Managers" and "show Managers"
        // find it.
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<User>();
        managers.AddComponent<Chauffeur>();
        managers.AddComponent<LeagueSystem>();
        return managers;
    }

    /// <summary>Scene 0's online managers on a fresh boot, the player signed in on the data folder's server.</summary>
    static StringWriter SignedIn(string folder)
    {
        EngineHost.Reset();
        EngineHost.DataFolder = folder;
        StringWriter log = new StringWriter();
        // Everything the engine logs goes to this writer, and the caller keeps it to search or
        // count messages.
        EngineHost.Out = log;
        Managers();
        // Signs in and waits a second for the server's answer, so the session is ready when this
        // returns.
        User.CurrentUser.SignIn();
        Wait(1);
        return log;
    }
}
