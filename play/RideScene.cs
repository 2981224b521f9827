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
        GameObject taxi = UnityEngine.Object.Instantiate(Road.TaxiPrefabs()[0], new Vector3(0f, Road.Lane(4), 0f), Quaternion.identity);
        taxi.GetComponent<Vehicle>().IsTutorial = true;
        Viator viator = Road.Tutorial();

        TutorialPanel panel = Kit.Make("TutorialPanel", Kit.Canvas("Canvas").transform).AddComponent<TutorialPanel>();
        panel._cameraObj = camera;
        panel._viatorObj = viator.gameObject;
        panel._startTravel = 5f;
        panel._brakeTravel = 20f;
        panel._carryTravel = 30f;
        panel._gasTravel = 60f;
        panel._dodgeUpTravel = 70f;
        panel._getOffTravel = 90f;
        panel._finishedTravel = 170f;
        Kit.Add<TutorialPanel>(panel.gameObject);
        foreach (GameObject step in new[] { panel._startStepObj, panel._brakeStepObj, panel._gasStepObj, panel._redLightStepObj })
        {
            Kit.Child(step.transform, "coll/hand");
        }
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
        Kit.Child(panel._redLightStepFinishedObj.transform, "heartMessage").SetActive(false);
        Kit.Get<Button>(panel._endPopupObj.transform, "AnimObject/ContinueButton");
        Kit.Child(panel._mirrorObj.transform, "Icon/quote");
        Kit.Child(panel._mirrorObj.transform, "hand");
        Kit.Child(panel._mirrorObj.transform, "text");
        Hide(Kit.Child(panel._mirrorObj.transform, "Icon"), panel._startStepFinishedObj, panel._dodgeStepObj, panel._dodgeStepFinishedObj,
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
        Hud hud = Kit.Make("Hud", canvas).AddComponent<Hud>();
        hud._faildPanelObj = Failed(canvas);
        hud._chaufeurInfoLayout = info;
        hud._repairShopLayoutTr = (RectTransform)RepairShop(hud.transform).transform;
        hud._allViatorIcons = Kit.Pictures("Viator", Enum.GetValues(typeof(ViatorNames)).Length);
        hud._fineBilNames = Enum.GetNames(typeof(LawBreakTypes));
        Kit.Add<Hud>(hud.gameObject);
        // The pedals stand low at the sides, off the middle of the screen where a swipe begins.
        hud._touchPrevents = new[] { hud._startTr, hud._brakeTr, hud._honkTr, hud._gasTr };
        for (int i = 0; i < hud._touchPrevents.Length; i++)
        {
            hud._touchPrevents[i].anchoredPosition = new Vector2(i * 600f - 900f, -420f);
        }
        Kit.Child(Kit.Get<Image>(hud._mirrorTr, "Icons/Icon").transform, "quote");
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
        Hide(hud._earnedMoneyText.gameObject, hud._earnedMoneyFlyText.gameObject, hud._earnedCoinFlyImage.gameObject);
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
        FailedPanel panel = Kit.Make("FailedPanel", canvas).AddComponent<FailedPanel>();
        Transform page = Kit.Child(panel.transform, "FailedPage/AnimObject").transform;
        panel._repairShopObj = RepairShop(panel.transform);
        panel._specialOfferObj = Kit.Make("SpecialOffer", page, typeof(SpecialOfferLayout));
        panel._settingPanelObj = Panels.Settings(canvas);
        panel._famePageObj = Panels.Fame(canvas);
        panel._leaguePanelObj = Online.League(canvas);
        panel._videoSeenClose = Kit.Get<Button>(panel.transform, "VideoSeen/_videoSeenClose");
        Kit.Add<FailedPanel>(panel.gameObject);

        FailedLosePage lose = Kit.Make("LosePage", page).AddComponent<FailedLosePage>();
        lose._messageTexts = new[] { Kit.Get<Text>(lose.transform, "OutOfHearts"), Kit.Get<Text>(lose.transform, "Arrested") };
        lose._messageTexts[0].text = "No hearts left";
        lose._messageTexts[1].text = "Arrested by the police";
        Kit.Add<FailedLosePage>(lose.gameObject);

        // A quest element finds the layout three parents above it.
        QuestLayout quests = Kit.Make("QuestLayout", page).AddComponent<QuestLayout>();
        quests._questsParentObj = Kit.Child(quests.transform, "Scroll/Content");
        QuestElement element = Kit.Make("QuestElement", quests.transform).AddComponent<QuestElement>();
        element._failedPanelObj = panel.gameObject;
        quests._questElementObj = Kit.Add<QuestElement>(element.gameObject).gameObject;
        Hide(element.gameObject, panel._videoButton.gameObject, panel._videoSeenClose.transform.parent.gameObject, panel._submitRecordWatingObj, panel.gameObject);
        return panel.gameObject;
    }

    static GameObject RepairShop(Transform parent)
    {
        RepairShopLayout shop = Kit.Make("RepairShop", parent).AddComponent<RepairShopLayout>();
        shop._techDiagPaper = Kit.Make("Paper", shop.transform, typeof(TechDiagnosisPaper));
        Kit.Add<RepairShopLayout>(shop.gameObject);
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
        label.gameObject.AddComponent<TextLineBreakeCorrector>().LineLength = 12;
    }

    static void Hide(params GameObject[] objs)
    {
        foreach (GameObject obj in objs)
        {
            obj.SetActive(false);
        }
    }
}
