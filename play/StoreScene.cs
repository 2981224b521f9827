using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 4, the store: tabs over six panels (from 1: cars, garage, drivers, cassettes, horns,
/// repair), a back tab to the menu, the info bar (its coin shop holds the purchase popup) and the notice.
/// </summary>
public static class StoreScene
{
    public static void Build()
    {
        Kit.Make("Camera", null, typeof(Camera)).tag = "MainCamera";
        Road.Spawner(false, null);
        Transform canvas = Kit.Canvas("Canvas").transform;
        StorePanels panels = Kit.Make("StorePanels", canvas, typeof(StorePanels)).GetComponent<StorePanels>();

        // Cars: one element a brand, in brand order; the starter brand is the one sold for real
        // money, so that the other can be bought with coins, second hand and on offer.
        StoreCarPanel cars = Scroll<StoreCarPanel>("CarPanel", panels, null);
        cars._brandNewToggle.isOn = true;
        GameObject carPaper = Kit.Make("Paper", cars.transform, typeof(TechDiagnosisPaper));
        foreach (TaxiBrands brand in Enum.GetValues(typeof(TaxiBrands)))
        {
            StoreCarElement car = Kit.Part<StoreCarElement>(brand.ToString(), Kit.Child(cars.transform, "Items").transform, e => e._techDiagPaper = carPaper);
            car._taxiBrand = brand;
            car._price = 300 * (1 + (int)brand);
            car._secondHandPrice = car._price / 2;
            car._realMoney = brand == default(TaxiBrands);
            car._nameText.text = brand.ToString();
            Item(cars, car._buyButton);
        }

        Scroll<StoreGaragePanel>("GaragePanel", panels, p =>
        {
            p._elementGroup = Kit.Child(p.transform, "Items");
            p._techDiagPaper = Kit.Make("Paper", p.transform, typeof(TechDiagnosisPaper));
            p._elementObject = Kit.Part<StoreGarageElement>("GarageElement", p.transform, e => e._panelObject = p.gameObject).gameObject;
            p._elementObject.SetActive(false);
        });
        Items(Scroll<StoreDriverPanel>("DriverPanel", panels, null), StoreItemTypes.Driver, typeof(StoreDriverTypes), 200);
        Items(Scroll<StoreCassettePanel>("CassettePanel", panels, null), StoreItemTypes.Cassette, typeof(StoreCassetteTypes), 100);
        Items(Scroll<StoreHornPanel>("HornPanel", panels, null), StoreItemTypes.Horn, typeof(StoreHornTypes), 50);

        GameObject repair = Kit.Make("RepairPanel", panels.transform);
        GameObject layout = Kit.Make("RepairShop", repair.transform);
        Kit.Part<RepairShopLayout>(null, layout.transform, r => r._techDiagPaper = Kit.Make("Paper", layout.transform, typeof(TechDiagnosisPaper)));
        foreach (Button button in layout.GetComponentsInChildren<Button>(true))
        {
            Kit.Get<Text>(button.transform, "Price");
        }
        Kit.Part<StoreRepairPanel>(null, repair.transform, r => r._repairShopLayoutObj = layout);
        panels._allPanelObjs.Add(repair);

        // The tabs: a toggle group of six panel tabs, the first one on, and the back tab.
        ToggleGroup group = Kit.Make("Tabs", canvas, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        string[] tabs = { "CarTab", "GarageTab", "DriverTab", "CassetteTab", "HornTab", "RepairTab", "BackTab" };
        for (int i = 0; i < tabs.Length; i++)
        {
            bool back = i == tabs.Length - 1;
            GameObject tab = Kit.Make(tabs[i], group.transform, back ? typeof(Button) : typeof(Toggle));
            Kit.Part<StoreTab>(null, tab.transform, t => { t._storePanelObj = panels.gameObject; t._panelNumber = back ? -1 : i + 1; });
            Kit.Get<Text>(tab.transform, "Text");
            if (!back)
            {
                tab.GetComponent<Toggle>().group = group;
                tab.GetComponent<Toggle>().isOn = i == 0;
            }
        }

        // The old price that a special offer moves onto the offered element.
        Kit.Make("OfferedPrice", canvas, typeof(Text)).tag = "OfferedPrice";
        Panels.InfoBar(canvas);
        Panels.Notif(canvas);
    }

    /// <summary>A panel of items with next and previous buttons and a scrollbar, focused on the current item.</summary>
    static T Scroll<T>(string name, StorePanels panels, Action<T> set) where T : Component
    {
        GameObject obj = Kit.Make(name, panels.transform, typeof(ScrollNextPrev), typeof(ScrollNextPrevFocus));
        panels._allPanelObjs.Add(obj);
        return Kit.Part<T>(null, obj.transform, set ?? (p => { }));
    }

    /// <summary>The drivers, cassettes or horns: one element a type, priced by its place, with its sound.</summary>
    static void Items(Component panel, StoreItemTypes kind, Type types, int price)
    {
        foreach (object type in Enum.GetValues(types))
        {
            if (type.Equals(StoreCassetteTypes.Count))
            {
                continue;
            }
            StoreDriverElement item = Kit.Make(type.ToString(), Kit.Child(panel.transform, "Items").transform, typeof(StoreDriverElement)).GetComponent<StoreDriverElement>();
            item.ItemType = kind;
            int value = Convert.ToInt32(type);
            item.DriverType = (StoreDriverTypes)value;
            item.CassetteType = (StoreCassetteTypes)value;
            item.HornType = (StoreHornTypes)value;
            item._price = price * (1 + value);
            item._nameText.text = type.ToString();
            item.gameObject.AddComponent<AudioSource>().clip = Kit.Clip(type.ToString(), kind == StoreItemTypes.Cassette ? 120f : 1f);
            if (kind == StoreItemTypes.Driver)
            {
                DriverSpecifBoard board = Kit.Add<DriverSpecifBoard>(item._driverBoardObj);
                board.Alias = type + " the driver";
                board.Age = (30 + item._price / 100).ToString();
                board.Address = "Tehran";
                board.Skill = item._price / 100;
            }
            Item(panel, item._buyButton);
        }
    }

    static void Item(Component panel, Button buy)
    {
        Kit.Get<Text>(buy.transform, "Price");
        panel.GetComponent<ScrollNextPrev>().ItemElements.Add(buy.transform.parent.gameObject);
    }
}
