using UnityEngine;
using UnityEngine.UI;

/// <summary>The online parts of the scenes: the league panel and the banner test scene.</summary>
public static class Online
{
    /// <summary>The league panel, inactive: its pop-in body holds the messages, the close button and the three pages.</summary>
    public static GameObject League(Transform canvas)
    {
        GameObject obj = Kit.Make("LeaguePanel", canvas);
        obj.SetActive(false);
        GameObject body = Kit.Make("AnimObject", obj.transform);
        LeaguePanel panel = Kit.Add<LeaguePanel>(obj);
        Into(body, panel._closeButton, panel._fetchDataMessage, panel._failMessage, panel._registerPageObj, panel._rankPageObj, panel._finishedPageObj);
        Into(panel._registerPageObj, panel._daysText, panel._groupSizeText, panel._moreText, panel._priceText, panel._rewardText, panel._registerButton, panel._lightAnimTr);
        Into(panel._rankPageObj, panel._rankPageContent, panel._rankElementObj, panel._remainingTimeTex, panel._lastLeagueBadgeObj);
        Into(panel._finishedPageObj, panel._winObj, panel._loseObj, panel._remainingTimeNextTex);
        Into(panel._winObj, panel._claimButton);
        Into(panel._loseObj, panel._contineButton);
        foreach (string unit in new[] { "day", "hour", "minute" })
        {
            Kit.Get<Text>(panel._remainingTimeTex.transform, unit);
        }
        Kit.Get<Text>(panel._loseObj.transform, "rank");
        Kit.Get<Text>(panel._claimButton.transform, "reward");
        Kit.Add<Image>(panel._rankElementObj);
        Kit.Add<LeagueElement>(panel._rankElementObj);
        return obj;
    }

    /// <summary>The native banner's test scene: the kept banner manager shows what it holds while it is loaded.</summary>
    public static void BannerTest()
    {
        Kit.Make("Camera", null, typeof(Camera)).tag = "MainCamera";
    }

    static void Into(Object parent, params Object[] parts)
    {
        foreach (Object part in parts)
        {
            Of(part).SetParent(Of(parent), false);
        }
    }

    static Transform Of(Object part)
    {
        return part is GameObject obj ? obj.transform : ((Component)part).transform;
    }
}
