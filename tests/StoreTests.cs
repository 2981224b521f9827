/*
 * Plays the store and the coin shop from the menu through Host boots. The log is read with
 * Contains and Matches on whole "path Component.member = value" lines, which keeps each check
 * independent of how many other values were shown. Each test passes Play a Host, the Store
 * commands, sometimes Coins, and its own steps from Do. A Host reused across Play calls keeps
 * purchases and flags between boots. Money is traced from 1000 after Coins, or from 0 without it,
 * and Count checks lines that must appear a set number of times.
 */
using System.IO;
using System.Linq;
using Xunit;
using static Host;

/// <summary>The store (scene 4) and the coin shop, played from the menu as a player would.</summary>
public class StoreTests
{
    // From the menu into the store, and the two social packs' 1000 coins from the coin shop.
    static readonly string[] Store = { "click _storeButton", "wait 1" };

    [Fact]
    public void TabsSwitchPanelsAndTheBackTabLeavesWithTheCassetteFading()
    {
        // Yellow marks the active tab and black the inactive one; prev is hidden at index 0 and
        // next at index 1, the last car.
        string output = Play(new Host(), Store, Do("show CarPanel GameObject activeSelf", "show GaragePanel GameObject activeSelf",
            "show CarTab/Text Text color", "show CarPanel/_prevCar GameObject activeSelf", "click CarPanel/_nextCar",
            "show CarPanel ScrollNextPrev FocusedElementIndex", "show CarPanel/_nextCar GameObject activeSelf", "click CarPanel/_prevCar",
            "show CarPanel/_prevCar GameObject activeSelf", "click CassetteTab", "show CarTab/Text Text color",
            "show CassetteTab/Text Text color", "show CarPanel GameObject activeSelf", "click CassettePanel/_playToggle", "wait 2",
            "click BackTab", "show Cassette1 AudioSource volume", "wait 1", "scene"));
        Assert.Contains("CarPanel GameObject.activeSelf = True", output);
        Assert.Contains("no active object GaragePanel", output);
        Assert.Contains("CarTab/Text Text.color = RGBA(1.000, 0.920, 0.016, 1.000)", output);
        Assert.Contains("CarPanel ScrollNextPrev.FocusedElementIndex = 1", output);
        // prev hides twice: at the first car on entry, and again after stepping back from the
        // second.
        Assert.Equal(2, Count(output, "no active object CarPanel/_prevCar"));
        Assert.Contains("no active object CarPanel/_nextCar", output);
        Assert.Contains("CarTab/Text Text.color = RGBA(0.000, 0.000, 0.000, 1.000)", output);
        Assert.Contains("CassetteTab/Text Text.color = RGBA(1.000, 0.920, 0.016, 1.000)", output);
        Assert.Contains("no active object CarPanel\n", output);
        Assert.Contains("sound: Cassette1 Cassette1", output);
        // The regex accepts any volume starting with 0.9, so it only shows the fade has begun
        // right after BackTab.
        Assert.Matches(@"Cassette1 AudioSource.volume = 0\.9", output);
        // The final scene command confirms that the back tab returned to the menu.
        Assert.Contains("scene: 1 Menu", output);
    }

