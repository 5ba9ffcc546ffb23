// Plain stand-ins of the outside services and assets the game calls: the ads service and SDK,
// the push service and two effect assets. None of them reaches a server or draws anything; they
// keep and log what they are asked, so the game's calls can run and be checked here.
using System;
using UnityEngine;

namespace AdsInterop
{
    /// <summary>
    /// Stands in for the ads service's banner positions.
    /// </summary>
    public enum AdPosition
    {
        Bottom_Centered
    }

    /// <summary>
    /// Stands in for the ads service's banner size, in points.
    /// </summary>
    public class AdSize
    {
        public static readonly AdSize Standard_banner_320x50 = new AdSize(320, 50);

        public int Width { get; }
        public int Height { get; }

        public AdSize(int w, int h)
        {
            Width = w;
            Height = h;
        }

        public override string ToString()
        {
            return Width + "x" + Height;
        }
    }

    /// <summary>
    /// Stands in for the ads service's manager (interstitials, small and native banners). It shows
    /// no ad: each call is logged and the banner calls keep what was asked.
    /// </summary>
    public class ManagerGoogle
    {
        static ManagerGoogle instance;

        /// <summary>
        /// Created on first use.
        /// </summary>
        public static ManagerGoogle Instance => instance ?? (instance = new ManagerGoogle());

        public static event Action OnInterstitialShown;
        public static event Action OnInterstitialClosed;

        public AdPosition SmallBannerPosition { get; private set; }
        public AdSize SmallBannerSize { get; private set; }
        public bool SmallBannerShown { get; private set; }
        public AdPosition NativeBannerPosition { get; private set; }
        public AdSize NativeBannerSize { get; private set; }
        public bool NativeBannerShown { get; private set; }

        /// <summary>
        /// Shows no ad: logs the request, then raises OnInterstitialShown and OnInterstitialClosed
        /// at once, as if an ad had been shown and closed.
        /// </summary>
        public void ShowFullscreenBanner(bool home, bool flag)
        {
            Debug.Log("Ads: fullscreen banner (home " + home + ", " + flag + "), no ad shown");
            OnInterstitialShown?.Invoke();
            OnInterstitialClosed?.Invoke();
        }

        public void RefreshSmallBanner(AdPosition position, AdSize size)
        {
            SmallBannerPosition = position;
            SmallBannerSize = size;
            Debug.Log("Ads: small banner set to " + position + " " + size);
        }

        public void ShowSmallBanner(bool flag)
        {
            SmallBannerShown = true;
            Debug.Log("Ads: small banner shown (" + flag + ")");
        }

        public void HideSmallBanner(bool flag)
        {
            SmallBannerShown = false;
            Debug.Log("Ads: small banner hidden (" + flag + ")");
        }

        public void RefreshNativeBanner(AdPosition position, AdSize size)
        {
            NativeBannerPosition = position;
            NativeBannerSize = size;
            Debug.Log("Ads: native banner set to " + position + " " + size);
        }

        public void ShowNativeBanner(bool flag)
        {
            NativeBannerShown = true;
            Debug.Log("Ads: native banner shown (" + flag + ")");
        }

        public void HideNativeBanner(bool flag)
        {
            NativeBannerShown = false;
            Debug.Log("Ads: native banner hidden (" + flag + ")");
        }
    }
}

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Stands in for the ads SDK's custom native template ad; nothing reads it here.
    /// </summary>
    public class CustomNativeTemplateAd
    {
    }
}

namespace DigitalRuby.LightningBolt
{
    /// <summary>
    /// Stands in for the lightning bolt effect asset: it moves to the point and logs the bolt
    /// instead of drawing it.
    /// </summary>
    public class LightningBoltScript : MonoBehaviour
    {
        public static LightningBoltScript Instance;

        void Awake()
        {
            Instance = this;
        }

        public void LightStart(Vector3 point)
        {
            transform.position = point;
            Debug.Log("Lightning bolt at " + point);
        }
    }
}

/// <summary>
/// Stands in for the particle effects pack's demo mover; it does nothing here, the game only
/// disables it.
/// </summary>
public class CFX_Demo_Translate : MonoBehaviour
{
}

/// <summary>
/// Stands in for the push news service. There is no push server here, so no news is ever
/// available.
/// </summary>
public class ObtavelPushService
{
    static ObtavelPushService instance;

    /// <summary>
    /// Created on first use.
    /// </summary>
    public static ObtavelPushService Instance => instance ?? (instance = new ObtavelPushService());

    public bool AreNewsAvailable()
    {
        return false;
    }
}
