/*
 * Boots the game through Host with scripted commands and checks the menu's routing, the phone
 * gifts, settings, naming, notices and the profile saved in the data folder's playerprefs.json.
 * Each host.Boot restarts on the same folder, so a second Boot in a test checks what the first one
 * saved. Name and Drive hold several commands separated by newlines and go into a script as one
 * entry. The last test boots the engine in-process through Loaded, and compares the item JSON
 * built by Items before and after a reload; Pref reads one saved string straight from the prefs
 * file.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;
using static Host;

/// <summary>The menu, the phone gift, settings, the player's name, notices and the saved profile.</summary>
public class MenuTests
{
    /// <summary>
    /// A new profile opens the name panel and it cannot be closed, so most scripts start with this.
    /// </summary>
    const string Name = "type UserNamePanel/_nameInputField Ali\nclick UserNamePanel/_applyButton";
    /// <summary>
    /// Sends the pedal events to the Hud directly and ends with the gas held down, so the taxi is
    /// moving when the script goes on.
    /// </summary>
    const string Drive = "send Hud ButtonEventFunc start_down\nwait 1\nsend Hud ButtonEventFunc start_up\nsend Hud ButtonEventFunc gas_down";

    [Fact]
    public void PlayGoesToTheTutorialUntilItIsDoneThenToTheEnvironmentsAndEachButtonOpensItsOwn()
    {
        Host host = new Host();
        // The tutorial has its own pedal receiver, so its events go to TutorialPanel, not to the
        // Hud.
        string T(string pedal) => "send TutorialPanel ButtonEventFunc " + pedal;
        // A new player has no league button, and Play leads to the tutorial; the rest of the
        // script plays it through to ContinueButton.
        string first = host.Boot(Name, "click _leagueButton", "click _playButton", "wait 1", "scene", T("start_down"), "wait 1", T("start_up"),
            "wait 4", "swipe down", "wait 3", T("brake_down"), "wait 1.5", T("brake_up"), "wait 4", T("gas_down"), "wait 4", T("gas_up"),
            "wait 2", "swipe up", "wait 3", T("brake_down"), "wait 1", T("brake_up"), "wait 16", "click ContinueButton", "wait 1");
        Assert.Contains("no active object _leagueButton", first);
        Assert.Contains("scene: 2 Tutorial", first);

        // After the tutorial the menu opens with the league panel already up, which the first show
        // checks before the panel is closed.
        string second = host.Boot("show LeaguePanel GameObject activeSelf", "click LeaguePanel/AnimObject/_closeButton", "click _leagueButton",
            "show LeaguePanel GameObject activeSelf", "click LeaguePanel/AnimObject/_closeButton", "click _settingButton",
            "show SettingPanel GameObject activeSelf", "click SettingPanel/_closeButton", "click _fameButton", "show FamePanel GameObject activeSelf",
            "click FamePanel/_closeButton", "click _playButton", "show page2 GameObject activeSelf", "click Environment1", "wait 0.5",
            "show MusicSource AudioSource volume", "wait 1", "scene", "show LevelTheme/City GameObject activeSelf",
            "show LevelTheme/Suburb GameObject activeSelf", "show MusicSource AudioSource isPlaying");
        string[] shown = Shown(second);
        // The league panel on arrival, the league button, settings, fame and the environments page
        // each show as open.
        Assert.Equal(new[] { "True", "True", "True", "True", "True" }, shown.Take(5));
        // The menu music is fading out.
        Assert.InRange(float.Parse(shown[5], System.Globalization.CultureInfo.InvariantCulture), 0.01f, 0.99f);
        // Environment1 loads the Suburb theme with City hidden, and the menu music has stopped.
        Assert.Equal(new[] { "True", "False" }, shown.Skip(6));
        Assert.Contains("scene: 3 GamePlay", second);
        Assert.Contains("no active object LevelTheme/City", second);

        // The tutorial and the store each load their scenes and lead back, and the menu's exit
        // button ends the run with "quit".
        string third = host.Boot("click _tutButton", "wait 1", "scene", "click _exitButton", "wait 1", "click _storeButton", "wait 1", "scene",
            "click BackTab", "wait 1", "click MainMenu/_exitButton");
        Assert.Contains("scene: 2 Tutorial", third);
        Assert.Contains("scene: 4 Store", third);
        Assert.EndsWith("quit\n", third);
    }

    [Fact]
    public void PhoneGiftsAddMoneyACamaroAndTheMenusDriverSelectedAndSaved()
    {
        Host host = new Host();
        string first = host.Boot(Name, "click _phoneButton", "click MoneyGift", "show Managers Chauffeur Money",
            "click _phoneButton", "click TaxiGift", "click _phoneButton", "click DriverGift", "show PhonePanel GameObject activeSelf",
            // A menu loaded again collects once.
            "click _storeButton", "wait 1", "click BackTab", "wait 1", "click _phoneButton", "click MoneyGift");
        // Only the money is shown, and the phone panel is closed after the driver gift.
        Assert.Equal(new[] { "1000" }, Shown(first));
        Assert.Contains("no active object PhonePanel", first);
        string second = host.Boot("show Managers Chauffeur Money", "show Managers Chauffeur CurrentTaxiIndex",
            "show ChauffeurInfoLayout/_avatar Image sprite");
        // Traced: the gift collected after the menu reloads adds another 1000, giving 2000; the
        // taxi gift selects index 1 and the driver gift brings Avatar1.
        Assert.Equal(new[] { "2000", "1", "Avatar1 (UnityEngine.Sprite)" }, Shown(second));
        // The saved taxi list records brand 1, and the driver entry keeps Monir's alias, age,
        // address and skill.
        Assert.Contains("\"brand\":1", Pref(host, "Chauffeur_Taxis"));
        Assert.Contains("\"alias\":\"Monir\",\"age\":34,\"address\":\"Old town\",\"skill\":3", Pref(host, "Chauffeur_Drivers"));
    }

    [Fact]
    public void SettingsMuteSetTheVolumeShowCreditsContactAndVersionAndAreKept()
    {
        Host host = new Host();
        // The sound button toggles the listener between 0 and 1, the slider sets it to 0.755, and
        // the credits panel's scale grows from 0.3 to 1 within a second.
        string first = host.Boot(Name, "click _settingButton", "show SettingPanel/_versionText Text text",
            "click _soundButton", "show Camera AudioListener volume", "click _soundButton", "show Camera AudioListener volume",
            "send SettingPanel SoundSliderChanged 0.755", "show SettingPanel/_soundText Text text", "show Camera AudioListener volume",
            "click _creditButton", "show CreditPanel/AnimObject RectTransform localScale", "wait 1",
            "show CreditPanel/AnimObject RectTransform localScale", "click CreditPanel/_closeButton", "show CreditPanel GameObject activeSelf",
            "click _contactButton", "click _soundButton");
        Assert.Equal(new[] { "1.0", "0", "1", "75%", "0.755", "(0.3, 0.3, 1.0)", "(1.0, 1.0, 1.0)" }, Shown(first));
        Assert.Contains("no active object CreditPanel", first);
        Assert.Contains("open url: mailto:sytavel@gmail.com?subject=&body=", first);

        string second = host.Boot("click _settingButton", "show Camera AudioListener volume", "show _soundButton/Off GameObject activeSelf",
            "show SettingPanel/_soundText Text text", "click _soundButton", "show Camera AudioListener volume");
        // Muted on boot with Off showing, and unmuting brings back 0.755, not 1.
        Assert.Equal(new[] { "0", "True", "75%", "0.755" }, Shown(second));
    }

    [Fact]
    public void ANewPlayerNamesTheDriverAndTheInfoBarShowsTheProfile()
    {
        Host host = new Host();
        // Naming a new player gives no notice, and the info bar and coin shop show the name, 0
        // money and Avatar0.
        string first = host.Boot(Name, "show NotifMessage/_messageText Text text", "show ChauffeurInfoLayout/_name Text text",
            "show ChauffeurInfoLayout/_moneyText Text text", "show ChauffeurInfoLayout/_avatar Image sprite",
            "click _moneyButton", "show ShopPanel/_moneyText Text text");
        Assert.Equal(new[] { "", "Ali", "0", "Avatar0 (UnityEngine.Sprite)", "0" }, Shown(first));

        // On a named profile the name panel stays closed until the driver button opens it, and a
        // rename gives "Your name was changed".
        string second = host.Boot("show UserNamePanel GameObject activeSelf", "click _driverButton",
            "type UserNamePanel/_nameInputField Reza", "click UserNamePanel/_applyButton", "show ChauffeurInfoLayout/_name Text text",
            "show NotifMessage/_messageText Text text");
        Assert.Contains("no active object UserNamePanel", second);
        Assert.Equal(new[] { "Reza", "Your name was changed" }, Shown(second));
    }

    [Fact]
    public void ANameNeedsThreeLettersAndTheFirstCannotBeClosedAway()
    {
        // The close button is hidden on the first naming, "ab" brings up the error, "abc" is
        // accepted, and reopening the panel hides the error again.
        string output = new Host().Boot("click UserNamePanel/_closeButton", "type UserNamePanel/_nameInputField ab",
            "click UserNamePanel/_applyButton", "show UserNamePanel/_errorMessage GameObject activeSelf",
            "type UserNamePanel/_nameInputField abc", "click UserNamePanel/_applyButton", "show Managers Chauffeur ChauffeurName",
            "click _driverButton", "show UserNamePanel/_errorMessage GameObject activeSelf");
        Assert.Contains("no active object UserNamePanel/_closeButton", output);
        Assert.Contains("no active object UserNamePanel/_errorMessage", output);
        Assert.Equal(new[] { "True", "abc" }, Shown(output));
    }

    [Fact]
    public void NoticesSlideWhileTimeIsStoppedRedOpeningTheCoinShopOrOrangeForAConkOut()
    {
        // The repair shop's button on the pause page with no money gives the red notice and opens
        // the coin shop; the slide is probed each second while paused, and key D in the ride gives
        // the orange engine notice.
        string output = new Host().Boot(Name, "send MainMenu EnvironmentButton_Click 0", "wait 1", Drive, "wait 5", "click _pasueButton",
            "click FailedPanel/RepairShop/_allButton", "show NotifMessage/_messageText Text text", "show NotifMessage/_messageText Text color",
            "show ShopPanel GameObject activeSelf", "wait 1", "show NotifMessage/_animRectTr RectTransform anchoredPosition", "wait 1",
            "show NotifMessage/_animRectTr RectTransform anchoredPosition", "wait 1", "show NotifMessage/_animRectTr RectTransform anchoredPosition",
            "click ShopPanel/_closeButton", "click FailedPanel/_closeButton", "key D", "wait 3", "show NotifMessage/_messageText Text text",
            "show NotifMessage/_messageText Text color");
        // The notice stays at -100 for the first two probes and is at 0 by the third.
        Assert.Equal(new[] { "Not enough money", "RGBA(1.000, 0.000, 0.000, 1.000)", "True", "(0.0, -100.0)", "(0.0, -100.0)", "(0.0, 0.0)",
            "The engine conked out", "RGBA(1.000, 0.500, 0.000, 1.000)" }, Shown(output));
    }

    [Fact]
    public void TheProfileItemsSelectionsAndSettingsSurviveARestart()
    {
        Host host = new Host();
        // Money, name, distance, taxi index and the current driver, cassette and horn, read once
        // before the restart and once after.
        string[] profile = { "show Managers Chauffeur Money", "show Managers Chauffeur ChauffeurName", "show Managers Chauffeur Travelled",
            "show Managers Chauffeur CurrentTaxiIndex", "show Managers Chauffeur _currentDriverType", "show Managers Chauffeur _currentCassetteType",
            "show Managers Chauffeur _currentHornType" };
        // Gifts, settings, two coin-shop purchases, a cassette and a horn, then a ride that ends
        // through the pause page, so every part of the profile has changed before it is read.
        string first = host.Boot(new[] { Name, "click _phoneButton", "click TaxiGift", "click _phoneButton", "click DriverGift",
            "click _settingButton", "click _soundButton", "send SettingPanel SoundSliderChanged 0.3", "click SettingPanel/_closeButton",
            "click _storeButton", "wait 1", "click _moneyButton", "click Instageram/_buyButton", "click Telegram/_buyButton",
            "click ShopPanel/_closeButton", "click CassetteTab", "wait 1", "click CassettePanel/_nextCar", "click Cassette2/_buyButton",
            "click HornTab", "wait 1", "click HornPanel/_nextCar", "click Horn2/_buyButton", "click BackTab", "wait 1",
            "send MainMenu EnvironmentButton_Click 0", "wait 1", Drive, "wait 5", "click _pasueButton", "click FailedPanel/_menuButton", "wait 1" }
            .Concat(profile).ToArray());
        string taxis = Pref(host, "Chauffeur_Taxis");
        // The ride has worn the engine, so the saved taxi shows 99 point something.
        Assert.Contains("\"engine\":99.", taxis);

        string second = host.Boot(profile.Concat(new[] { "click _settingButton", "show Camera AudioListener volume",
            "show SettingPanel/_soundText Text text", "click _phoneButton", "click MoneyGift" }).ToArray());
        string[] v = Shown(first);
        // The profile is the same after the restart, and the muted listener and the 30% slider
        // come back with it.
        Assert.Equal(v.Concat(new[] { "0", "30%" }), Shown(second));
        Assert.Equal(new[] { "Ali", "1", "Monir", "Cassette2", "Horn2" }, new[] { v[1], v[3], v[4], v[5], v[6] });
        // The ride added distance, so Travelled is no longer 0.
        Assert.NotEqual("0", v[2]);
        // Saved again after the gift: the taxis come back with their wear.
        Assert.Equal(taxis, Pref(host, "Chauffeur_Taxis"));
    }

    [Fact]
    public void EachItemsJsonAndEveryValueComeBackThroughTheProfilesSaveAndLoad()
    {
        string data = Path.Combine(Path.GetTempPath(), "taxi-menu-" + Path.GetRandomFileName());
        // A fresh random folder, so the profile starts empty and holds only what is set below.
        Chauffeur c = Loaded(data);
        c.Money = 1234;
        c.Experience = 56;
        c.Fame = "Pro";
        c.ChauffeurName = "Ali";
        c.Travelled = 789;
        c.AddTaxi(new Taxi("Cab", TaxiBrands.Camaro, 4000, new TechDiagnosisParams(11, 12, 13, 14, 15, 91, 92, 93, 94, 95)), true, false);
        c.AddDriver(new TaxiDriver(StoreDriverTypes.Monir, "Monir", "Mo", 34, "Old town", 3), true, false);
        c.AddCassette(new TaxiCassette(StoreCassetteTypes.Cassette2, "Two"), true, false);
        c.AddHorn(new TaxiHorn(StoreHornTypes.Horn2, "Loud"), true, true);
        // The JSON of every taxi and of the current driver, cassette and horn, for comparison
        // after the reload.
        string saved = Items(c);

        c = Loaded(data);
        Assert.Equal(saved, Items(c));
        // Experience comes back as TempXp too; Body and BodyMax return as the fifth and tenth
        // TechDiagnosisParams values, 15 and 95, and the added Camaro is the current taxi at index
        // 1.
        Assert.Equal(new object[] { 1234, 56, 56, "Pro", "Ali", 789, 1, TaxiBrands.Camaro, 15f, 95f, StoreDriverTypes.Monir, 34, "Old town",
            StoreCassetteTypes.Cassette2, "Two", StoreHornTypes.Horn2, "Loud" }, new object[] { c.Money, c.Experience, c.TempXp, c.Fame,
            c.ChauffeurName, c.Travelled, c.CurrentTaxiIndex, c.CurrentTaxi.Brand, c.CurrentTaxi.TechDiagnosis.Body,
            c.CurrentTaxi.TechDiagnosis.BodyMax, c.CurrentDriver.DriverType, c.CurrentDriver.Age, c.CurrentDriver.Address,
            c.CurrentCassette.CassetteType, c.CurrentCassette.Name, c.CurrentHorn.HornType, c.CurrentHorn.Name });
    }

    /// <summary>A fresh boot of this process's engine on the data folder, to the menu.</summary>
    static Chauffeur Loaded(string data)
    {
        // Reset comes first so the run starts from a fresh engine; after the three-second wait on
        // the menu, Chauffeur.Instance is that engine's loaded profile.
        EngineHost.Reset();
        Program.Run(new StringReader("wait 3"), new StringWriter(), data);
        return Chauffeur.Instance;
    }

    static string Items(Chauffeur c)
    {
        // One JSON per line, all taxis first and then the current driver, cassette and horn, so a
        // single string equality compares every item in order.
        return string.Join("\n", c.TaxisList.Select(t => t.ToJsonObject()).Concat(new[] { c.CurrentDriver.ToJsonObject(),
            c.CurrentCassette.ToJsonObject(), c.CurrentHorn.ToJsonObject() }));
    }

    static string Pref(Host host, string key)
    {
        using JsonDocument prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(host.Data, "playerprefs.json")));
        // The saved value is a JSON string under "Strings"; GetProperty throws
        // KeyNotFoundException when the key was never saved.
        return prefs.RootElement.GetProperty("Strings").GetProperty(key).GetString();
    }
}
