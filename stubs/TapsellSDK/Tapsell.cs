// Stand-in for the ad service (TapsellSDK): every request fills, every shown video counts as watched, answers on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapsellSDK
{
    public class TapsellAd
    {
        public string adId;
    }

    public class TapsellError
    {
        public string error;
    }

    public class TapsellAdFinishedResult
    {
        public string adId;
        public bool completed;
        public bool rewarded;
    }

    public class TapsellShowOptions
    {
        public const int ROTATION_LOCKED_LANDSCAPE = 2;

        public bool backDisabled;
        public bool immersiveMode;
        public int rotationMode;
        public bool showDialog;
    }

    public class TapsellNativeBannerResult
    {
        internal string adId;
        public string title;
        public string description;
        public string callToActionText;
        public Texture2D iconImage;
        public Texture2D landscapeBannerImage;

        /// <summary>
        /// Only prints here, whereas the Tapsell SDK reports the banner's impression to its
        /// service.
        /// </summary>
        public void onShown()
        {
            EngineHost.Print("ads: banner shown " + adId);
        }

        public void onClicked()
        {
            EngineHost.Print("ads: banner clicked " + adId);
        }
    }

    public static class Tapsell
    {
        // The ids of the video ads filled and not yet shown.
        static readonly HashSet<string> filled = new HashSet<string>();
        static Action<TapsellAdFinishedResult> rewardListener;

        public static void setRewardListener(Action<TapsellAdFinishedResult> listener)
        {
            rewardListener = listener;
        }

        public static void requestAd(string zoneId, bool cached, Action<TapsellAd> onAdAvailable, Action<string> onNoAdAvailable,
            Action<TapsellError> onError, Action<string> onNoNetwork, Action<TapsellAd> onExpiring)
        {
            // The zone id is only printed; cached and the no-ad, error, no-network and expiring
            // callbacks are never called here, whereas the Tapsell SDK calls them when a request
            // does not fill.
            string adId = Guid.NewGuid().ToString();
            EngineHost.Later(() =>
            {
                filled.Add(adId);
                EngineHost.Print("ads: video ad " + adId + " filled for zone " + zoneId);
                if (onAdAvailable != null)
                {
                    onAdAvailable(new TapsellAd { adId = adId });
                }
            });
        }

        // A filled ad is shown once and reported watched to the reward listener.
        public static void showAd(string adId, TapsellShowOptions options)
        {
            // The show options are ignored here, so none of their dialog, rotation or back-button
            // settings takes effect.
            EngineHost.Later(() =>
            {
                if (adId == null || !filled.Remove(adId))
                {
                    EngineHost.Print("ads: no filled ad " + adId + " to show");
                    return;
                }
                EngineHost.Print("ads: video ad " + adId + " shown and watched");
                if (rewardListener != null)
                {
                    rewardListener(new TapsellAdFinishedResult { adId = adId, completed = true, rewarded = true });
                }
            });
        }

        public static void requestNativeBannerAd(MonoBehaviour owner, string zoneId, Action<TapsellNativeBannerResult> onRequestFilled,
            Action<string> onNoAdAvailable, Action<TapsellError> onError, Action<string> onNoNetwork)
        {
            var ad = new TapsellNativeBannerResult
            {
                adId = Guid.NewGuid().ToString(),
                title = "Sample ad",
                description = "A sample native banner ad.",
                callToActionText = "Open",
                iconImage = new Texture2D(64, 64),
                landscapeBannerImage = new Texture2D(640, 360)
            };
            EngineHost.Later(() =>
            {
                EngineHost.Print("ads: banner " + ad.adId + " filled for zone " + zoneId);
                if (onRequestFilled != null)
                {
                    onRequestFilled(ad);
                }
            });
        }
    }
}
