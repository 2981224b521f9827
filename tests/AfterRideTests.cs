/*
 * Drives the game through scripted command lines and checks what a ride's end leads to: the failed
 * and lose pages, the quest list, the fame panel, the special offer and the league submission.
 * Ride, Crash and OutOfHearts are shared scripts that tests concatenate into one Play call, and
 * the values from Shown are matched in the order the show commands ran. A Host reused across Play
 * calls keeps its data folder, so money, bought items and quest progress carry into the next run.
 * The last three tests boot the engine in-process on a fresh temporary folder and call
 * QuestManager, Chauffeur and the fame panel directly, reading live objects instead of printed
 * output.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;

/// <summary>After the ride: the failed and pause panel, quests, XP and fame, the special offer and the league score.</summary>
public class AfterRideTests
{
    /// <summary>
    /// Starts from the menu in environment 0 and presses the start pedal, releasing it a second
    /// later; every other script is appended to this one, so changing its waits shifts the timing
    /// of everything after it.
    /// </summary>
    static readonly string[] Ride = { "send MainMenu EnvironmentButton_Click 0", "wait 1", P("start_down"), "wait 1", P("start_up") };
    // Into the slow car in lane 3 at 130: game over, and the failed page a second later.
    static readonly string[] Crash = Ride.Concat(new[] { "wait 1", "key DownArrow", "release DownArrow", P("gas_down"), "wait 14" }).ToArray();
    // Two B keys take four hearts, the coins at 250 pay 30 and a honk in the no-honking zone takes the last heart.
    static readonly string[] OutOfHearts = Ride.Concat(new[] { P("gas_down"), "wait 2", "key B", "release B", "wait 1", "key B", "release B",
        "wait 16", "key H", "release H", "wait 6" }).ToArray();

    /// <summary>
    /// A show on an inactive object logs "no active object" and adds no value, which is why several
    /// expected arrays here are shorter than the number of show commands.
    /// </summary>
    [Fact]
    public void TheFailedPageAndThePausePanelShowTheRideStopTimeAndLeadOn()
    {
        Host host = new Host();
        // Cassette2 is bought in the store before the ride, so the failed panel's cassette button
        // has two cassettes to step through; the two clicks play Cassette1 and then Cassette2.
        string pause = Play(host, Coins, Do("click _storeButton", "wait 1", "click CassetteTab", "wait 1", "click CassettePanel/_nextCar",
            "click Cassette2/_buyButton", "click BackTab", "wait 1"), Ride, Do(P("gas_down"), "wait 3", "click _pasueButton",
            "show FailedPanel/RepairShop GameObject activeSelf", "show Road/LevelTheme/City/Decor DecorGenerator enabled", "show Taxi(Clone) Transform position",
            "wait 1", "show Taxi(Clone) Transform position", "click FailedPanel/_cassetteButton", "click FailedPanel/_cassetteButton",
            "click FailedPanel/_settingButton", "show SettingPanel GameObject activeSelf", "click SettingPanel/_closeButton", "click FailedPanel/_rateButton",
            "key Escape", "release Escape", "show Road/LevelTheme/City/Decor DecorGenerator enabled",
            "click _pasueButton", "click FailedPanel/_menuButton", "wait 2", "scene"));
        string[] v = Shown(pause);
        // While paused the repair shop is up and the decor generator is disabled.
        Assert.Equal(new[] { "True", "False" }, v.Take(2));
        // The taxi is at the same position a second apart, so pausing stops it.
        Assert.Equal(v[2], v[3]);
        // The setting panel opens from the failed panel, and after Escape the decor generator is
        // enabled again, so the ride resumes.
        Assert.Equal(new[] { "True", "True" }, v.Skip(4));
        Assert.Contains("> click FailedPanel/_cassetteButton\nsound: CassetteSource Cassette1\n> click FailedPanel/_cassetteButton\nsound: CassetteSource Cassette2", pause);
        // The rate button is checked through the Android call it logs.
        Assert.Contains("android: com.unity3d.player.UnityPlayer.currentActivity.startActivity(new android.content.Intent(android.intent.action.EDIT, " +
            "android.net.Uri.parse(bazaar://details?id=com.sytavel.heytaxi1320)))", pause);
        // The menu button returns to scene 1 two seconds later.
        Assert.Contains("scene: 1 Menu", pause);
        Assert.DoesNotContain("error:", pause);

        // A new host with no coins: the player is named first, then crashes, so the page shows
        // that name, 0 experience and the ride's 800.
        string over = Play(host, Do("type UserNamePanel/_nameInputField Ali", "click UserNamePanel/_applyButton"), Crash, Do(
            "show FailedPanel/_userNameText Text text", "show FailedPanel/_experienceText Text text", "show FailedPanel/_moneyText Text text",
            "show SpecialOffer/_nameText Text text", "show SpecialOffer/_offText Text text", "show FailedPanel/_closeButton GameObject activeSelf",
            "click FailedPanel/_videoButton", "wait 1", "show FailedPanel/VideoSeen GameObject activeSelf", "show FailedPanel/_moneyText Text text",
            "show Managers Chauffeur Money", "click FailedPanel/_continueButton", "wait 1", "scene"));
        // The close button is hidden on a game-over page, so nine shows give eight values; the
        // video adds 100 to the ride's 800, giving 900 both on the panel and in the Chauffeur
        // money.
        Assert.Equal(new[] { "Ali", "0", "800", "Camaro", "30%", "True", "900", "900" }, Shown(over));
        Assert.Contains("no active object FailedPanel/_closeButton", over);
        // Continue starts a new ride in scene 3 instead of going back to the menu.
        Assert.Contains("scene: 3 GamePlay", over);

        // Arrested as the police car does it once it has stopped past the taxi.
        string arrested = Play(new Host(), Ride, Do("send Taxi(Clone) PoliceArrested", "wait 2", "show LosePage/Arrested GameObject activeSelf",
            "show LosePage/OutOfHearts GameObject activeSelf"));
        // Only the Arrested part of the lose page is active; OutOfHearts stays hidden.
        Assert.Equal(new[] { "True" }, Shown(arrested));
        Assert.Contains("no active object LosePage/OutOfHearts", arrested);
    }

    /// <summary>
    /// The same host runs twice, so the second Play sees the quests completed and the XP earned in
    /// the first.
    /// </summary>
    [Fact]
    public void QuestsDoneInTheRideGiveXpTheFamePanelKeepsItAndAQuestIsBoughtForAHundred()
    {
        Host host = new Host();
        // The four fields of the quest element the path finds: description, remaining percent,
        // reward and its done marker.
        string[] quest = { "show QuestElement(Clone)/_descText Text text", "show QuestElement(Clone)/_remainText Text text",
            "show QuestElement(Clone)/_rewardText Text text", "show QuestElement(Clone)/_doneObj GameObject activeSelf" };
        // The 30 of the coins completes the three money quests offered first: 50 + 60 + 70 XP, past the 100 of the second fame step.
        string first = Play(host, OutOfHearts, quest, Do("show LosePage/OutOfHearts GameObject activeSelf", "show FailedPanel/_experienceText Text text",
            "show FamePanel/_fameSlider Slider value", "show FamePopup/newFameText Text text", "show Managers Chauffeur Experience",
            "show Managers Chauffeur Fame", "click FamePopup/_exitButton", "show FamePanel GameObject activeSelf", "click QuestElement(Clone)/_buyButton",
            "show NotifMessage/_messageText Text text", "show NotifMessage/_messageText Text color", "show Managers Chauffeur Money"));
        // Traced: 50 + 60 + 70 = 180 XP, which is past the 100 step, so the slider is full and the
        // popup names Cabbie; clicking buy on the done quest leaves the money at 10 and shows the
        // red "Not enough money".
        Assert.Equal(new[] { "20 qerun pool darbiar", "100%", "50", "True", "True", "180", "1", "Cabbie", "180", "Cabbie", "Not enough money",
            "RGBA(1.000, 0.000, 0.000, 1.000)", "10" }, Shown(first));
        // The popup's exit button also closes the fame panel.
        Assert.Contains("no active object FamePanel", first);

        // Instageram's buy button is clicked in the coin shop before the crash, and the next
        // offered quest is bought on the failed page after its first two fields are read.
        string bought = Play(host, Do("click _moneyButton", "click Instageram/_buyButton", "click ShopPanel/_closeButton"), Crash, quest.Take(2).ToArray(), Do("click QuestElement(Clone)/_buyButton",
            "show FailedPanel/_moneyText Text text", "show FailedPanel/_diffMoneyText Text text", "show FailedPanel/_experienceText Text text",
            "show Managers Chauffeur Money"), quest);
        // Traced: the quest shows 0% and then 100% once bought, the failed page shows 410 with a
        // difference of -100, and the XP goes from 180 to 260 with the quest's reward of 80.
        Assert.Equal(new[] { "40 qerun pool darbiar", "0%", "410", "-100", "260", "410", "40 qerun pool darbiar", "100%", "80", "True" }, Shown(bought));
    }

    /// <summary>
    /// Traced: 600 less the 30% shown on the offer is 420; the money after buying is 580, so it was
    /// 1000 before. Once the purchase is made the Camaro is back at 600 and OfferedPrice is hidden.
    /// </summary>
    [Fact]
    public void TheSpecialOfferOpensTheStoreOnItsItemDiscountedForOnePurchase()
    {
        string car = Play(new Host(), Coins, Crash, Do("show SpecialOffer/_nameText Text text", "click SpecialOffer/_takeButton", "wait 2", "scene",
            "show CarPanel ScrollNextPrev FocusedElementIndex", "show Camaro/_buyButton/Price Text text", "show OfferedPrice Text text",
            "click Camaro/_buyButton", "wait 1", "show Managers Chauffeur Money", "click CarTab", "wait 1", "show Camaro/_buyButton/Price Text text",
            "show OfferedPrice GameObject activeSelf"));
        Assert.Equal(new[] { "Camaro", "1", "420", "600", "580", "600" }, Shown(car));
        Assert.Contains("scene: 4 Store", car);
        Assert.Contains("no active object OfferedPrice", car);

        // With the Camaro owned, the offer is a driver, on the third tab.
        string driver = Play(new Host(), Do("click _phoneButton", "click TaxiGift"), Crash, Do("show SpecialOffer/_nameText Text text",
            "click SpecialOffer/_takeButton", "wait 2", "show DriverTab Toggle isOn", "show DriverPanel ScrollNextPrev FocusedElementIndex",
            "show Monir/_buyButton/Price Text text", "show OfferedPrice Text text"));
        Assert.Equal(new[] { "Monir", "True", "1", "280", "400" }, Shown(driver));
    }

    [Fact]
    public void AtTheEndOfARideTheDistanceGoesToTheRunningLeagueWhileTheWaitingSignShows()
    {
        // Writing the clock file puts the server on a fixed date, so registering in the league
        // succeeds on a running league.
        Host host = new Host();
        Directory.CreateDirectory(host.Data);
        File.WriteAllText(Path.Combine(host.Data, "playfab-clock.txt"), "2025-01-08T00:00:00Z");
        // Twenty-five probes of about a thirtieth of a second each, roughly 0.83 s in all, catch
        // the waiting sign frame by frame; a single longer wait could step over the one frame it
        // is up.
        string[] frames = Enumerable.Repeat(new[] { "wait 0.0333", "show FailedPanel/_submitRecordWatingObj GameObject activeSelf" }, 25)
            .SelectMany(f => f).ToArray();
        // Registers in the league from the menu before the ride, and replaces Crash's last "wait
        // 14" with a 12.5 s wait followed by the frame probes.
        string output = Play(host, Do("send MainMenu ShowLeaguePanel", "wait 1", "click _registerButton", "wait 1"), Crash.Take(Crash.Length - 1).ToArray(),
            Do("wait 12.5"), frames, Do("wait 1", "show LeaguePanel GameObject activeSelf", "show _rankPageContent/_rankElementObj(Clone)/_scoreText Text text",
            "show Managers Chauffeur Travelled"));
        // Shown for the frame between the submission and the server's answer.
        Assert.Equal(new[] { "True", "True", "169", "169" }, Shown(output));
        // "Submit Start" is logged just before the one probe that finds the waiting sign active.
        Assert.Contains("Submit Start\n> show FailedPanel/_submitRecordWatingObj GameObject activeSelf\nFailedPanel", output);
    }

    /// <summary>In this process: a fresh boot to the menu on the data folder.</summary>
    static void Boot(string data)
    {
        // Reset comes first so each boot starts from a fresh engine; the three-second wait ends on
        // the menu, and the writer drops the printed output.
        EngineHost.Reset();
        Program.Run(new StringReader("wait 3"), new StringWriter(), data);
    }

    [Fact]
    public void OnlyOfferedQuestsTakeProgressTowardTheirNamesNumberPerRideOnesAreZeroedAndDoneOnesAreNotOfferedAgain()
    {
        // A new random temporary folder means there is no saved profile, so the first offered
        // quests are the starting ones.
        string data = Path.Combine(Path.GetTempPath(), "taxi-after-" + Path.GetRandomFileName());
        Boot(data);
        QuestManager q = QuestManager.Instance;
        Chauffeur c = Chauffeur.Instance;
        // Targets of the three first offered quests, followed by the third one's description.
        Assert.Equal(new object[] { 20f, 30f, 30f, "30 qerun pool darbiar" }, q.InvitedsList.Select(x => (object)x.Target)
            .Append(q.InvitedsList[2].Description));
        // Done in enum order until the first per-ride quest is offered.
        while (!q.InvitedsList[0].InOneRide)
        {
            q.ProgressQuest(q.InvitedsList[0].Type, 99999f, true);
            q.PeogressZeroOnPlayQuests();
        }
        Quest perRide = q.InvitedsList[0], kept = q.InvitedsList[1], last = q.InvitedsList[2];
        Assert.Equal(new[] { QuestTypes._200_metr_dar_yek_dast_boro, QuestTypes._1100_metr_boro, QuestTypes._300_metr_dar_yek_dast_boro },
            new[] { perRide.Type, kept.Type, last.Type });
        // A quest that is not offered takes no progress and returns false.
        Assert.False(q.ProgressQuest(QuestTypes._500_metr_dar_yek_dast_boro, 50f, false));
        Assert.True(q.ProgressQuest(perRide.Type, 50f, false) && q.ProgressQuest(kept.Type, 550f, false));
        // Traced: 50 of 200 is 25% and 550 of 1100 is 50%.
        Assert.Equal(new[] { 25, 50 }, new[] { perRide.Percent, kept.Percent });
        q.PeogressZeroOnPlayQuests();
        // Zeroing clears only the per-ride quest; the 550 on the distance quest stays.
        Assert.Equal(new[] { 0f, 550f }, new[] { perRide.Progress, kept.Progress });
        q.ResetQuest(kept.Type);
        Assert.Equal(0f, kept.Progress);

        int xp = c.TempXp;
        int done = 0;
        q.QuestDoneEvent += quest => done++;
        // 300 meets the target of 300 exactly, so it completes; the extra 1 on the done quest
        // returns false and does not raise the event again.
        Assert.True(q.ProgressQuest(last.Type, 300f, false));
        Assert.False(q.ProgressQuest(last.Type, 1f, false));
        Assert.Equal(1, done);
        // The reward goes to TempXp as soon as the quest is done.
        Assert.Equal(xp + last.Reward, c.TempXp);

        // Outside a ride the price comes from the profile; a quest not offered is not sold.
        c.Money = 150;
        q.BuyQuest(kept.Type);
        q.BuyQuest(QuestTypes._500_metr_dar_yek_dast_boro);
        Assert.True(kept.IsDone);
        // Traced: 150 less a price of 100 leaves 50; the quest that is not offered cost nothing.
        Assert.Equal(50, c.Money);
        Assert.Equal(xp + last.Reward + kept.Reward, c.TempXp);

        // A boot on the same folder: the done 1100 and 300 quests are replaced, and the per-ride
        // 200 quest, which was zeroed and never done, is offered again.
        Boot(data);
        Assert.Equal(new[] { QuestTypes._200_metr_dar_yek_dast_boro, QuestTypes._500_metr_dar_yek_dast_boro, QuestTypes._1500_metr_boro },
            QuestManager.Instance.InvitedsList.Select(x => x.Type));
    }

    [Fact]
    public void TheFameBarFillsBetweenTheStepsAroundTheStoredXpAndReachingTheNextOneShowsTheNewFame()
    {
        Boot(Path.Combine(Path.GetTempPath(), "taxi-after-" + Path.GetRandomFileName()));
        Chauffeur c = Chauffeur.Instance;
        // Sets the stored and the current XP, then builds and opens a new fame panel; the 0.1 s
        // wait lets its first frames run before the slider is read.
        FamePanel Open(int stored, int now)
        {
            c.Experience = stored;
            c.TempXp = now;
            GameObject panel = Panels.Fame(Kit.Canvas("Canvas").transform);
            panel.SetActive(true);
            Wait(0.1f);
            return panel.GetComponent<FamePanel>();
        }

        // Between Cabbie (100) and Pro (300): from a quarter to three quarters, in 1.5 s for a full bar.
        FamePanel within = Open(150, 250);
        // Traced: (150 - 100) / (300 - 100) = 0.25 at the start, plus 0.1 s of a 1.5 s bar, about
        // 0.067, gives about 0.32.
        Assert.InRange(within._fameSlider.value, 0.25f, 0.35f);
        Wait(0.7f);
        // After 0.8 s in all the bar has covered more than the half it needs and stops at (250 -
        // 100) / 200 = 0.75.
        Assert.Equal(0.75f, within._fameSlider.value, 3);
        Assert.True(within._exitButton.gameObject.activeSelf);
        Assert.False(within._famePopup.activeSelf);
        // Closing the climb moves the current XP into Experience.
        Assert.Equal(new object[] { 250, "Cabbie" }, new object[] { c.Experience, c.Fame });

        // Stored exactly on the Pro step, past Star (1000).
        FamePanel reached = Open(300, 1200);
        // Stored on Pro itself, so the bar starts at the bottom of the Pro-to-Star range.
        Assert.InRange(reached._fameSlider.value, 0f, 0.1f);
        Wait(1.5f);
        Assert.True(reached._famePopup.activeSelf);
        Assert.Equal("Star", reached._famePopup.GetComponent<FamePopup>().newFameText.text);
        // Reaching Star opens the popup with that name and saves 1200 as Experience and Star as
        // the fame.
        Assert.Equal(new object[] { 1200, "Star" }, new object[] { c.Experience, c.Fame });

        // Past the highest step there is no next one: the full bar, the xp kept and the way out.
        FamePanel top = Open(100000, 100500);
        Assert.Equal(1f, top._fameSlider.value);
        Assert.True(top._exitButton.gameObject.activeSelf);
        Assert.Equal(100500, c.Experience);
    }
}
