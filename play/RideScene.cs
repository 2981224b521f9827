/*
 * Builds the objects of the tutorial and ride scenes in code. Each builder places a camera and the
 * road, then makes UI parts with Kit.Part, whose initializer sets the part's references. Many
 * Kit.Child and Kit.Get calls drop their results and matter only for what they leave at the given
 * paths. Everything that must start out of sight goes to Kit.Hide at the end, after it has been
 * built.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Scenes 2 (the tutorial ride) and 3 (a ride).</summary>
public static class RideScene
{
    /// <summary>
    /// The tutorial: its own taxi at the kerb, the road with one passenger and a red light, and the
    /// step prompts that the panel shows in turn.
    /// </summary>
    public static void BuildTutorial()
    {
        GameObject camera = MainCamera();
        // The tutorial uses the first taxi prefab on lane 4 at x 0, not a spawned taxi. It is
        // marked IsTutorial, the flag Chauffeur.SaveTechDiagChanges checks before keeping wear.
        GameObject taxi = UnityEngine.Object.Instantiate(Road.TaxiPrefabs()[0], new Vector3(0f, Road.Lane(4), 0f), Quaternion.identity);
        taxi.GetComponent<Vehicle>().IsTutorial = true;
        Viator viator = Road.Tutorial();

        TutorialPanel panel = Kit.Part<TutorialPanel>("TutorialPanel", Kit.Canvas("Canvas").transform, p =>
        {
            p._cameraObj = camera;
            p._viatorObj = viator.gameObject;
            // The travel marks rise in the order of the steps: start 5, brake 20, carry 30, gas
            // 60, dodge up 70, get off 90, finished 170.
            p._startTravel = 5f;
            p._brakeTravel = 20f;
            p._carryTravel = 30f;
            p._gasTravel = 60f;
            p._dodgeUpTravel = 70f;
            p._getOffTravel = 90f;
            p._finishedTravel = 170f;
        });
        // The step objects are read from the panel after Kit.Part returns and are dereferenced
        // here, so Kit.Part must leave them set.
        foreach (GameObject step in new[] { panel._startStepObj, panel._brakeStepObj, panel._gasStepObj, panel._redLightStepObj })
        {
            Kit.Child(step.transform, "coll/hand");
        }
        // Both dodge steps get the same three hand images: up, down and point.
        foreach (GameObject step in new[] { panel._dodgeStepObj, panel._dodgeUpStepObj })
        {
            foreach (string hand in new[] { "hand/up", "hand/down", "hand/point" })
            {
                Kit.Get<Image>(step.transform, hand);
            }
        }
        Kit.Child(panel._redLightStepObj.transform, "fineBill");
        Kit.Get<Image>(panel._redLightStepFinishedObj.transform, "hearts/icon5");
        Kit.Child(panel._redLightStepFinishedObj.transform, "hand");
        // The heart message is switched off on its own, apart from the list hidden at the end.
        Kit.Child(panel._redLightStepFinishedObj.transform, "heartMessage").SetActive(false);
        Kit.Get<Button>(panel._endPopupObj.transform, "AnimObject/ContinueButton");
        Kit.Child(panel._mirrorObj.transform, "Icon/quote");
        Kit.Child(panel._mirrorObj.transform, "hand");
        Kit.Child(panel._mirrorObj.transform, "text");
        // Neither the start step nor the mirror object is in this list, so both are left shown
        // while every other step and the end popup start hidden.
        Kit.Hide(Kit.Child(panel._mirrorObj.transform, "Icon"), panel._startStepFinishedObj, panel._dodgeStepObj, panel._dodgeStepFinishedObj,
            panel._brakeStepObj, panel._brakeStepFinishedObj, panel._gasStepObj, panel._gasStepFinishedObj, panel._dodgeUpStepObj,
            panel._byeTaxiStepFinishedObj, panel._redLightStepObj, panel._redLightStepFinishedObj, panel._endPopupObj);
    }

    /// <summary>A ride: the current taxi spawned at the kerb, the road, the HUD and the failed and pause panel.</summary>
    public static void BuildRide()
    {
        Road.Spawner(true, MainCamera());
        Road.Ride();
        Transform canvas = Kit.Canvas("Canvas").transform;
        ChaufeurInfoLayout info = Panels.InfoBar(canvas);
        Hud hud = Kit.Part<Hud>("Hud", canvas, h =>
        {
            // The failed panel is built inside the HUD's initializer, so it exists before the
            // HUD's fields are read back below.
            h._faildPanelObj = Failed(canvas);
            h._chaufeurInfoLayout = info;
            // A second repair shop is built under the HUD, apart from the one under the failed
            // panel.
            h._repairShopLayoutTr = (RectTransform)RepairShop(h.transform).transform;
            // One picture is made per ViatorNames value, three in all with Empty counted.
            h._allViatorIcons = Kit.Pictures("Viator", Enum.GetValues(typeof(ViatorNames)).Length);
            h._fineBilNames = Enum.GetNames(typeof(LawBreakTypes));
        });
        // The pedals stand low at the sides, off the middle of the screen where a swipe begins.
        hud._touchPrevents = new[] { hud._startTr, hud._brakeTr, hud._honkTr, hud._gasTr };
        // i * 600 - 900 places the four pedals at x -900, -300, 300 and 900, all at y -420.
        for (int i = 0; i < hud._touchPrevents.Length; i++)
        {
            hud._touchPrevents[i].anchoredPosition = new Vector2(i * 600f - 900f, -420f);
        }
        Kit.Child(Kit.Get<Image>(hud._mirrorTr, "Icons/Icon").transform, "quote");
        // The hearts are named Heart0 to Heart4.
        for (int i = 0; i < 5; i++)
        {
            Kit.Get<Image>(hud._heartsLayoutTr, "Heart" + i);
        }
        Kit.Child(hud._behindCarTr, "Emergency");
        Kit.Child(hud._behindCarTr, "Police");
        Kit.Get<Text>(hud._fineBillTr, "fine");
        Kit.Get<Text>(hud._fineBillTr, "name");
        Kit.Get<Text>(hud._earnedMoneyFlyText.transform, "Bounce");
        Badge(hud._noStopRangeTr, "No stopping from here on");
        Badge(hud._noHonkRangeTr, "No honking from here on");
        // The earned money text, its flying text and the flying coin start hidden.
        Kit.Hide(hud._earnedMoneyText.gameObject, hud._earnedMoneyFlyText.gameObject, hud._earnedCoinFlyImage.gameObject);
        Panels.Notif(canvas);
    }

    static GameObject MainCamera()
    {
        GameObject camera = Kit.Make("Camera", null, typeof(Camera), typeof(AudioListener), typeof(CameraControl));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(6f, Road.Lane(2) + 0.685f, -10f);
        return camera;
    }

    /// <summary>The failed and pause panel, hidden: the page with the lose page, quests and special offer, and the repair shop.</summary>
    static GameObject Failed(Transform canvas)
    {
        // page is assigned inside the initializer and used by the lose page and quest layout
        // below, so this relies on Kit.Part running the initializer before it returns; otherwise
        // page would still be null.
        Transform page = null;
        FailedPanel panel = Kit.Part<FailedPanel>("FailedPanel", canvas, p =>
        {
            page = Kit.Child(p.transform, "FailedPage/AnimObject").transform;
            p._repairShopObj = RepairShop(p.transform);
            p._specialOfferObj = Kit.Make("SpecialOffer", page, typeof(SpecialOfferLayout));
            p._settingPanelObj = Panels.Settings(canvas);
            p._famePageObj = Panels.Fame(canvas);
            p._leaguePanelObj = Online.League(canvas);
            p._videoSeenClose = Kit.Get<Button>(p.transform, "VideoSeen/_videoSeenClose");
        });

        Kit.Part<FailedLosePage>("LosePage", page, lose =>
        {
            // Index 0 is the out-of-hearts message and index 1 the arrested message.
            lose._messageTexts = new[] { Kit.Get<Text>(lose.transform, "OutOfHearts"), Kit.Get<Text>(lose.transform, "Arrested") };
            lose._messageTexts[0].text = "No hearts left";
            lose._messageTexts[1].text = "Arrested by the police";
        });

        // A quest element finds the layout three parents above it.
        QuestLayout quests = Kit.Make("QuestLayout", page).AddComponent<QuestLayout>();
        quests._questsParentObj = Kit.Child(quests.transform, "Scroll/Content");
        // The element's initializer points it at the failed panel.
        QuestElement element = Kit.Part<QuestElement>("QuestElement", quests.transform, e => e._failedPanelObj = panel.gameObject);
        quests._questElementObj = element.gameObject;
        // The failed panel itself is hidden last, after everything under it exists. The quest
        // element, video button, video-seen box and waiting object are each hidden on their own as
        // well.
        Kit.Hide(element.gameObject, panel._videoButton.gameObject, panel._videoSeenClose.transform.parent.gameObject, panel._submitRecordWatingObj, panel.gameObject);
        return panel.gameObject;
    }

    static GameObject RepairShop(Transform parent)
    {
        RepairShopLayout shop = Kit.Part<RepairShopLayout>("RepairShop", parent, r => r._techDiagPaper = Kit.Make("Paper", r.transform, typeof(TechDiagnosisPaper)));
        // Every repair button, the one for all parts included, gets a Price text.
        foreach (Button button in new[] { shop._engineButton, shop._sparkButton, shop._lentButton, shop._tireButton, shop._bodyButton, shop._allButton })
        {
            Kit.Get<Text>(button.transform, "Price");
        }
        return shop.gameObject;
    }

    /// <summary>A range badge's text, rewrapped to short lines.</summary>
    static void Badge(RectTransform badge, string text)
    {
        Text label = Kit.Get<Text>(badge, "Text");
        label.text = text;
        // Both range badges use a LineLength of 12.
        label.gameObject.AddComponent<TextLineBreakeCorrector>().LineLength = 12;
    }
}
