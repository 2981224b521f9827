using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The panels that more than one scene holds: each is built under the scene's canvas.</summary>
public static class Panels
{
    static readonly int Drivers = Enum.GetValues(typeof(StoreDriverTypes)).Length;

    /// <summary>The drop-down notice, reading the notification texts.</summary>
    public static NotifMessage Notif(Transform canvas)
    {
        return Kit.Part<NotifMessage>("NotifMessage", canvas, n => n._notifsText = Scenes.Notifications());
    }

    /// <summary>The info bar (money, name, fame, avatar), with its coin shop and name panel.</summary>
    public static ChaufeurInfoLayout InfoBar(Transform canvas)
    {
        // Named as NotifMessage looks it up to open the coin shop.
        return Kit.Part<ChaufeurInfoLayout>("ChauffeurInfoLayout", canvas, bar =>
        {
            bar._allAvatars = Kit.Pictures("Avatar", Drivers);
            bar._shopPanelObj = Shop(canvas);
            bar._userNamePanelObj = Hidden(Kit.Part<UserNamePanel>("UserNamePanel", canvas, p => Anim(p)));
            bar._userNamePanelObj.GetComponent<UserNamePanel>()._nameInputField.textComponent =
                Kit.Get<Text>(bar._userNamePanelObj.transform, "_nameInputField/Text FA");
        });
    }

    /// <summary>The settings panel with its credits, inactive.</summary>
    public static GameObject Settings(Transform canvas)
    {
        SettingPanel panel = Kit.Part<SettingPanel>("SettingPanel", canvas, p =>
        {
            Anim(p);
            p._creditPanelObj = Hidden(Kit.Part<CreditPanel>("CreditPanel", p.transform, c => Anim(c)));
        });
        Kit.Child(panel._soundButton.transform, "On");
        Kit.Child(panel._soundButton.transform, "Off");
        return Hidden(panel);
    }

    /// <summary>The fame panel with its new-fame popup, inactive.</summary>
    public static GameObject Fame(Transform canvas)
    {
        return Hidden(Kit.Part<FamePanel>("FamePanel", canvas, p =>
        {
            p._allAvatars = Kit.Pictures("Avatar", Drivers).ToArray();
            // The popup closes the panel two levels above it.
            p._famePopup = Hidden(Kit.Part<FamePopup>("FamePopup", Anim(p), f => Anim(f)));
            string[] fames = { "Novice", "Cabbie", "Pro", "Star", "Legend" };
            int[] needXps = { 0, 100, 300, 1000, 100000 };
            p.FameFormatsList = new List<FameFormat>();
            for (int i = 0; i < fames.Length; i++)
            {
                p.FameFormatsList.Add(new FameFormat { fame = fames[i], needXp = needXps[i] });
            }
        }));
    }

    /// <summary>The coin shop, inactive, with its packs and popups.</summary>
    static GameObject Shop(Transform canvas)
    {
        // On the canvas and active, so that the store's elements find its Instance.
        StorePurchasedPopup popup = Kit.Part<StorePurchasedPopup>("StorePurchasedPopup", canvas, p => { });
        ShopPanel shop = Kit.Part<ShopPanel>("ShopPanel", canvas, s =>
        {
            s._purchasedPopup = popup;
            s._freeGotClose = Kit.Get<Button>(s.transform, "FreeGotPopup/_freeGotClose");
            s._freeGotClose.transform.parent.gameObject.SetActive(false);
        });
        // ShopElement finds the shop five parents above it.
        Transform packs = Kit.Child(shop.transform, "Scroll/Viewport/Content/Packs").transform;
        Pack(packs, "Iap0", ShopTypes.Iap, 1000, 5000, 0);
        Pack(packs, "Iap1", ShopTypes.Iap, 5000, 20000, 1);
        Pack(packs, "Instageram", ShopTypes.Instageram, 500, 0, 0);
        Pack(packs, "Telegram", ShopTypes.Telegram, 500, 0, 0);
        Pack(packs, "Tapsell", ShopTypes.Tapsell, 100, 0, 0);
        return Hidden(shop);
    }

    static void Pack(Transform packs, string name, ShopTypes type, int coin, int price, int sku)
    {
        Kit.Part<ShopElement>(name, packs, e =>
        {
            e._shopType = type;
            e._coin = coin;
            e._price = price;
            e._skuIndex = sku;
        });
    }

    /// <summary>The "AnimObject" child that the panel scales in.</summary>
    static Transform Anim(Component panel)
    {
        return Kit.Child(panel.transform, "AnimObject").transform;
    }

    static GameObject Hidden(Component panel)
    {
        Kit.Hide(panel.gameObject);
        return panel.gameObject;
    }
}