    [Fact]
    public void ACarShowsItsHealthAndIsBoughtNewOrSecondHand()
    {
        // The brand-new toggle starts on. The first click shows the second-hand Camaro and the
        // second turns the toggle back on, so the car bought is new: 1000 − 600 = 400.
        string output = Play(new Host(), Store, Coins, Do("click CarPanel/_nextCar", "show Camaro/_symbol Image sprite",
            "show Camaro/_buyButton/Price Text text", "show CarPanel/Paper/engineBar Image fillAmount", "click CarPanel/_brandNewToggle",
            "show Camaro/_symbol Image sprite", "show Camaro/_buyButton/Price Text text", "show CarPanel/Paper/engineBar Image fillAmount",
            "show CarPanel/_brandNewToggle Toggle isOn", "click CarPanel/_brandNewToggle", "click Camaro/_buyButton", "wait 1", "show Managers Chauffeur Money",
            "show Managers Chauffeur TaxisList", "show NotifMessage/_messageText Text text", "show GarageTab Toggle isOn"));
        Assert.Contains("Camaro/_symbol Image.sprite = CamaroIntact", output);
        Assert.Contains("Camaro/_buyButton/Price Text.text = 600", output);
        Assert.Contains("CarPanel/Paper/engineBar Image.fillAmount = 1", output);
        Assert.Contains("Camaro/_symbol Image.sprite = CamaroCrashed", output);
        Assert.Contains("Camaro/_buyButton/Price Text.text = 300", output);
        // Including the next echoed command pins the fill amount to exactly 0.25 and shows the
        // toggle off right after it.
        Assert.Contains("CarPanel/Paper/engineBar Image.fillAmount = 0.25\n> show CarPanel/_brandNewToggle Toggle isOn\nCarPanel/_brandNewToggle Toggle.isOn = False", output);
        Assert.Contains("Managers Chauffeur.Money = 400", output);
        // TaxisList prints the type of each element, so two entries mean the bought car was added.
        Assert.Contains("Managers Chauffeur.TaxisList = [Taxi, Taxi]", output);
        Assert.Contains("NotifMessage/_messageText Text.text = The car is yours", output);
        Assert.Contains("GarageTab Toggle.isOn = True", output);
    }

    [Fact]
    public void TheGarageSelectsAndSellsTaxisAndTheRepairShopMendsTheCurrentOne()
    {
        // A second-hand Camaro: its parts at half, their maximums kept, its full price recorded.
        string output = Play(new Host(), Store, Coins, Do("click CarPanel/_nextCar", "click CarPanel/_brandNewToggle",
            "click Camaro/_buyButton", "wait 1", "show GarageElement(Clone)/_nameText Text text", "show GarageElement(Clone)/_symbolImage Image sprite",
            "show GaragePanel ScrollNextPrev FocusedElementIndex", "click RepairTab", "show RepairPanel/_taxiName Text text",
            "show RepairPanel/_symbol Image sprite", "show RepairShop/_engineButton/Price Text text", "click RepairShop/_engineButton",
            "show Managers Chauffeur Money", "show RepairShop/_engineButton/Price Text text", "click GarageTab", "wait 1",
            "click GarageElement(Clone)/_selectButton", "show Managers Chauffeur CurrentTaxiIndex", "show NotifMessage/_messageText Text text",
            "click GarageElement(Clone)/_sellButton", "wait 1", "show Managers Chauffeur Money", "show Managers Chauffeur TaxisList",
            "show GarageElement(Clone)/_nameText Text text", "show GarageElement(Clone)/_currentObj GameObject activeSelf",
            "show GaragePanel/_scrollbar Scrollbar value"));
        // The first garage element found is still the Classic taxi, while the focus moves to index
        // 1, the new Camaro.
        Assert.Contains("GarageElement(Clone)/_nameText Text.text = Classic", output);
        Assert.Contains("GarageElement(Clone)/_symbolImage Image.sprite = ClassicIntact", output);
        Assert.Contains("GaragePanel ScrollNextPrev.FocusedElementIndex = 1", output);
        Assert.Contains("RepairPanel/_taxiName Text.text = Camaro", output);
        Assert.Contains("RepairPanel/_symbol Image.sprite = CamaroCrashed", output);
        Assert.Contains("RepairShop/_engineButton/Price Text.text = 250", output);
        Assert.Contains("Managers Chauffeur.Money = 450", output);
        Assert.Contains("RepairShop/_engineButton/Price Text.text = 0", output);
        // Selecting through that first element sets the current index back to 0.
        Assert.Contains("Managers Chauffeur.CurrentTaxiIndex = 0", output);
        Assert.Contains("NotifMessage/_messageText Text.text = Car selected", output);
        // Sold: 70 % of 600 x (1 + 0.5 x 4) / 5 = 252.
        Assert.Contains("Managers Chauffeur.Money = 702", output);
        Assert.Contains("Managers Chauffeur.TaxisList = [Taxi]", output);
        Assert.Contains("GarageElement(Clone)/_currentObj GameObject.activeSelf = True", output);
        Assert.Contains("GaragePanel/_scrollbar Scrollbar.value = 0", output); // one taxi left
    }

