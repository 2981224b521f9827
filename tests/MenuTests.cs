using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>The menu, the phone gift, settings, the player's name, notices and the saved profile (issue 7).</summary>
public class MenuTests
{
    const string Name = "type UserNamePanel/_nameInputField Ali\nclick UserNamePanel/_applyButton";

    [Fact]
    public void PhoneGiftsAddMoneyACamaroAndTheMenusDriverSelectedAndSaved()
    {
        Host host = new Host();
        string first = host.Boot(Name, "click _phoneButton", "click MoneyGift", "show Managers Chauffeur Money",
            "click _phoneButton", "click TaxiGift", "click _phoneButton", "click DriverGift", "show PhonePanel GameObject activeSelf",
            // A menu loaded again collects once.
            "click _storeButton", "wait 1", "click BackTab", "wait 1", "click _phoneButton", "click MoneyGift");
        Assert.Equal(new[] { "1000" }, Shown(first));
        Assert.Contains("no active object PhonePanel", first);
        string second = host.Boot("show Managers Chauffeur Money", "show Managers Chauffeur CurrentTaxiIndex",
            "show ChauffeurInfoLayout/_avatar Image sprite");
        Assert.Equal(new[] { "2000", "1", "Avatar1 (UnityEngine.Sprite)" }, Shown(second));
        Assert.Contains("\"brand\":1", Pref(host, "Chauffeur_Taxis"));
        Assert.Contains("\"alias\":\"Monir\",\"age\":34,\"address\":\"Old town\",\"skill\":3", Pref(host, "Chauffeur_Drivers"));
    }

    [Fact]
    public void SettingsMuteSetTheVolumeShowCreditsContactAndVersionAndAreKept()
    {
        Host host = new Host();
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
        Assert.Equal(new[] { "0", "True", "75%", "0.755" }, Shown(second));
    }

    [Fact]
    public void ANewPlayerNamesTheDriverAndTheInfoBarShowsTheProfile()
    {
        Host host = new Host();
        string first = host.Boot(Name, "show NotifMessage/_messageText Text text", "show ChauffeurInfoLayout/_name Text text",
            "show ChauffeurInfoLayout/_moneyText Text text", "show ChauffeurInfoLayout/_avatar Image sprite",
            "click _moneyButton", "show ShopPanel/_moneyText Text text");
        Assert.Equal(new[] { "", "Ali", "0", "Avatar0 (UnityEngine.Sprite)", "0" }, Shown(first));

        string second = host.Boot("show UserNamePanel GameObject activeSelf", "click _driverButton",
            "type UserNamePanel/_nameInputField Reza", "click UserNamePanel/_applyButton", "show ChauffeurInfoLayout/_name Text text");
        Assert.Contains("no active object UserNamePanel", second);
        Assert.Equal(new[] { "Reza" }, Shown(second));
    }

    [Fact]
    public void ANameNeedsThreeLettersAndTheFirstCannotBeClosedAway()
    {
        string output = new Host().Boot("click UserNamePanel/_closeButton", "type UserNamePanel/_nameInputField ab",
            "click UserNamePanel/_applyButton", "show UserNamePanel/_errorMessage GameObject activeSelf",
            "type UserNamePanel/_nameInputField abc", "click UserNamePanel/_applyButton", "show Managers Chauffeur ChauffeurName",
            "click _driverButton", "show UserNamePanel/_errorMessage GameObject activeSelf");
        Assert.Contains("no active object UserNamePanel/_closeButton", output);
        Assert.Contains("no active object UserNamePanel/_errorMessage", output);
        Assert.Equal(new[] { "True", "abc" }, Shown(output));
    }

    [Fact]
    public void ANoticeShowsItsTextSlidesDownWaitsAndSlidesBack()
    {
        Host host = new Host();
        host.Boot(Name);
        string output = host.Boot("click _driverButton", "type UserNamePanel/_nameInputField Reza", "click UserNamePanel/_applyButton",
            "show NotifMessage/_messageText Text text", "wait 0.6", "show NotifMessage/_animRectTr RectTransform anchoredPosition",
            "wait 1.5", "show NotifMessage/_animRectTr RectTransform anchoredPosition",
            "wait 1", "show NotifMessage/_animRectTr RectTransform anchoredPosition");
        Assert.Equal(new[] { "Your name was changed", "(0.0, -100.0)", "(0.0, -100.0)", "(0.0, 0.0)" }, Shown(output));
    }

    /// <summary>What the show commands printed, in order.</summary>
    static string[] Shown(string output)
    {
        return output.Split('\n').Where(line => !line.StartsWith(">") && line.Contains(" = "))
            .Select(line => line.Substring(line.IndexOf(" = ") + 3)).ToArray();
    }

    static string Pref(Host host, string key)
    {
        using JsonDocument prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(host.Data, "playerprefs.json")));
        return prefs.RootElement.GetProperty("Strings").GetProperty(key).GetString();
    }
}
