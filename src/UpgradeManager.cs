/*
 * Keeps cash, the force level and the offline level in PlayerPrefs, and sells upgrades from two
 * generated 50-entry tables. Start builds the force table first because the offline table copies
 * its prices, then seeds first-run values, then grants coins for time away. Buying a force level
 * writes the Force value that ArrowManager reads as its upward launch speed. Offline levels raise
 * a percentage bonus on coins earned per minute away. The bonus is recomputed on start and on
 * resume, and it is held in lastOfflineBonus until OfflineButton adds it to Cash.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

public class UpgradeManager : MonoBehaviour
{
    public GameObject offlinePanel;
    public Text offlineGiftText;

    public List<UpgradeItem> forceUpgrades = new List<UpgradeItem>();
    public Button forceUpgradeButton;
    public Text forceLevelText;
    public Text forceCashText;

    public List<UpgradeItem> offlineUpgrades = new List<UpgradeItem>();
    public Button offlineUpgradeButton;
    public Text offlineLevelText;
    public Text offlineCashText;

    public Text cashText;

    public static UpgradeManager instance;
    public static Action<int> OfflineCoinEvent;

    int lastOfflineBonus;
    /// <summary>
    /// Stored with DateTime.ToString and read back with DateTime.Parse, both in the invariant
    /// culture, so a change of device language between runs still reads it.
    /// </summary>
    public DateTime LastExitTime { get => DateTime.Parse(PlayerPrefs.GetString("LastExitTime"), CultureInfo.InvariantCulture); set => PlayerPrefs.SetString("LastExitTime", value.ToString(CultureInfo.InvariantCulture)); }

    int CurrentOfflineLevel { get => PlayerPrefs.GetInt("currentOfflineLevel"); set => PlayerPrefs.SetInt("currentOfflineLevel", value); }

    float Force { get { return PlayerPrefs.GetFloat("Force"); } set { PlayerPrefs.SetFloat("Force", value); } }

    public int Cash { get => PlayerPrefs.GetInt("Cash"); set => PlayerPrefs.SetInt("Cash", value); }

    /// <summary>
    /// ArrowManager reads this level to add forward speed above level 22.
    /// </summary>
    public int CurrentForceLevel { get => PlayerPrefs.GetInt("CurrentForceLevel"); set => PlayerPrefs.SetInt("CurrentForceLevel", value); }

    float oneOfflineMinGift = 1;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        CreateForceUpgrades();
        CheckFirst();
        CreateOfflineUpgrades();
        GetOfflineCoin();
        OnRestartGame();
        cashText.text = Cash.ToString();

        OnRestartGame();
        UIManager.RestartGameEvent += OnRestartGame;
    }

    void OnRestartGame()
    {
        SetForceUpgradeButton();
        SetOfflineUpgradeButton();
    }

    void SetForceUpgradeButton()
    {
        // Shows the level one-based, with the price of the item at the current level's index as
        // the next purchase.
        forceLevelText.text = (CurrentForceLevel + 1).ToString();
        forceCashText.text = forceUpgrades[CurrentForceLevel].amount.ToString();
        forceUpgradeButton.interactable = Cash >= forceUpgrades[CurrentForceLevel].amount;
        cashText.text = Cash.ToString();
    }

    void SetOfflineUpgradeButton()
    {
        offlineLevelText.text = (CurrentOfflineLevel + 1).ToString();
        offlineCashText.text = offlineUpgrades[CurrentOfflineLevel].amount.ToString();
        offlineUpgradeButton.interactable = Cash >= offlineUpgrades[CurrentOfflineLevel].amount;
        cashText.text = Cash.ToString();
    }

    public void OnUpgradeForce()
    {
        // The level never passes forceUpgrades.Count - 1, which keeps the index used here and in
        // SetForceUpgradeButton in range.
        if (CurrentForceLevel + 1 >= forceUpgrades.Count)
            return;
        UpgradeItem upgrade = forceUpgrades[CurrentForceLevel];
        if (upgrade.amount > Cash)
        {
            forceUpgradeButton.interactable = false;
            return;
        }
        Cash -= upgrade.amount;

        CurrentForceLevel++;
        // Force takes the value of the item just bought.
        Force = upgrade.force;

        SetForceUpgradeButton();
    }

    public void OnUpgradeOffline()
    {
        if (CurrentOfflineLevel + 1 >= offlineUpgrades.Count)
            return;
        UpgradeItem upgrade = offlineUpgrades[CurrentOfflineLevel];
        if (upgrade.amount > Cash)
        {
            offlineUpgradeButton.interactable = false;
            return;
        }
        Cash -= upgrade.amount;

        CurrentOfflineLevel++;
        SetForceUpgradeButton();
        OnRestartGame();
    }

    void CheckFirst()
    {
        // A zero flag marks the first run. Force starts at 0.5, and the exit time is set to now,
        // so the first offline grant is near zero.
        if (PlayerPrefs.GetInt("first") == 0)
        {
            Force = 0.5f;
            LastExitTime = DateTime.Now;
            PlayerPrefs.SetInt("first", 1);
        }
    }

    void GetOfflineCoin()
    {
        if (CurrentOfflineLevel < 0)
            return;

        float offlineGiftPercent = 100;
        // The percent sums the bonuses of every level up to the current one: at level 2 it is 100
        // + 3 + 6 + 9 = 118.
        for (int i = 0; i <= CurrentOfflineLevel; i++)
            offlineGiftPercent += offlineUpgrades[i].force;

        var offlineTime = (float)(DateTime.Now - LastExitTime).TotalMinutes;
        float offlineLimitTime = 2880;
        // Time away counts at most 2880 minutes, which is two days, and a negative span becomes
        // zero.
        offlineTime = Mathf.Clamp(offlineTime, 0, offlineLimitTime);
        // At 1 coin per minute, 60 minutes at level 0 give (int)(60 * 1.03) = 61.
        int minGift = (int)((offlineTime * oneOfflineMinGift) * (offlineGiftPercent / 100));
        if (minGift > 0)
        {
            // Gifts add up across resumes until they are claimed.
            lastOfflineBonus += minGift;
            // While a gift is pending, isGamePlaying stays false until OfflineButton claims it.
            ArrowController.isGamePlaying = false;
            offlinePanel.SetActive(true);
            offlineGiftText.text = lastOfflineBonus.ToString();
        }
        else
        {
            ArrowController.isGamePlaying = true;
        }
    }

    public void OfflineButton()
    {
        ArrowController.isGamePlaying = true;
        Cash += lastOfflineBonus;
        lastOfflineBonus = 0;
        cashText.text = Cash.ToString();
        OnRestartGame();
        offlinePanel.SetActive(false);
    }

    private void CreateForceUpgrades()
    {
        forceUpgrades.Clear();
        int baseValue = 12;
        var forceAmount = 0.5f;
        for (int i = 0; i < 50; i++)
        {
            // Prices are cumulative, with a step that grows by 6 each level: 12, 30, 54, 84, and
            // so on.
            int amount = i == 0 ? baseValue : forceUpgrades[i - 1].amount + baseValue;
            // Force gains shrink with the level: 1.0 at index 0, about 1.493 at index 1, and late
            // entries such as index 49 (16.925) are clamped to 10.
            float force = forceAmount + (i + 1) * (0.5f - (i * 0.0035f));
            force = Mathf.Clamp(force, 0, 10);
            UpgradeItem upgrade = new UpgradeItem(amount, force);
            forceUpgrades.Add(upgrade);
            baseValue += 6;
        }
    }

    private void CreateOfflineUpgrades()
    {
        offlineUpgrades.Clear();
        for (int i = 0; i < forceUpgrades.Count; i++)
        {
            // Offline items cost the same as force items and store their percent bonus, 3 per
            // level, in the force field.
            UpgradeItem offlineUpgrade = new UpgradeItem(forceUpgrades[i].amount, (i + 1) * 3);
            offlineUpgrades.Add(offlineUpgrade);
        }
    }

    void OnApplicationQuit()
    {
        LastExitTime = DateTime.Now;
    }

    bool first = true;

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            LastExitTime = DateTime.Now;
        else if (!first)
            GetOfflineCoin();
        else
            first = false;
    }

    [Serializable]
    public class UpgradeItem
    {
        public int amount;
        public float force;
        public UpgradeItem(int amount, float force)
        {
            this.amount = amount;
            this.force = force;
        }
    }
}
