using System;
using SytaVel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Scene 1, the main menu.</summary>
public static class MenuScene
{
    public static void Build()
    {
        Kit.Make("Camera", null, typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
        Transform canvas = Kit.Canvas("Canvas").transform;

        MainMenu menu = Kit.Part<MainMenu>("MainMenu", canvas, m =>
        {
            m._settingPanelObj = Panels.Settings(canvas);
            m._famePanelObj = Panels.Fame(canvas);
            m._famePanelObj.GetComponent<FamePanel>().IsFromMainMenu = true;
            m._leaguePanelObj = Online.League(canvas);
            // The driver that the phone's driver gift hands out.
            m._driverName = "Monir";
            m._driverAlias = "Monir";
            m._driverAge = 34;
            m._driverAddress = "Old town";
            m._driverSkill = 3;
        });
        // The environment page: one button a value, as the scene's button events call the menu.
        for (int i = 0; i < Enum.GetValues(typeof(Environments)).Length; i++)
        {
            int index = i;
            Kit.Get<Button>(menu.page2.transform, "Environment" + i).onClick.AddListener(() => menu.EnvironmentButton_Click(index));
        }

        Kit.Get<Button>(menu.page1.transform, "TestSceneButton").onClick.AddListener(menu.GoToTestScene);

        Panels.InfoBar(canvas);
        Panels.Notif(canvas);
        Phone(canvas);
        Road.Spawner(false, null);
    }

    /// <summary>The phone, hidden until opened, with one gift of each category to collect.</summary>
    static void Phone(Transform canvas)
    {
        GameObject phone = Kit.Make("Phone", canvas);
        GameObject panel = Kit.Make("PhonePanel", phone.transform);
        foreach (GiftCategories gift in Enum.GetValues(typeof(GiftCategories)))
        {
            Phone part = phone.AddComponent<Phone>();
            part.PanelObj = panel;
            part.GiftCategory = gift;
            part.GiftItem = gift == GiftCategories.Money ? 1000 : 0;
            part.CollectButton = Kit.Get<Button>(panel.transform, gift + "Gift");
        }
        panel.SetActive(false);
    }
}
