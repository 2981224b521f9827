/*
 * Drives the game through Host boots and checks what the log prints: first whole rides started
 * from the menu, then direct calls on a taxi returned by InRide, with Wait moving time forward.
 * Each scripted test builds one command list and boots it. It then reads the show results back
 * through Shown by position, so every index below follows the order of the show commands. Reusing
 * one Host across boots keeps what was saved, which the crash and tutorial tests rely on. The
 * direct tests read Log after each Wait and assert on the state reached by then.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;

/// <summary>A ride and the tutorial ride.</summary>
public class RideTests
{
    /// <summary>
    /// Holding start for a full second is what turns the engine on; the first test presses it for
    /// only 0.3 s and reads the state as Off.
    /// </summary>
    static readonly string Start = P("start_down") + "\nwait 1\n" + P("start_up");

    /// <summary>Boots, takes the first environment from the menu and runs the commands in the ride.</summary>
    static string Ride(Host host, params string[] commands)
    {
        // The menu click comes before the given commands, so every ride built here uses
        // environment 0; the scenery test boots by hand to pick environment 1.
        return host.Boot(new[] { "send MainMenu EnvironmentButton_Click 0", "wait 1" }.Concat(commands).ToArray());
    }

    static float F(string value)
    {
        // Invariant culture keeps the decimal point fixed, so printed values such as 19.98 parse
        // the same under any machine locale.
        return float.Parse(value, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void DrivingStartsTheEngineSpeedsBrakesChangesLaneHonksFinesAndConksOut()
    {
        // Thirteen show commands feed v: engine state twice; speed and maximum after 10.5 s of
        // gas; lane after DownArrow; brake distance at 0.5 s and 1.5 s of braking; speed when
        // stopped; lane after UpArrow while stopped; speed and default speed after 6 s of
        // coasting; hearts after B; and engine state after D.
        string output = Ride(new Host(), P("start_down"), "wait 0.3", P("start_up"), "show Taxi(Clone) Vehicle CurrentEngineState",
            Start, "show Taxi(Clone) Vehicle CurrentEngineState", P("gas_down"), "wait 10.5", "show Taxi(Clone) Vehicle CurrentSpeed",
            "show Taxi(Clone) Vehicle MaximumSpeed", P("gas_up"), "key DownArrow", "wait 0.5", "release DownArrow",
            "show Taxi(Clone) SortedObject LineStep", P("brake_down"), "wait 0.5", "show Taxi(Clone) Vehicle BrakeLineDistance", "wait 1",
            "show Taxi(Clone) Vehicle BrakeLineDistance", "show Taxi(Clone) Vehicle CurrentSpeed", "key UpArrow", "release UpArrow",
            "show Taxi(Clone) SortedObject LineStep", P("brake_up"), "wait 6", "show Taxi(Clone) Vehicle CurrentSpeed",
            "show Taxi(Clone) Vehicle DefaultSpeed", "key H", "release H", "key B", "release B", "show Taxi(Clone) Taxicab Heart",
            "key D", "wait 3", "show Taxi(Clone) Vehicle CurrentEngineState");
        string[] v = Shown(output);
        // The 0.3 s press leaves the engine Off, and Start's full second turns it On.
        Assert.Equal(new[] { "Off", "On" }, v.Take(2));
        InOrder(output, "EngineTurnedOn", "sound: DriverSource Default_StartSingleOn");
        // After 10.5 s of gas the speed sits within 0.05 of a maximum above 19.5.
        Assert.True(F(v[3]) > 19.5f && Math.Abs(F(v[2]) - F(v[3])) < 0.05f);
        // Brake distance is positive after 0.5 s and still growing a second later.
        Assert.True(F(v[5]) > 0f && F(v[6]) > F(v[5]));
        // The lane changes while moving, not while stopped.
        Assert.Equal(new[] { "3", "0", "3" }, new[] { v[4], v[7], v[8] });
        // With gas and brake both released, 6 s of coasting brings the speed within 0.05 of
        // DefaultSpeed, which is itself above 9.5.
        Assert.True(Math.Abs(F(v[9]) - F(v[10])) < 0.05f && F(v[10]) > 9.5f);
        // The horn sound must be the very next log line after the echoed H key.
        Assert.Contains("> key H\nsound: HornSource Horn1", output);
        // B is fined by the HUD and by the cab: two hearts.
        Assert.Equal("3", v[11]);
        // Holding D stalls the engine: the conk-out event is logged before the turn-off, and the
        // state reads Off within 3 s.
        InOrder(output, "EngineConkedOut", "EngineTurnedOff");
        Assert.Equal("Off", v[12]);
        // The cassette sound is checked only for presence somewhere in the ride.
        Assert.Contains("sound: CassetteSource Cassette1", output);
    }

    [Fact]
    public void PassengersBoardArriveAndPayByGradeJumpOutAreMissedAndScared()
    {
        // Ten show commands, matched in order below: the passenger icon after the first stop; the
        // full badge scale; the quote position; the earned money, fly text and its colour after
        // the drop-off; the icon after it; the unsafe badge after the quick lane change; the
        // earned money again; and the cab's money at the end.
        string output = Ride(new Host(), Start, "wait 4.5", P("brake_down"), "wait 1.5", P("brake_up"),
            "show Hud/_mirrorTr/Icons/Icon Image enabled", "wait 2", "key DownArrow", "wait 2.5", "release DownArrow", "wait 1.9",
            P("brake_down"), "wait 1", "key H", "wait 0.3", "release H", "wait 2", P("brake_up"), "wait 1", "key UpArrow",
            "release UpArrow", "wait 4.2", P("brake_down"), "wait 3", "show Hud/_fullBadgeTr RectTransform localScale", P("brake_up"),
            "wait 4.7", "show Hud/_mirrorTr/Icons/Icon/quote RectTransform anchoredPosition", P("brake_down"), "wait 1",
            "show Hud/_earnedMoneyText Text text", "show Hud/_earnedMoneyFlyText/Bounce Text text",
            "show Hud/_earnedMoneyFlyText/Bounce Text color", "show Hud/_mirrorTr/Icons/Icon Image enabled", P("brake_up"), "wait 2.6",
            "key DownArrow", "release DownArrow", "wait 0.3", "show Hud/_unsafeBadgeTr RectTransform anchoredPosition",
            "show Hud/_earnedMoneyText Text text", "wait 5", "show Taxi(Clone) Taxicab Money");
        // The fly text's +30 is the 20 % bonus on the 150 base (180 − 150), shown green; the final
        // 200 is the 180 fare plus the later +20.
        Assert.Equal(new[] { "True", "(1.0, 1.0, 1.0)", "(0.0, -30.0)", "+180", "+30", "RGBA(0.000, 1.000, 0.000, 1.000)", "False",
            "(0.0, 0.0)", "+20", "200" }, Shown(output));
        // Stopped beside the first, honked at from a lane away by the second, announced once as full
        // at the third, which is missed.
        Assert.Equal(2, output.Split("ViatorsHailed").Length - 1);
        // The second hail comes right after the honk is released and a 2 s wait, with no log line
        // in between.
        Assert.Contains("> release H\n> wait 2\nViatorsHailed", output);
        // Assert.Single with a value checks that exactly one whole log line equals CabinFull.
        Assert.Single(output.Split('\n'), "CabinFull");
        InOrder(output, "CabinFull", "ViatorMissed");
        // Within 20 of the drop-off; stopped within 2 of it: travel 100 x FairCoef 1 x coef 1.5, +20 %.
        InOrder(output, "ViatorArrived", "ViatorGetOff");
        // The quick DownArrow after the last drop-off is logged as unsafe driving before the
        // passenger is scared.
        InOrder(output, "DrivingUnsafe", "ViatorScared");
        // The jump-out is checked only for presence, not for its place in the log.
        Assert.Contains("ViatorJumpOut", output);
    }

    [Fact]
    public void ACrashEndsTheRideOpensTheFailedPageAndKeepsTheWear()
    {
        // One Host serves both boots, so the wear from the crash is still there when the next ride
        // opens the repair shop.
        Host host = new Host();
        // A lane change down and 12 s of gas lead to the accident; the FailedPanel is read right
        // after it and again 1.2 s later.
        string crash = Ride(host, Start, "wait 1", "key DownArrow", "release DownArrow", P("gas_down"), "wait 12",
            "show FailedPanel GameObject activeSelf", "wait 1.2", "show FailedPanel GameObject activeSelf",
            "show FailedPanel/FailedPage/AnimObject/LosePage GameObject activeSelf");
        // The accident, both its sounds and GameOver must be consecutive log lines, and the
        // FailedPanel shows as inactive only after them.
        InOrder(crash, "Accident\nsound: Accident Accident\nsound: DriverSource Default_Accident\nGameOver", "no active object FailedPanel");
        // Only the first read prints a value, since the panel is active right after the crash; the
        // later reads print "no active object" and so add nothing to Shown.
        Assert.Equal(new[] { "True" }, Shown(crash));
        Assert.Contains("no active object FailedPanel/FailedPage/AnimObject/LosePage", crash);

        // The next ride's repair shop prices the 7 points of body the crash took, at 5 a point.
        string next = Ride(host, "click _pasueButton", "show FailedPanel/RepairShop/_bodyButton/Price Text text");
        Assert.Equal(new[] { "35" }, Shown(next));
    }

    [Fact]
    public void TheHudShowsMoneyHeartsTravelControlsAndThePausePanel()
    {
        // Thirteen values: the gas control before and after Start; earned money, its colour and
        // travel after 17.2 s of gas; money and colour after B; the third and second heart
        // colours; the gas control after D; the engine repair price; the notice colour; and
        // whether the pause click shows the repair shop.
        string output = Ride(new Host(), "show Hud/_gasTr RectTransform anchoredPosition", Start,
            "show Hud/_gasTr RectTransform anchoredPosition", P("gas_down"), "wait 17.2", "show Hud/_earnedMoneyText Text text",
            "show Hud/_earnedMoneyText Text color", "show Hud/_travelText Text text", "wait 1", "key B", "release B",
            "show Hud/_earnedMoneyText Text text", "show Hud/_earnedMoneyText Text color", "wait 2.2",
            "show Hud/_heartsLayoutTr/Heart3 Image color", "show Hud/_heartsLayoutTr/Heart2 Image color", "key D", "wait 3",
            "show Hud/_gasTr RectTransform anchoredPosition", "show Hud/RepairShop/_engineButton/Price Text text",
            "show NotifMessage/_messageText Text color", "click _pasueButton", "show FailedPanel/RepairShop GameObject activeSelf",
            "show FailedPanel/FailedPage/AnimObject/SpecialOffer GameObject activeSelf", "key Escape", "release Escape",
            "show FailedPanel GameObject activeSelf");
        // The gas control rises 150 units while the engine runs and drops back to -570 once D
        // stalls it. B turns the green +30 into a red -30. Heart3 has alpha 0 and Heart2 alpha 1,
        // so one heart is gone.
        Assert.Equal(new[] { "(900.0, -570.0)", "(900.0, -420.0)", "+30", "RGBA(0.000, 1.000, 0.000, 1.000)", "255", "-30",
            "RGBA(1.000, 0.000, 0.000, 1.000)", "RGBA(1.000, 1.000, 1.000, 0.000)", "RGBA(1.000, 1.000, 1.000, 1.000)", "(900.0, -570.0)",
            "9", "RGBA(1.000, 0.500, 0.000, 1.000)", "True" }, Shown(output));
        // The pause page shows the repair shop but not the special offer.
        Assert.Contains("no active object FailedPanel/FailedPage/AnimObject/SpecialOffer", output);
        // The trailing newline makes this match the panel itself rather than one of its child
        // paths.
        Assert.Contains("no active object FailedPanel\n", output);
    }

    [Fact]
    public void TheSceneryFollowsTheTaxiInTheChosenEnvironment()
    {
        // Environment 1 is picked from the menu, so the suburb decor is live and the city theme
        // reads as inactive.
        string output = new Host().Boot("send MainMenu EnvironmentButton_Click 1", "wait 1", "show Road/LevelTheme/City GameObject activeSelf",
            "show Hud/_noStopRangeTr/Text Text text", Start, P("gas_down"), "wait 8", "key DownArrow", "release DownArrow",
            "show Taxi(Clone) SortedObject LineStep", "show Road/LevelTheme/Suburb/Decor DecorGenerator enabled",
            "show Taxi(Clone) Transform position", "show Camera Transform position", "show Road/LevelTheme/Suburb/Decor/SuburbDecor0 Transform position",
            "show Road/LevelTheme/Suburb/Decor/SuburbDecor1 Transform position", "show Road/LevelTheme/Suburb/Decor/SuburbDecor2 Transform position",
            "key D", "wait 3", "show Road/LevelTheme/Suburb/Decor DecorGenerator enabled");
        Assert.Contains("no active object Road/LevelTheme/City", output);
        // Rewrapped by the game's corrector in reading order, no line longer than 12.
        Assert.Contains("Text.text = No stopping\nfrom\nhere on\n\n", output);
        // The first shown value is the multi-line no-stopping text checked above, so it is skipped
        // and v starts at the lane.
        string[] v = Shown(output).Skip(1).ToArray();
        Assert.Equal(new[] { "3", "True" }, v.Take(2));
        // Positions print as "(x, y, z)", so trimming the opening bracket and taking the part
        // before the first comma gives x.
        float taxi = F(v[2].Trim('(').Split(',')[0]);
        // The camera stays 6 units ahead of the taxi in x, compared to one decimal place.
        Assert.Equal(taxi + 6f, F(v[3].Trim('(').Split(',')[0]), 1);
        // At least one of the three decor pieces must lie ahead of the taxi.
        Assert.Contains(v.Skip(4).Take(3), decor => F(decor.Trim('(').Split(',')[0]) > taxi);
        // Stalling the engine with D switches the decor generator off.
        Assert.Equal("False", v[7]);
    }

    [Fact]
    public void TheTutorialLeadsThroughItsStepsToARideAndIsThenLeftByItsExit()
    {
        Host host = new Host();
        // Builds the command that sends a pedal event straight to the tutorial panel, so the
        // script never presses a HUD button.
        string T(string pedal) => "send TutorialPanel ButtonEventFunc " + pedal;
        // Only three values are shown: the dodge prompt after the start, the cab's money after the
        // last brake, and the hearts after 16 s more.
        string output = host.Boot("click _playButton", "wait 1", "show _exitButton GameObject activeSelf", T("start_down"), "wait 1", T("start_up"), "wait 4",
            "show TutorialPanel/_dodgeStepObj GameObject activeSelf", "swipe down", "wait 3", T("brake_down"), "wait 1.5", T("brake_up"),
            "wait 4", T("gas_down"), "wait 4", T("gas_up"), "wait 2", "swipe up", "wait 3", T("brake_down"), "wait 1", T("brake_up"),
            "show Taxi(Clone) Taxicab Money", "wait 16", "show Taxi(Clone) Taxicab Heart", "click ContinueButton", "wait 1");
        Assert.Contains("scene loaded: 2 Tutorial", output);
        // Entering from the play button loads the tutorial with its exit button hidden.
        Assert.Contains("no active object _exitButton", output);
        // Green: travel 65 x 1 x 1, +20 %; the red light takes a heart.
        Assert.Equal(new[] { "True", "78", "4" }, Shown(output));
        string[] steps = { "Default_StartSingleOn", "> swipe down", "Default_ViatorGetOn", "> send TutorialPanel ButtonEventFunc gas_down",
            "> swipe up", "Woman_TaxiGetOff", "Default_RedLightCross", "> click ContinueButton", "scene loaded: 3 GamePlay" };
        // Each step is checked only against its neighbour, and chaining the pairs fixes the order
        // of all nine, from the engine start to the gameplay scene loading after Continue.
        for (int i = 1; i < steps.Length; i++)
        {
            InOrder(output, steps[i - 1], steps[i]);
        }

        // On the same host the tutorial is opened again from its own menu button, and this time
        // its exit button can be clicked.
        string again = host.Boot("click _tutButton", "wait 1", "click _exitButton", "wait 1");
        // Starting the range at 0 also fails the test when the scene line is missing, since
        // IndexOf then returns -1.
        Assert.InRange(again.IndexOf("scene loaded: 2 Tutorial"), 0, again.IndexOf("> click _exitButton"));
        // LastIndexOf looks past the menu load from boot, so the menu must load again after the
        // exit click.
        Assert.True(again.LastIndexOf("scene loaded: 1 Menu") > again.IndexOf("> click _exitButton"));
    }

    [Fact]
    public void AFareIsTravelTimesBothCoefsWithGreenYellowRedOrNothing()
    {
        // InRide hands back the player's cab, so fares come from direct calls rather than from
        // driving.
        Taxicab cab = InRide();
        // Clearing the invited quests leaves the yellow quest as the only one whose Progress is
        // watched.
        QuestManager.Instance.InvitedsList.Clear();
        Quest yellow = new Quest(QuestTypes._2_mosafer_dar_mahdude_zard_piade_kon);
        QuestManager.Instance.InvitedsList.Add(yellow);
        int[] paid = new int[5];
        float[] yellows = new float[5];
        // The yellow fare of 150 is the base; green adds 20 % for 180, and red takes 20 % off for
        // 120.
        for (int grade = 0; grade < 5; grade++)
        {
            // A fresh passenger is used each round, and its getOffGrade is set between AddViator
            // and RemoveViator.
            ViatorInfo info = new ViatorInfo(ViatorNames.Man, 0f, 100f, 0, 5f, 2, 1.5f);
            cab.AddViator(info);
            // Grade 4 wraps to 0, and it is the only round removed with the jump flag set.
            info.getOffGrade = (sbyte)(grade % 4);
            int before = cab.Money;
            cab.RemoveViator(info.id, grade == 4);
            // The fare is the change in money across RemoveViator.
            paid[grade] = cab.Money - before;
            yellows[grade] = yellow.Progress;
        }
        // Grades 0 (not in place), 1 green, 2 yellow, 3 red, and a jump; only the yellow one counts for the yellow quest.
        Assert.Equal(new[] { 0, 180, 150, 120, 0 }, paid);
        // Progress reaches 1 at the yellow drop-off and stays there through the red one and the
        // jump.
        Assert.Equal(new[] { 0f, 0f, 1f, 1f, 1f }, yellows);
    }

    [Fact]
    public void TheTaxiChangesLaneOnlyMovingAndWithinTheFourLanes()
    {
        Vehicle taxi = InRide().Vehicle;
        SortedObject lane = taxi.GetComponent<SortedObject>();
        // The engine is not started yet, so the lane change is ignored and the taxi stays on lane
        // 4.
        taxi.DoDodge(-1);
        Wait(0.5f);
        Assert.Equal(4, lane.LineStep);
        taxi.DoEngineStart(false);
        Wait(2f);
        // Lane 4 is the top, so a step up is refused even with the engine running.
        taxi.DoDodge(1);
        Wait(0.5f);
        Assert.Equal(4, lane.LineStep);
        // Four steps down pass lanes 3, 2 and 1; the fourth step is clamped, leaving lane 1.
        for (int i = 0; i < 4; i++)
        {
            taxi.DoDodge(-1);
            Wait(0.5f);
        }
        Assert.Equal(1, lane.LineStep);
        // The taxi's y matches Road.Lane(1) to three decimals, so it settles on the lane line
        // itself.
        Assert.Equal(Road.Lane(1), taxi.transform.position.y, 3);
    }

    [Fact]
    public void LowSparkStartsLongAndThenRunsOut()
    {
        // Spark is lowered to 10 before the ride starts, which makes the starter run long.
        Vehicle taxi = InRide(diag => diag.Spark = 10f).Vehicle;
        taxi.DoEngineStart(false);
        Wait(1.9f);
        Assert.Contains("sound: DriverSource Default_StartLongNotOn", Log.ToString());
        // 0.5 s and 5.5 s for each tenth of spark missing: 5.45 s.
        Wait(3.5f);
        // At 1.9 + 3.5 = 5.4 s the engine is still Starting, short of 5.45 s; at 5.5 s it is On.
        Assert.Equal(VehicleEngineStates.Starting, taxi.CurrentEngineState);
        Wait(0.1f);
        Assert.Equal(VehicleEngineStates.On, taxi.CurrentEngineState);
        Assert.DoesNotContain("StartSingleOn", Log.ToString());
        // The charge of 50 drains by 0.9 a second.
        Wait(55.4f);
        Assert.DoesNotContain("EngineConkedOut", Log.ToString());
        Wait(0.3f);
        Assert.Contains("EngineConkedOut", Log.ToString());
        // The conk-out notice is shown in orange.
        Assert.Equal(new Color(1f, 0.5f, 0f), NotifMessage.Instance._messageText.color);
    }

    [Fact]
    public void ThePlayersTaxiAloneWearsByDistanceAndBrakingAndBodyBandsPickTheModel()
    {
        Taxicab cab = InRide();
        cab.Vehicle.DoEngineStart(false);
        Wait(6f);
        // Travelled is read after 6 s of running, and every wear value below is checked against
        // it.
        float d = cab.Vehicle.Travelled;
        TechDiagnosisParams diag = cab.Vehicle.TechDiagParams;
        // Engine wears 0.006 and spark 0.01 per unit of distance, compared to two decimals; lent
        // stays untouched until the brake is used.
        Assert.Equal(100f - d * 0.006f, diag.Engine, 2);
        Assert.Equal(100f - d * 0.01f, diag.Spark, 2);
        Assert.Equal(100f, diag.Lent);
        cab.Vehicle.PressBrakePedal(true);
        Wait(1f);
        // One second of braking wears lent and pushes tire wear past what distance alone would
        // take at 0.0075 a unit.
        Assert.True(diag.Lent < 100f && diag.Tire < 100f - d * 0.0075f);
        // The public car's engine stays at 30, so only the player's taxi wears.
        Assert.Equal(30f, GameObject.Find("PublicCar1").GetComponent<Vehicle>().TechDiagParams.Engine);

        // Only body varies: 33 is Broken, 34 and 67 are Crashed, and 68 and 100 are Intact, which
        // pins both band edges.
        HealthConditions[] bands = new[] { 33f, 34f, 67f, 68f, 100f }.Select(body =>
            new TechDiagnosisParams(100f, 100f, 100f, 100f, body, 100f, 100f, 100f, 100f, 100f).GetHealthCondition()).ToArray();
        Assert.Equal(new[] { HealthConditions.Broken, HealthConditions.Crashed, HealthConditions.Crashed, HealthConditions.Intact,
            HealthConditions.Intact }, bands);
    }

    [Fact]
    public void ACrashTakesBodyAndPartsSwitchesTheModelHoldsTheOtherCarAndSavesTheTaxi()
    {
        // Body starts at 70, so one crash lands it in the Crashed band.
        Taxicab cab = InRide(diag => diag.Body = 70f);
        Vehicle other = GameObject.Find("PublicCar1").GetComponent<Vehicle>();
        // Placing the cab on the other car's position brings about the collision within the 0.1 s
        // wait.
        cab.transform.position = other.transform.position;
        Wait(0.1f);
        // Each collision takes fixed amounts; a collider switched by the new model meets the car again.
        int n = Log.ToString().Split('\n').Count(line => line == "Accident");
        TechDiagnosisParams diag = cab.Vehicle.TechDiagParams;
        // Rounding to two decimals keeps float drift from repeated subtraction from breaking the
        // equality.
        Assert.Equal(new[] { 70f - 7f * n, 100f - 0.6f * n, 100f - 1.14f * n, 100f - 1.8f * n, 100f - 3f * n },
            new[] { diag.Body, diag.Tire, diag.Engine, diag.Spark, diag.Lent }.Select(f => (float)Math.Round(f, 2)));
        // Of the three models and colliders only the middle one is on; 63 falls in the 34–67
        // Crashed band from the previous test.
        Assert.Equal(new[] { false, true, false }, cab.Vehicle.HealthConditionObjs.Select(o => o.activeSelf));
        Assert.Equal(new[] { false, true, false }, cab.Vehicle.HealthConditionColls.Select(c => c.enabled));
        // The other car's body falls below 30, its AllowMovementSign is positive, and the ride
        // ends.
        Assert.True(other.TechDiagParams.Body < 30f && other.AllowMovementSign > 0 && cab.IsGameOver);
        // The saved taxi record carries the reduced body as a whole number, 63 for one collision.
        Assert.Contains("\"body\":" + (70 - 7 * n), PlayerPrefs.GetString("Chauffeur_Taxis"));
    }

    [Fact]
    public void TheTutorialHoldsTheTaxiAtEachPromptUntilThePlayerActsAndNeedsAProfile()
    {
        // Null leaves the diagnosis unchanged, and the scene argument starts the ride in the
        // tutorial.
        Taxicab cab = InRide(null, ScenesNumber.Tutorial);
        TutorialPanel panel = GameObject.Find("TutorialPanel").GetComponent<TutorialPanel>();
        panel.ButtonEventFunc("start_down");
        Wait(1f);
        panel.ButtonEventFunc("start_up");
        Wait(4f);
        float x = cab.transform.position.x;
        Wait(2f);
        // x is unchanged over 2 s, because the taxi is held while the dodge prompt waits.
        Assert.Equal(x, cab.transform.position.x);
        Assert.True(panel._dodgeStepObj.activeSelf);
        // The negative swipe is the downward one the dodge step asks for; after it the taxi moves
        // on to the brake prompt.
        EngineHost.Swipe(-100f);
        Wait(3.5f);
        Assert.True(cab.transform.position.x > x && panel._brakeStepObj.activeSelf);
        panel.ButtonEventFunc("brake_down");
        Wait(1.5f);
        panel.ButtonEventFunc("brake_up");
        Wait(4f);
        // A pedal let go before its step is done holds the taxi again.
        panel.ButtonEventFunc("gas_down");
        Wait(1f);
        panel.ButtonEventFunc("gas_up");
        x = cab.transform.position.x;
        Wait(1f);
        Assert.Equal(x, cab.transform.position.x);
        Assert.True(panel._gasStepObj.activeSelf);

        // With the engine reset and the scenes registered again, asking for the tutorial ends in
        // the loading scene.
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene((int)ScenesNumber.Tutorial);
        Wait(0.1f);
        Assert.Equal((int)ScenesNumber.Loading, EngineHost.CurrentSceneIndex);
    }
}
