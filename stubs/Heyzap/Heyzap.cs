// Stand-in for the Heyzap ad SDK (not the real one): no ad network is reached. Each call that
// shows an ad prints one line saying what it shows, and listeners hear the states a real ad sends.
using System;

namespace Heyzap
{
    /// <summary>
    /// Starts the SDK and opens its mediation test suite.
    /// </summary>
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        internal static bool started;

        // Starting begins with no rewarded video fetched.
        public static void Start(string publisherId, int options)
        {
            started = true;
            HZIncentivizedAd.loaded = false;
        }

        public static void ShowMediationTestSuite()
        {
            Console.WriteLine("[ads] mediation test suite opened");
        }
    }

    /// <summary>
    /// Interstitials: one is available once the SDK has started.
    /// </summary>
    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;

        public static bool IsAvailable() => HeyzapAds.started;

        public static void Show()
        {
            Console.WriteLine("[ads] interstitial shown");
            listener?.Invoke("show", "default");
            listener?.Invoke("hide", "default");
        }
    }

    /// <summary>
    /// Rewarded videos: Fetch loads one, Show plays it to the end and uses it up.
    /// </summary>
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;
        internal static bool loaded;

        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;

        public static void Fetch() => loaded = true;

        public static bool IsAvailable() => loaded;

        public static void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[ads] rewarded video shown to the end");
            listener?.Invoke("show", "default");
            listener?.Invoke("incentivized_result_complete", "default");
            listener?.Invoke("hide", "default");
        }
    }

    /// <summary>
    /// Where a banner goes.
    /// </summary>
    public class HZBannerShowOptions
    {
        public const string POSITION_BOTTOM = "bottom";
        public string Position;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            Console.WriteLine("[ads] banner shown at the " + options.Position);
        }
    }
}