    [Fact]
    public void DriversCassettesAndHornsAreBoughtSelectedAndPlayed()
    {
        // Monir costs 400, leaving 600 of the 1000; cassette 2 and horn 2 then take 300 between
        // them, 200 and 100.
        string output = Play(new Host(), Store, Coins, Do("click DriverTab", "wait 1", "show Monir/_buyButton/Price Text text",
            "show Monir/_lockImage GameObject activeSelf", "click DriverPanel/_nextCar", "wait 1", "show Monir/_driverBoardObj/_aliasText Text text",
            "show Default/_driverBoardObj GameObject activeSelf", "click Monir/_buyButton", "show Managers Chauffeur Money",
            "show Monir/_currentObj GameObject activeSelf", "show Default/_selectButton GameObject activeSelf", "show NotifMessage/_messageText Text text",
            "click CassetteTab", "wait 1", "click CassettePanel/_nextCar", "click Cassette2/_buyButton", "click CassettePanel/_playToggle", "wait 2",
            "show Cassette2 AudioSource volume", "click CassettePanel/_playToggle", "show Cassette2 AudioSource isPlaying",
            "click HornTab", "wait 1", "click HornPanel/_nextCar", "click Horn2/_buyButton", "click HornPanel/_playButton",
            "show Managers Chauffeur Money"));
        Assert.Contains("Monir/_buyButton/Price Text.text = 400", output);
        Assert.Contains("Monir/_lockImage GameObject.activeSelf = True", output);
        // Previewing Monir plays one of his voice clips, and the regex accepts any clip with that
        // prefix.
        Assert.Matches("sound: DriverSource Monir_", output);
        Assert.Contains("Monir/_driverBoardObj/_aliasText Text.text = Monir the driver", output);
        Assert.Contains("no active object Default/_driverBoardObj", output);
        Assert.Contains("Managers Chauffeur.Money = 600", output);
        Assert.Contains("Monir/_currentObj GameObject.activeSelf = True", output);
        Assert.Contains("Default/_selectButton GameObject.activeSelf = True", output);
        Assert.Contains("NotifMessage/_messageText Text.text = The driver is yours", output);
        Assert.Contains("sound: Cassette2 Cassette2", output);
        // After 2 s of play the cassette is at full volume, and the second toggle click stops it.
        Assert.Contains("Cassette2 AudioSource.volume = 1", output);
        Assert.Contains("Cassette2 AudioSource.isPlaying = False", output);
        Assert.Contains("sound: Horn2 Horn2", output);
        // The play button sounds the selected horn, so only Horn2 is heard.
        Assert.DoesNotContain("sound: Horn1", output);
        Assert.Contains("Managers Chauffeur.Money = 300", output);
    }

    [Fact]
    public void TheCoinShopShowsItsPacksAndPaysForLinksAndVideos()
    {
        // The link pays 500 and the video 100: 0 + 500 + 100 = 600, also shown in the shop's own
        // money text.
        string output = Play(new Host(), Store, Do("click _moneyButton", "show Iap1/_priceText Text text", "show Iap1/_coinText Text text",
            "show Iap1/_offPriceText GameObject activeSelf", "click Instageram/_buyButton", "show FreeGotPopup GameObject activeSelf",
            "click _freeGotClose", "click Tapsell/_buyButton", "wait 1", "show Managers Chauffeur Money", "show ShopPanel/_moneyText Text text"));
        // Thousands separators are part of the printed price and coin texts.
        Assert.Contains("Iap1/_priceText Text.text = 20,000", output);
        Assert.Contains("Iap1/_coinText Text.text = 5,000", output);
        // With no discount the off-price text stays hidden.
        Assert.Contains("no active object Iap1/_offPriceText", output);
        Assert.Contains("open url: instagram://user?username=examplegame", output);
        Assert.Contains("FreeGotPopup GameObject.activeSelf = True", output);
        Assert.Matches("video ad .* shown and watched", output);
        Assert.Contains("Managers Chauffeur.Money = 600", output);
        Assert.Contains("ShopPanel/_moneyText Text.text = 600", output);

        // During a ride (the tutorial left at once) the video pays the ride too.
        string ride = new Host().Boot("click _playButton", "wait 1", "send TutorialPanel ExitTutorial false", "wait 1", "click _moneyButton",
            "click Tapsell/_buyButton", "wait 1", "show Taxi(Clone) Taxicab Money", "show Managers Chauffeur Money");
        // The video's 100 goes both to the cab's money for this ride and to the chauffeur's total.
        Assert.Contains("Taxi(Clone) Taxicab.Money = 100", ride);
        Assert.Contains("Managers Chauffeur.Money = 100", ride);
    }

