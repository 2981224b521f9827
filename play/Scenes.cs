/*
 * Gives the engine host a builder for each scene index, so that loading index 0 builds the
 * managers object. The loading builder adds the sound manager and fills its clips from the store
 * and passenger enums, then builds the banner canvas and wires its buttons. GameStart is added
 * last, once every other manager and the banner exist. Clips names each clip from an enum name
 * and, when given, a sound kind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SytaVel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes of the build, as the engine would load them: 0 loading, 1 menu, 2 tutorial, 3 ride,
/// 4 store, and the banner test.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Program loads index 0 first; the other indices are the ones later scene loads ask for.
        EngineHost.RegisterScene(0, "Loading", Loading);
        EngineHost.RegisterScene(1, "Menu", MenuScene.Build);
        EngineHost.RegisterScene(2, "Tutorial", RideScene.BuildTutorial);
        EngineHost.RegisterScene(3, "GamePlay", RideScene.BuildRide);
        EngineHost.RegisterScene(4, "Store", StoreScene.Build);
        EngineHost.RegisterScene(5, "BannerTest", Online.BannerTest);
    }

    /// <summary>Scene 0: the managers, kept across scenes by the start.</summary>
    static void Loading()
    {
        GameObject managers = Kit.Make("Managers", null, typeof(User), typeof(Chauffeur), typeof(QuestManager),
            typeof(SceneTransitor), typeof(DataCarier), typeof(TimeService), typeof(LeagueSystem), typeof(InAppPurchases));

        SoundManager sound = Kit.Add<SoundManager>(managers);
        sound.MusicSource.loop = true;
        sound.CassetteSource.loop = true;
        // Driver and passenger clips run 2 s each, with one clip per item and sound kind.
        sound.DriverClips = Clips(Enum.GetNames(typeof(StoreDriverTypes)), Enum.GetNames(typeof(SoundManager.DriverSoundTypes)), 2f);
        sound.ViatorClips = Clips(Enum.GetNames(typeof(ViatorNames)), Enum.GetNames(typeof(SoundManager.ViatorSoundTypes)), 2f);
        sound.HornClips = Clips(Enum.GetNames(typeof(StoreHornTypes)), null, 0.5f);
        // Cassette clips run 120 s. StoreCassetteTypes.Count is a name like the others, so it gets
        // a clip too.
        sound.CassetteClips = Clips(Enum.GetNames(typeof(StoreCassetteTypes)), null, 120f);
        sound.MenuClip = Kit.Clip("Menu", 60f);
        sound.FareClip = Kit.Clip("Fare");
        sound.PoliceClip = Kit.Clip("Police");

        GameObject banner = Kit.Canvas("Banner");
        banner.AddComponent<TapsellBannerManager>().parentGameObject = banner;
        TapsellBannerManager ads = Kit.Add<TapsellBannerManager>(banner);
        ads.zoneID = "banner";
        // SetParent with false keeps each part's local position and scale under the content
        // object.
        foreach (Component part in new Component[] { ads.titleText, ads.descText, ads.callToActionText, ads.bannerImage, ads.bannerIcon })
        {
            part.transform.SetParent(ads.contentGameObject.transform, false);
        }
        Kit.Get<Button>(ads.contentGameObject.transform, "Click").onClick.AddListener(ads.Banner_Clicked);
        Kit.Get<Button>(ads.contentGameObject.transform, "Close").onClick.AddListener(ads.CloseButton_Click);
        Kit.Add<GameStart>(managers);
    }

    /// <summary>The notification texts that ship with the game, as the scene's text asset.</summary>
    public static TextAsset Notifications()
    {
        // The file is read from the program's own folder, not the data folder; File.ReadAllText
        // throws if it is missing.
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Notifications.json")));
    }

    static AudioClip[] Clips(string[] names, string[] kinds, float seconds)
    {
        List<AudioClip> clips = new List<AudioClip>();
        foreach (string name in names)
        {
            // With no kinds, one empty kind runs the inner loop once and the clip takes the bare
            // name, so horns give Horn1 and Horn2. With kinds A and B the order is name-major:
            // Default_A, Default_B, then the same two for the next name.
            foreach (string kind in kinds ?? new[] { string.Empty })
            {
                clips.Add(Kit.Clip(kinds == null ? name : name + "_" + kind, seconds));
            }
        }
        return clips.ToArray();
    }
}
