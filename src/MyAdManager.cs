/*
 * Wraps the ad SDK. Start initializes it, shows a bottom banner, prefetches a rewarded ad, arms a
 * timer, and subscribes so that each finished session asks for an interstitial. An interstitial
 * shows only after timeCheck has been set by a delayed invoke, 60 seconds after start or after the
 * last ad. A completed rewarded ad runs the one-shot adSuccess callback, rearms the timer and
 * fetches the next rewarded ad.
 */
using Heyzap;
using UnityEngine;

public class MyAdManager : MonoBehaviour
{
    [HideInInspector]
    public static MyAdManager current;

    int startGameDelayTime = 60;
    int ad2adDelayTime = 60;
    int gameStartCounter = 0;

    [HideInInspector]
    public bool showAds = true;

    public bool timeCheck = false;

    System.Action adSuccess;

    static HZInterstitialAd.AdDisplayListener interstitialDisplayListener;
    static System.Action pendingCallback;

    void Awake()
    {
        current = this;
    }

    // Use this for initialization
    void Start()
    {
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);

        timeCheckStart(startGameDelayTime);

        HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate (string adState, string adTag)
        {
            // Only the completion state grants the reward; every other display state is ignored.
            if (adState.Equals("incentivized_result_complete"))
            {
                onIncentivizedAdSuccess();
            }
        };

        HZInterstitialAd.AdDisplayListener interstitialListener = delegate (string adState, string adTag)
        {
        };

        HZInterstitialAd.SetDisplayListener(interstitialListener);

        HZIncentivizedAd.SetDisplayListener(incentivizedListener);
        fetchIncentivizedAd();

        HZBannerAd.ShowWithOptions(new HZBannerShowOptions { Position = HZBannerShowOptions.POSITION_BOTTOM });
        ArrowManager.SessionFinishEvent += OnSessionFinished;
    }

    private void OnSessionFinished(int score, int hitBonus)
    {
        showAd();
    }

    public void timeCheckStart(int delayTime)
    {
        Debug.Log(" $$$ timeCheckStart called for : " + delayTime);
        timeCheck = false;
        // Cancelling first keeps a single pending timer, so a new call restarts the full delay
        // instead of adding a second one.
        CancelInvoke("timeCheckActivate");

        Invoke("timeCheckActivate", delayTime);
    }

    void timeCheckActivate()
    {
        Debug.Log(" $$$ timeCheckActivate is called now.");
        timeCheck = true;
    }

    void timeCheckActivateForIncentivized()
    {
    }
    public void showAd()
    {
        if (timeCheck)
            if (HZInterstitialAd.IsAvailable())
            {
                HZInterstitialAd.Show();
                // Rearming right after showing keeps interstitials at least ad2adDelayTime seconds
                // apart.
                timeCheckStart(ad2adDelayTime);
            }
    }

    public void showIncentivizedAd()
    {
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        }
    }

    public void fetchIncentivizedAd()
    {
        if (!HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Fetch();
        }
    }

    public bool isIncentivizedAvailable()
    {
        return HZIncentivizedAd.IsAvailable();
    }

    public bool isInterstitialAdAvailable()
    {
        return HZInterstitialAd.IsAvailable();
    }

    public void onIncentivizedAdSuccess()
    {
        // A rewarded view also restarts the interstitial delay. The callback is cleared after it
        // runs, so one view grants one reward.
        timeCheckStart(ad2adDelayTime);
        if (adSuccess != null)
        {
            adSuccess();
            adSuccess = null;
        }
        HZIncentivizedAd.Fetch();
    }

    public void ShowIncentivizedAdForDoubleCollectOfrize()
    {
        // The reward doubles the last session's cash through UIManager.
        adSuccess = delegate ()
        {
            UIManager.instance.OnVideoWatched();
        };
        showIncentivizedAd();
    }

    public void TestHeyzap()
    {
        HeyzapAds.ShowMediationTestSuite();
    }
}