    [Fact]
    public void TheTitleDataMultipliersDiscountThePacks()
    {
        // The title data is read from a file beside the test binaries, so the test swaps its
        // content and restores it afterwards.
        string file = Path.Combine(System.AppContext.BaseDirectory, "title-data.json");
        string saved = File.ReadAllText(file);
        try
        {
            // CoinsK doubles the coins and PricesK halves the price: 5,000 × 2 = 10,000 and 20,000
            // × 0.5 = 10,000, while the old price shows as the off-price.
            File.WriteAllText(file, "{\"CoinsK\": \"2\", \"PricesK\": \"0.5\", \"CurrentOnlineVersion\": \"1.0\"}");
            string output = Play(new Host(), Store, Do("click _moneyButton", "show Iap1/_priceText Text text", "show Iap1/_coinText Text text",
                "show Iap1/_offPriceText Text text"));
            Assert.Contains("Iap1/_priceText Text.text = 10,000", output);
            Assert.Contains("Iap1/_coinText Text.text = 10,000", output);
            Assert.Contains("Iap1/_offPriceText Text.text = 20,000", output);
        }
        finally
        {
            // Restoring in finally puts the saved multipliers back even when an assertion throws,
            // so later boots read the original data.
            File.WriteAllText(file, saved);
        }
    }

    [Fact]
    public void WithoutEnoughMoneyNothingIsBoughtAndTheSecondHandPriceIsTheOneThatCounts()
    {
        // The red notice opens the coin shop: 500 coins from one link, then a new Camaro (600) is
        // refused, a second-hand one (300) bought, a cassette bought for exactly the 200 left, and
        // the repair refused.
        string output = Play(new Host(), Store, Do("click DriverTab", "click Monir/_buyButton", "show NotifMessage/_messageText Text color",
            "click Instageram/_buyButton", "click ShopPanel/_closeButton", "click CarTab", "wait 1", "click CarPanel/_nextCar",
            "click Camaro/_buyButton", "click ShopPanel/_closeButton", "show Managers Chauffeur TaxisList", "click CarPanel/_brandNewToggle",
            "click Camaro/_buyButton", "click CassetteTab", "click Cassette2/_buyButton", "show Managers Chauffeur Money", "click RepairTab",
            "click RepairShop/_allButton", "show Managers Chauffeur Money", "show Managers Chauffeur TaxisList"));
        // Red marks the refused driver purchase; with no Coins step, the store starts at 0.
        Assert.Contains("NotifMessage/_messageText Text.color = RGBA(1.000, 0.000, 0.000, 1.000)", output);
        Assert.Contains("Managers Chauffeur.TaxisList = [Taxi]", output);
        // Money reads 0 twice: once after the cassette takes the last 200, and again after the
        // refused repair leaves it untouched.
        Assert.Equal(2, Count(output, "Managers Chauffeur.Money = 0"));
        // The second taxi is the second-hand Camaro; the refused new one never entered the list.
        Assert.Contains("Managers Chauffeur.TaxisList = [Taxi, Taxi]", output);
    }

