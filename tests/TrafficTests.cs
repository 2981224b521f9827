/*
 * Checks traffic rules, the police car, public and emergency cars and road items in two ways.
 * Scripted rides run through Host().Boot and their text output is checked; direct rides place cars
 * with Move, advance time with Wait and read component state. Ride starts every script by picking
 * environment 0 and waiting 1 s, and turns each "~" into a HUD button send. Shown gives the values
 * of the script's show lines in order, but a show of an inactive object only logs "no active
 * object ..." and adds no value, so expected arrays skip those shows. F and Count turn that output
 * into numbers and line counts.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;

/// <summary>Traffic rules, police, traffic and road items in a ride.</summary>
public class TrafficTests
{
    /// <summary>
    /// Presses start, holds it 1 s and releases it, so every wait after Go counts from the released
    /// start.
    /// </summary>
    const string Go = "~start_down\nwait 1\n~start_up\n";
    /// <summary>
    /// One honk: H pressed and released with no wait between.
    /// </summary>
    const string Honk = "key H\nrelease H\n";
    /// <summary>
    /// Adds three values per use: the bill's name, its amount and its anchored position, e.g.
    /// "HonkViolation", "20", "(50.0, 0.0)".
    /// </summary>
    const string Bill = "show Hud/_fineBillTr/name Text text\nshow Hud/_fineBillTr/fine Text text\nshow Hud/_fineBillTr RectTransform anchoredPosition\n";

    /// <summary>Boots a new phone, takes the first environment and plays the script in the ride; "~x" presses the HUD's x.</summary>
    static string Ride(string script)
    {
        // For example "~brake_down" becomes "send Hud ButtonEventFunc brake_down". Each call boots
        // a new Host, so rides share no state.
        return new Host().Boot("send MainMenu EnvironmentButton_Click 0\nwait 1\n" + script.Replace("~", "send Hud ButtonEventFunc "));
    }

    static float F(string value)
    {
        // Keeps the first number of a tuple text and parses it with the invariant culture, so "."
        // is the decimal point on any machine: "(50.0, 0.0)" trims to "50.0, 0.0", splits to
        // "50.0" and gives 50. Plain text such as "5.3" parses as is, and a piece with a leading
        // space parses too.
        return float.Parse(value.Trim('(', ')').Split(',')[0], CultureInfo.InvariantCulture);
    }

    static int Count(string output, string line)
    {
        // Counts only lines equal to the given text, so a line with anything more on it is not
        // counted.
        return output.Split('\n').Count(l => l == line);
    }

    [Fact]
    public void NoHonkingNoStoppingAndRedLightsFineWithBadgesAndBillsUntilNoHeartIsLeft()
    {
        // Every honk in the no-honking zone is fined; at no hearts the taxi stops and the ride ends.
        string honks = Ride(Go + "wait 30.5\nshow Hud/_noHonkRangeTr RectTransform anchoredPosition\n" + string.Concat(Enumerable.Repeat(Honk, 4))
            + "wait 0.6\n" + Bill + "show Taxi(Clone) Taxicab Heart\n" + Honk + "wait 3\nshow Taxi(Clone) Vehicle CurrentSpeed\n"
            + "show FailedPanel/FailedPage/AnimObject/LosePage/OutOfHearts Text text");
        // Heart 1 after four honks means the ride starts with five hearts and each honk fine takes
        // one. The fifth brings zero, and the taxi is then at speed 0.
        Assert.Equal(new[] { "(0.0, -80.0)", "HonkViolation", "20", "(50.0, 0.0)", "1", "0", "No hearts left" }, Shown(honks));
        Assert.Equal(5, Count(honks, "HonkViolation"));
        // The ride ends only after the last honk is pressed.
        Assert.True(honks.IndexOf("GameOver") > honks.LastIndexOf("> key H"));

        // Two stops in the no-stopping zone, one fine; a stop at the barred line, then across on green.
        string stops = Ride(Go + "wait 30.5\nshow Hud/_noHonkRangeTr RectTransform anchoredPosition\nwait 5\n"
            + "show Hud/_noHonkRangeTr RectTransform anchoredPosition\nshow Hud/_noStopRangeTr RectTransform anchoredPosition\n~brake_down\nwait 2\n"
            + "~brake_up\nshow Hud/_fineBillTr/name Text text\nwait 1\n~brake_down\nwait 10\n~brake_up\nwait 8.5\n~brake_down\nwait 1.5\n"
            + "show Road/SectionTrafficLighs/StopLine Lineation AllowPass\nwait 4.5\nshow Road/SectionTrafficLighs/StopLine Lineation AllowPass\n"
            + "~brake_up\nwait 5\nshow Taxi(Clone) Taxicab Heart\nshow Hud/_noStopRangeTr RectTransform anchoredPosition");
        // Values: the honk range in view and then hidden, the no-stopping range shown, one stop
        // bill, the line barred at the red and open 4.5 s later, and heart 4, which is five less
        // the one stop fine.
        Assert.Equal(new[] { "(0.0, -80.0)", "(0.0, 0.0)", "(0.0, -80.0)", "StopViolation", "False", "True", "4", "(0.0, 0.0)" }, Shown(stops));
        Assert.Equal(1, Count(stops, "StopViolation"));
        // The line pass and the red-light-behind sound must be consecutive output lines.
        Assert.Contains("LineationPass\nsound: DriverSource Default_RedLightBehind", stops);
        Assert.DoesNotContain("RedLightCross", stops);

        // Without braking, the taxi reaches the stop line on red 43.5 s after the start.
        string red = Ride(Go + "wait 43.5\n" + Bill + "show Taxi(Clone) Taxicab Heart\nwait 3\nshow Hud/_fineBillTr RectTransform anchoredPosition");
        // The bill slides in to (50, 0) and 3 s later sits at (-50, 0). Heart 4 is one fine taken
        // from five.
        Assert.Equal(new[] { "CrossRedLight", "50", "(50.0, 0.0)", "4", "(-50.0, 0.0)" }, Shown(red));
        InOrder(red, "sound: DriverSource Default_RedLightCross", "RedLightCross");
    }

    [Fact]
    public void APoliceCarProvokedNearItChasesCatchesAndArrestsOrIsRunAwayFromAndLeavesUnprovoked()
    {
        string arrest = Ride(Go + "wait 30.5\nshow Hud/_policeRangeTr RectTransform anchoredPosition\n" + Honk + "wait 2.6\n"
            + "show PoliceCar Vehicle CurrentSpeed\nshow Taxi(Clone) Vehicle DefaultSpeed\nshow Taxi(Clone) Vehicle MaximumSpeed\n"
            + "show Hud/_behindCarTr RectTransform anchoredPosition\nshow Hud/_behindCarTr/Emergency GameObject activeSelf\nwait 1\n"
            + "show Taxi(Clone) Taxicab CurrentState\nwait 5\nshow Taxi(Clone) Vehicle CurrentSpeed\nshow Taxi(Clone) Taxicab CurrentState\n"
            + "show FailedPanel/FailedPage/AnimObject/LosePage/Arrested Text text");
        string[] v = Shown(arrest);
        Assert.Equal("(0.0, -80.0)", v[0]);
        // The chasing police car runs at the midpoint of the taxi's default and maximum speeds,
        // within 0.05.
        Assert.InRange(F(v[1]) - (F(v[2]) + F(v[3])) / 2f, -0.05f, 0.05f);
        // The behind-car marker is at (80, 120) while the emergency icon is inactive, which is why
        // that show adds no value.
        Assert.Equal(new[] { "(80.0, 120.0)", "PoliceCatched", "0", "PoliceArrested", "Arrested by the police" }, v.Skip(4));
        Assert.Contains("no active object Hud/_behindCarTr/Emergency", arrest);
        InOrder(arrest, "PoliceSeen", "HonkViolation", "PoliceChasing", "sound: EffectSource Police", "PoliceCatched", "PoliceArrested\nGameOver");

        string away = Ride(Go + "~gas_down\nwait 19.4\n" + Honk + "wait 1\nshow Taxi(Clone) Taxicab Heart\n" + Bill
            + "show Hud/_behindCarTr RectTransform anchoredPosition\nshow PoliceCar GameObject activeSelf");
        // With gas held, the honk at 19.4 s starts a chase the taxi outruns. Heart 3 means two
        // hearts are gone from five.
        Assert.Equal(new[] { "3", "RunAwayPolice", "50", "(50.0, 0.0)", "(0.0, 120.0)" }, Shown(away));
        InOrder(away, "PoliceChasing", "PoliceRunAwayed", "sound: DriverSource Default_PoliceOrderNotStop", "no active object PoliceCar");

        // Passes the police car without any provocation, so it leaves range and the police car is
        // gone.
        string leaves = Ride(Go + "~gas_down\nwait 22\nshow Hud/_policeRangeTr RectTransform anchoredPosition\nshow PoliceCar GameObject activeSelf");
        Assert.Equal(new[] { "(0.0, 0.0)" }, Shown(leaves));
        InOrder(leaves, "PoliceSeen", "PoliceRangeOut", "no active object PoliceCar");
        Assert.DoesNotContain("PoliceChasing", leaves);
    }

    [Fact]
    public void PublicCarsKeepTheirDistanceSpeedUpForAHonkStopAtTheRedLineAndAvoidThePoliceAndAnEmergencyCarIsGivenWay()
    {
        string output = Ride(Go + "show PublicCar2 SortedObject LineStep\nwait 2\n" + string.Concat(Enumerable.Repeat("key DownArrow\nrelease DownArrow\nwait 1\n", 3))
            + "wait 2\nshow EmergencyCar EmergencyCar IsFolowing\nshow Hud/_behindCarTr RectTransform anchoredPosition\n"
            + "show Hud/_behindCarTr/Emergency GameObject activeSelf\nwait 2\nkey UpArrow\nrelease UpArrow\nwait 1\nshow EmergencyCar EmergencyCar IsFolowing\n"
            + "show Hud/_behindCarTr RectTransform anchoredPosition\nkey UpArrow\nrelease UpArrow\nshow PublicCar2 SortedObject LineStep\nwait 10.4\n"
            + "~brake_down\nwait 1\nshow PublicCar1 Vehicle CurrentSpeed\nkey H\nwait 0.3\nrelease H\nwait 1.5\nshow PublicCar1 Vehicle CurrentSpeed\n"
            + "~brake_up\nwait 1\nkey UpArrow\nrelease UpArrow\n~gas_down\nwait 6.5\n~gas_up\nkey DownArrow\nrelease DownArrow\nwait 0.5\n~brake_down\n"
            + "wait 10.5\nshow PublicCar1 Vehicle CurrentSpeed\nshow PublicCar1 Vehicle FrontVehicleObj\nshow PublicCar1 Vehicle FrontVehicleDistance\n"
            + "wait 4.5\nshow PublicCar2 Vehicle CurrentSpeed\nshow Road/SectionTrafficLighs/StopLine Lineation AllowPass\nwait 3\n"
            + "show PublicCar2 Vehicle CurrentSpeed\nshow Road/SectionTrafficLighs/StopLine Lineation AllowPass");
        // v[0..7] cover lanes and the emergency car, v[8] PublicCar1's speed after the honk,
        // v[9..11] PublicCar1 behind the stopped taxi, and v[12..15] PublicCar2 at the line on red
        // and then on green.
        string[] v = Shown(output);
        // Past the police car in lane 3, public car 2 is in lane 2.
        Assert.Equal(new[] { "3", "True", "(80.0, 0.0)", "True", "False", "(0.0, 0.0)", "2", "3" }, v.Take(8));
        // The emergency car is logged as passed only after the UpArrow press.
        InOrder(output, "EmergencyComming", "> key UpArrow", "EmergencyPassed");
        // Honked at from close behind, it speeds up; behind the stopped taxi it stops short of it.
        Assert.True(F(v[8]) > 5f);
        Assert.Equal(new[] { "0", "Taxi(Clone) (UnityEngine.GameObject)" }, v.Skip(9).Take(2));
        // The gap PublicCar1 keeps to the stopped taxi, between 0.5 and 3.
        Assert.InRange(F(v[11]), 0.5f, 3f);
        // PublicCar2 is at speed 0 while the line bars passage. Three seconds later it moves and
        // the line is open.
        Assert.Equal(new[] { "0", "False" }, v.Skip(12).Take(2));
        Assert.True(F(v[14]) > 1f && v[15] == "True");
        Assert.DoesNotContain("Accident", output);
    }

    [Fact]
    public void BumpsAndPuddlesJoltTheTaxiAConeFallsAndCoinsPayRiseAndGo()
    {
        string output = Ride(Go + "show Taxi(Clone)/Model Animator parameters\nwait 17\nshow Taxi(Clone)/Model Animator parameters\n"
            + "show Road/Cone/ConeObj GameObject activeSelf\nwait 6.5\nkey DownArrow\nrelease DownArrow\nwait 1.6\nkey UpArrow\nrelease UpArrow\n"
            + "show Road/Cone/FallObj GameObject activeSelf\nshow Road/Cone/ConeObj GameObject activeSelf\nwait 2.6\nshow Taxi(Clone) Taxicab Money\n"
            + "show Hud/_earnedMoneyText Text text\nshow Road/Pickups/Coin2 Transform position\nwait 0.7\nshow Road/Pickups/Coin2 Transform position");
        string[] v = Shown(output);
        // There is no Bump parameter at the start. After 17 s it shows "[Bump, 1]".
        Assert.DoesNotContain("Bump", v[0]);
        Assert.Contains("[Bump, 1]", v[1]);
        // The cone and its fallen object are both active before the cone is removed. Money 30
        // comes with three PickedUpCoin lines.
        Assert.Equal(new[] { "True", "True", "30", "+30" }, v.Skip(2).Take(4));
        InOrder(output, "sound: DriverSource Default_Puddle", "> show Road/Cone/ConeObj", "sound: DriverSource Default_Bumpiness", "> key DownArrow");
        Assert.Contains("no active object Road/Cone/ConeObj", output);
        Assert.Equal(3, Count(output, "PickedUpCoin"));
        // The coin's y, the second tuple part, has risen 0.1 to 3 above lane 4. After 0.7 s the
        // coin is gone.
        Assert.InRange(F(v[6].Split(',')[1]), Road.Lane(4) + 0.1f, Road.Lane(4) + 3f);
        Assert.Contains("no active object Road/Pickups/Coin2", output);
    }

    static void Move(Component obj, float x, int lane)
    {
        // Takes any Component, so a Vehicle, a Taxicab or a Transform can be placed. y comes from
        // Road.Lane and z is always 0.
        obj.transform.position = new Vector3(x, Road.Lane(lane), 0f);
    }

    [Fact]
    public void OnlyTheLastLightBarsTheLineFinesTheCrossingAndCountsTheStop()
    {
        Taxicab cab = InRide();
        TrafficLights lights = GameObject.Find("SectionTrafficLighs").GetComponent<TrafficLights>();
        Region region = lights.TrafficLightRegionObj.GetComponent<Region>();
        Lineation line = lights.LineationObj.GetComponent<Lineation>();
        string shown = "";
        Wait(0.5f);
        // Sixteen samples 1 s apart, from 0.5 s to 15.5 s, are enough to see every phase of the
        // cycle.
        for (int i = 0; i < 16; i++)
        {
            // Index 0, 1 or 2 of the active light picks G, Y or R. If no light is active,
            // FindIndex gives -1, the index throws and the test fails.
            char light = "GYR"[lights.LightObjs.FindIndex(o => o.activeSelf)];
            shown += light;
            // On red, and only on red, the region is enabled, the line bars passing and the
            // region's mesh is visible.
            Assert.Equal(light == 'R', region.RegionEnabled);
            Assert.Equal(light != 'R', line.AllowPass);
            Assert.Equal(light == 'R', lights.TrafficLightRegionObj.GetComponent<MeshRenderer>().enabled);
            Wait(1f);
        }
        // From the light after StartLightIndex: yellow 2 s, red 6 s, green 6 s.
        Assert.Equal("YYRRRRRRGGGGGGYY", shown);

        // Across on red, then on green.
        Move(cab, 402f, 4);
        // By the sampled cycle (yellow up to about 16 s, then red 6 s), this crossing at about
        // 16.6 s is on red.
        Wait(0.1f);
        // Backing behind the line lets the taxi cross it again.
        Move(cab, 380f, 4);
        Wait(6f);
        // At about 22.7 s the light is green, so this crossing is not fined.
        Move(cab, 402f, 4);
        Wait(0.1f);
        // Heart 4: five less the single red-light fine.
        Assert.Equal(4, cab.Heart);
        Assert.Equal(1, Count(Log.ToString(), "RedLightCross"));

        // Clears the list so the quest under test is at index 0 and no other quest reacts.
        QuestManager.Instance.InvitedsList.Clear();
        QuestManager.Instance.InvitedsList.Add(new Quest(QuestTypes._1_bar_poshte_cheraq_qrmez_tavaqof_kon));
        // The two stops come about 22.7 s and 30.7 s into the ride, on green and then on red by
        // the cycle above. The red one completes the quest, and the red-light-behind sound plays
        // once.
        cab.Vehicle.DoLineation(line);
        cab.SendMessage("OnStoppedDone", false);
        Wait(8f);
        cab.SendMessage("OnStoppedDone", false);
        Assert.Equal(1f, QuestManager.Instance.InvitedsList[0].Progress);
        Assert.Equal(1, Count(Log.ToString(), "sound: DriverSource Default_RedLightBehind"));
    }

    [Fact]
    public void ANoStoppingRegionFinesOnceUntilAnotherIsFined()
    {
        Taxicab cab = InRide();
        GameObject zone = GameObject.Find("SectionNoStop");
        // The copy at x 600 is a second no-stopping region on the same y.
        UnityEngine.Object.Instantiate(zone, new Vector3(600f, zone.transform.position.y, 0f), Quaternion.identity);
        cab.Vehicle.DoEngineStart(false);
        Wait(1f);
        int[] hearts = new[] { 340f, 370f, 340f, 600f, 340f }.Select(x =>
        {
            // Out of every region first: leaving any region clears the taxi's current one.
            Move(cab, 500f, 4);
            Wait(0.1f);
            Move(cab, x, 4);
            // Braking for 1 s stops the taxi inside the region. The 1.5 s after release leaves
            // time for any fine.
            cab.Vehicle.PressBrakePedal(true);
            Wait(1f);
            cab.Vehicle.PressBrakePedal(false);
            Wait(1.5f);
            return cab.Heart;
        }).ToArray();
        // Leaving and coming back is no new region; the first region fines again once the second has.
        Assert.Equal(new[] { 4, 4, 4, 3, 2 }, hearts);
    }

    [Fact]
    public void AtNoHeartsTheTaxiIsStoppedHarderAndThatStopEndsTheRide()
    {
        Taxicab cab = InRide();
        Vehicle taxi = cab.Vehicle;
        Move(cab, 600f, 4);
        taxi.DoEngineStart(false);
        Wait(6f);
        // Set to 2 so that the next fine leaves one heart.
        cab.Heart = 2;
        taxi.BrokeTheLaw(10, LawBreakTypes.HonkViolation);
        taxi.PressBrakePedal(true);
        Wait(1f);
        // A stop with one heart left neither prevents movement nor ends the ride.
        Assert.True(taxi.IsStopped() && !taxi.MovementPrevented && !cab.IsGameOver);

        taxi.PressBrakePedal(false);
        Wait(6f);
        // Speed after 6 s of driving, the base for the slowdown check below.
        float speed = taxi.CurrentSpeed;
        taxi.BrokeTheLaw(10, LawBreakTypes.HonkViolation);
        Wait(0.5f);
        // Twice the prevented movement's 2 x 2 a second.
        Assert.InRange(taxi.CurrentSpeed, speed - 4.2f, speed - 3.8f);
        // This fine took the last heart. Movement is prevented, but the ride goes on until the
        // taxi stops.
        Assert.True(cab.Heart == 0 && taxi.MovementPrevented && !cab.IsGameOver);
        // One more before it stops: no heart is left to take, and the stop still ends the ride.
        taxi.BrokeTheLaw(10, LawBreakTypes.HonkViolation);
        Wait(1f);
        Assert.True(cab.Heart == 0 && cab.IsGameOver);
    }

    [Fact]
    public void APoliceCarChasesOnlyWhenProvokedThenCatchesAndArrestsOrLosesTheTaxi()
    {
        // Each case starts a new ride, so state from one case does not carry into the next.
        foreach (string provocation in new[] { "none", "fine", "unsafe", "revile" })
        {
            Taxicab cab = InRide();
            PoliceCar police = GameObject.Find("PoliceCar").GetComponent<PoliceCar>();
            cab.Vehicle.DoEngineStart(false);
            Wait(6f);
            // In range, short of the no-honking region.
            Move(cab, 276f, 4);
            Wait(0.1f);
            // At x 276 the taxi already counts the police car as near.
            Assert.Equal(police.gameObject, cab.NearPoliceCar);
            if (provocation == "fine")
            {
                cab.Vehicle.BrokeTheLaw(10, LawBreakTypes.HonkViolation);
            }
            if (provocation == "unsafe")
            {
                cab.SendMessage("OnUnsafeDrived");
            }
            if (provocation == "revile")
            {
                // Puts the pedestrian 3 units ahead on the kerb, then honks for 0.1 s.
                GameObject.Find("Pedestrian").transform.position = new Vector3(cab.transform.position.x + 3f, Road.Kerb, 0f);
                cab.Vehicle.PressHonkButton(true);
                Wait(0.1f);
                cab.Vehicle.PressHonkButton(false);
            }
            // At x 307 the police car still stands by. At x 308.2 it chases only if provoked.
            Move(cab, 307f, 4);
            Wait(0.1f);
            Assert.Equal(PoliceCarStates.Standby, police.CurrentState);
            Move(cab, 308.2f, 4);
            Wait(0.1f);
            if (provocation == "none")
            {
                Assert.Equal(PoliceCarStates.Standby, police.CurrentState);
                Move(cab, 311f, 4);
                Wait(0.1f);
                // Unity's == is true for a destroyed object, so this proves the police car was
                // removed.
                Assert.True(police == null && cab.NearPoliceCar == null);
                continue;
            }
            Vehicle taxi = cab.Vehicle;
            Assert.Equal(PoliceCarStates.Chase, police.CurrentState);
            Assert.InRange(police.GetComponent<Vehicle>().CurrentSpeed - (taxi.DefaultSpeed + taxi.MaximumSpeed) / 2f, -0.05f, 0.05f);
            if (provocation == "fine")
            {
                // Kept at the chase's distance: the order every 3 s.
                taxi.ForceSpeed(police.GetComponent<Vehicle>().CurrentSpeed);
                Wait(6.5f);
                // Three order sounds in 6.5 s of chasing.
                Assert.Equal(3, Count(Log.ToString(), "sound: EffectSource Police"));
                taxi.ForceSpeed(0f);
                // With the taxi stopped 8.5 ahead of the police car, it is caught and held, and 4
                // s later arrested.
                Move(cab, police.transform.position.x + 8.5f, 4);
                Wait(0.1f);
                Assert.True(police.CurrentState == PoliceCarStates.Catch && cab.CurrentState == TaxicabStates.PoliceCatched && taxi.MovementPrevented);
                Wait(4f);
                Assert.True(cab.CurrentState == TaxicabStates.PoliceArrested && cab.IsGameOver);
            }
            if (provocation == "unsafe")
            {
                int heart = cab.Heart;
                // At 15.5 ahead the taxi gets away at the cost of one heart, and the police car is
                // removed.
                Move(cab, police.transform.position.x + 15.5f, 4);
                Wait(0.1f);
                Assert.True(cab.Heart == heart - 1 && police == null && cab.NearPoliceCar == null);
            }
        }
    }

    [Fact]
    public void PublicCarsBrakeBehindTheTaxiOrACarAtTheRedLineAndGoOnWhenItDoes()
    {
        Taxicab cab = InRide();
        // first is PublicCar2 and second is PublicCar1; first drives ahead in lane 3.
        Vehicle first = GameObject.Find("PublicCar2").GetComponent<Vehicle>(), second = GameObject.Find("PublicCar1").GetComponent<Vehicle>();
        GameObject police = GameObject.Find("PoliceCar");
        // Keeps the police car out of the car-following checks until it is wanted.
        police.SetActive(false);
        // The cars stand 4.5 apart in one lane: taxi at 600, first at 595.5, second at 591.
        Move(cab, 600f, 3);
        Move(first, 595.5f, 3);
        Move(second, 591f, 3);
        Wait(0.5f);
        Assert.True(first.IsBraking && second.IsBraking);
        Move(cab, 700f, 3);
        Wait(2f);
        // Released, and the first pushed on by the second close behind it.
        Assert.True(!first.IsBraking && !second.IsBraking && first.IsGasing);

        // On red, at the stop line, and held there with a police car ahead and the next lane clear.
        Move(first, 399f, 3);
        Move(second, 394.5f, 3);
        Wait(1f);
        Assert.True(first.IsBraking && second.IsBraking);
        Move(cab, 300f, 1);
        // The police car is placed before it is activated, so it appears at x 410 and not where it
        // was.
        Move(police.transform, 410f, 3);
        police.SetActive(true);
        Wait(0.5f);
        Assert.True(first.IsBraking);
        police.SetActive(false);
        Wait(4.5f);
        Assert.True(!first.IsBraking && !second.IsBraking);

        // Hit by the police car: held for 3 s, then let go to drive on.
        police.transform.position = first.transform.position;
        police.SetActive(true);
        Wait(0.1f);
        Assert.True(first.AllowMovementSign > 0);
        police.SetActive(false);
        Wait(3.5f);
        Assert.Equal(0, first.AllowMovementSign);
        // No line of the log may contain "error:".
        Assert.DoesNotContain("error:", Log.ToString());
    }
}