    [Fact]
    public void TheCurrentItemsAreMarkedAndFocusedInTheNextVisit()
    {
        // One Host serves both visits, so the second visit reads what the first bought and
        // selected.
        Host host = new Host();
        // Monir is bought and Default selected back; Horn2 is bought and becomes current.
        Play(host, Store, Coins, Do("click DriverTab", "click Monir/_buyButton", "click Default/_selectButton", "click HornTab",
            "click Horn2/_buyButton"));
        string output = Play(host, Store, Do("click DriverTab", "show Default/_currentObj GameObject activeSelf", "show Monir/_currentObj GameObject activeSelf",
            "show Monir/_selectButton GameObject activeSelf", "show Default/_selectButton GameObject activeSelf", "click HornTab", "wait 1",
            "show HornPanel ScrollNextPrev FocusedElementIndex", "show Horn1/_selectButton GameObject activeSelf", "click CassetteTab",
            "show Cassette2/_buyButton GameObject activeSelf"));
        Assert.Contains("Default/_currentObj GameObject.activeSelf = True", output);
        Assert.Contains("no active object Monir/_currentObj", output);
        Assert.Contains("Monir/_selectButton GameObject.activeSelf = True", output);
        Assert.Contains("no active object Default/_selectButton", output);
        // Horn2, at index 1, is current, so the panel opens focused on it and Horn1 offers select.
        Assert.Contains("HornPanel ScrollNextPrev.FocusedElementIndex = 1", output);
        Assert.Contains("Horn1/_selectButton GameObject.activeSelf = True", output);
        // No cassette was bought on this host, so Cassette2 still offers buy.
        Assert.Contains("Cassette2/_buyButton GameObject.activeSelf = True", output);
    }

    [Fact]
    public void EachSocialLinkPaysOnceEvenAfterARestart()
    {
        Host host = new Host();
        // The first visit pays 1000 in total: 500 for each link, with the repeated Instagram click
        // paying nothing.
        string first = Play(host, Store, Do("click _moneyButton", "click Instageram/_buyButton", "click Instageram/_buyButton",
            "click Telegram/_buyButton", "show Managers Chauffeur Money"));
        string second = Play(host, Store, Do("click _moneyButton", "click Instageram/_buyButton", "click Telegram/_buyButton",
            "show Managers Chauffeur Money"));
        Assert.Contains("Managers Chauffeur.Money = 1000", first);
        // In the next boot both links still open their pages, yet the money stays at 1000.
        Assert.Equal(2, Count(second, "open url: "));
        Assert.Contains("Managers Chauffeur.Money = 1000", second);
    }

    [Fact]
    public void BillingNeverPaysForARealMoneyCarOrACoinPack()
    {
        // The real-money Classic and the coin pack Iap0 both go to the store and come back unpaid,
        // each time with the failed message.
        string output = Play(new Host(), Store, Do("click Classic/_buyButton", "wait 1", "show StorePurchasedPopup/_messageFailed GameObject activeSelf",
            "click StorePurchasedPopup/_closeButton", "click _moneyButton", "click Iap0/_buyButton", "wait 1",
            "show StorePurchasedPopup/_messageFailed GameObject activeSelf", "show Managers Chauffeur Money", "show Managers Chauffeur TaxisList"));
        Assert.Contains("store: buy 5 unpaid", output);
        Assert.Contains("store: buy 0 unpaid", output);
        Assert.Equal(2, Count(output, "StorePurchasedPopup/_messageFailed GameObject.activeSelf = True"));
        // Money stays 0 and the list keeps its single taxi.
        Assert.Contains("Managers Chauffeur.Money = 0", output);
        Assert.Contains("Managers Chauffeur.TaxisList = [Taxi]", output);
    }

    static int Count(string text, string part)
    {
        // Each removed occurrence shortens the text by part.Length, so the length lost divided by
        // part.Length is the count: "abab" with "ab" gives (4 − 0) / 2 = 2. Replace removes
        // non-overlapping matches from left to right, so overlapping matches count once.
        return (text.Length - text.Replace(part, "").Length) / part.Length;
    }
}
