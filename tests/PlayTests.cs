/*
 * Plays each feature end to end through GameTest's helpers. Every test builds the scene with
 * Launch and drives it with text commands such as press, drag, release, wait, click, key, pause
 * and resume. It then checks the panels, texts, buttons and saved prefs the game left behind.
 * Prefs seeded before Launch stand for an earlier session, and the printed output shows what the
 * ad and screenshot calls did.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each thing the game does, played through the example's scene and commands.
/// </summary>
public class PlayTests : GameTest
{
    [Fact]
    public void Launch_FirstStartSetsUpPlay()
    {
        // With no prefs saved, launch writes the default force of 0.5 and an exit time. Both
        // upgrade buttons start disabled because the 0 cash is below their first price of 12.
        Launch();
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Force"));
        Assert.NotEqual("", PlayerPrefs.GetString("LastExitTime"));
        Assert.False(scene.offlinePanel.activeSelf);
        Assert.True(ArrowController.isGamePlaying);
        Assert.True(scene.startPanel.activeSelf);
        Assert.Equal("0", scene.cashText.text);
        Assert.Equal(("1", "12", "1", "12"), (scene.forceLevelText.text, scene.forceCashText.text, scene.offlineLevelText.text, scene.offlineCashText.text));
        Assert.False(scene.buttons["force"].button.interactable);
        Assert.False(scene.buttons["offline"].button.interactable);
        Assert.Contains("banner shown at the bottom", output.ToString());
        Assert.True(scene.adManager.isIncentivizedAvailable());
        // The interstitial timer runs from launch: at 59.9 seconds timeCheck is still false, and
        // the next 0.1 second makes it true, so the wait is 60 seconds.
        Do("wait 59.9");
        Assert.False(scene.adManager.timeCheck);
        Do("wait 0.1");
        Assert.True(scene.adManager.timeCheck);
    }

    [Fact]
    public void Aim_PullingBackMovesAndTurnsTheArrow()
    {
        Launch();
        // Dragging from (540,1200) to (560,1100) is a pull of 100 with 20 to the right. The arrow
        // moves back to -0.375, half of the -0.75 limit the rule tests reach at a pull of 400, and
        // the power slider reads 0.5.
        Do("press 540 1200", "drag 560 1100");
        Assert.Equal(-0.375f, scene.arrow.transform.position.z, 3);
        // The yaw is atan(20 / -100) * 30, about -5.92 degrees, which the transform reports as
        // about 354.08.
        Assert.Equal(360 + Math.Atan(20.0 / -100) * 30, scene.arrow.transform.eulerAngles.y, 2);
        Assert.Equal(0.5f, scene.powerSlider.value, 3);
        Assert.Equal(scene.ropeEnd.transform.position, scene.ropeLine.GetPosition(1));
        Assert.False(scene.fx.gameObject.activeSelf);
    }

    [Fact]
    public void ThrowAndFlight_ReleaseFiresAndTheArrowSteers()
    {
        Launch();
        Throw(200);
        Assert.False(scene.startPanel.activeSelf);
        // After a quarter second the distance label shows (z + 0.75) / 10 cut to an integer, so it
        // counts in tens from the -0.75 start, and the camera trails six units behind the arrow.
        Do("wait 0.25");
        Vector3 position = scene.arrow.transform.position;
        Assert.InRange(position.z, 40, 60);
        Assert.Equal(((int)((position.z + 0.75f) / 10)).ToString(), scene.distanceText.text);
        Assert.Equal(position.z - 6, Camera.main.transform.position.z, 3);

        // Dragging 540 to the right during flight steers the arrow to a yaw of 10 degrees, the
        // right-hand limit, and it drifts to positive x.
        Do("press 540 1200", "drag 1080 1200", "wait 0.5");
        Assert.Equal(10, scene.arrow.transform.eulerAngles.y, 3);
        Assert.True(scene.arrow.transform.position.x > 0);
    }

    [Fact]
    public void HitAndScore_BonusZoneMultipliesTheDistance()
    {
        Launch();
        // A pull of 200 lands in a zone that doubles the score: a distance of 14 pays 28 gold, and
        // the label shows x2.
        ThrowAndLand(200);
        Assert.True(scene.finishPanel.activeSelf);
        Assert.Equal("14", scene.distanceText.text);
        Assert.Equal("28", scene.goldText.text);
        Assert.True(scene.hitBonusText.enabled);
        Assert.Equal("x2", scene.hitBonusText.text);
    }

    [Fact]
    public void Interstitial_ShowsOnlyAfterTheWaitThenWaitsAgain()
    {
        Launch();
        // The first landing comes about five seconds after launch, before the 60-second timer is
        // up, so no interstitial plays. After a 60-second wait, the next landing shows one and
        // timeCheck drops back to false.
        ThrowAndLand(200);
        Assert.DoesNotContain("interstitial shown", output.ToString());
        Do("click restart", "wait 60");
        ThrowAndLand(200);
        Assert.Contains("interstitial shown", output.ToString());
        Assert.False(scene.adManager.timeCheck);
    }

    [Fact]
    public void RewardedVideo_TwoVideosGiveFourTimesTheGold()
    {
        Launch();
        ThrowAndLand(200);
        // Each video doubles the round's gold, from 28 to 56 to 112. The second one needs no new
        // wait, and after it the button turns off.
        Do("wait 60", "click video");
        Assert.Equal("56", scene.goldText.text);
        Assert.False(scene.adManager.timeCheck);
        Assert.True(scene.buttons["video"].button.interactable);
        Do("click video");
        Assert.Equal("112", scene.goldText.text);
        Assert.False(scene.buttons["video"].button.interactable);
    }

    [Fact]
    public void Restart_BanksTheGoldOnceAndResetsTheRound()
    {
        Launch();
        ThrowAndLand(200);
        // Restart adds the round's 28 gold to the saved cash and returns the arrow, camera, slider
        // and panels to their launch state. Since 28 covers the first force price of 12, that
        // button turns on.
        Do("click restart");
        Assert.Equal(28, PlayerPrefs.GetInt("Cash"));
        Assert.Equal("28", scene.cashText.text);
        Assert.Equal("0", scene.distanceText.text);
        Assert.Equal(new Vector3(0, 1, 0), scene.arrow.transform.position);
        Assert.Equal(new Vector3(0, 3, -6), Camera.main.transform.position);
        Assert.True(scene.fx.gameObject.activeSelf);
        Assert.Equal(0, scene.powerSlider.value);
        Assert.True(scene.startPanel.activeSelf);
        Assert.False(scene.finishPanel.activeSelf);
        Assert.True(scene.buttons["force"].button.interactable);
        Throw(200);
        Assert.False(scene.startPanel.activeSelf);
    }

    [Fact]
    public void ForceUpgrade_PaysThePriceAndSetsThatLevelsForce()
    {
        PlayerPrefs.SetInt("Cash", 50);
        Launch();
        // From 50 cash, the first force level costs 12, leaving 38 and setting force to 1.0. The
        // second costs 30, leaving 8 and setting force to 1.493. The next price of 54 is above 8,
        // so the button turns off.
        Do("click force");
        Assert.Equal(("38", "2", "30"), (scene.cashText.text, scene.forceLevelText.text, scene.forceCashText.text));
        Assert.Equal(1f, PlayerPrefs.GetFloat("Force"), 4);
        Do("click force");
        Assert.Equal(("8", "3", "54"), (scene.cashText.text, scene.forceLevelText.text, scene.forceCashText.text));
        Assert.Equal(1.493f, PlayerPrefs.GetFloat("Force"), 4);
        Assert.False(scene.buttons["force"].button.interactable);
    }

    [Fact]
    public void OfflineUpgrade_PaysThePriceAndRaisesTheLevel()
    {
        PlayerPrefs.SetInt("Cash", 12);
        Launch();
        // The offline level pref is one below the shown level: paying 12 moves the label from 1 to
        // 2 and stores 1. The 0 cash left cannot pay the next price of 30.
        Do("click offline");
        Assert.Equal(("0", "2", "30"), (scene.cashText.text, scene.offlineLevelText.text, scene.offlineCashText.text));
        Assert.Equal(1, PlayerPrefs.GetInt("currentOfflineLevel"));
        Assert.False(scene.buttons["offline"].button.interactable);
    }

    [Fact]
    public void OfflineEarnings_GiftBlocksPlayUntilCollectedAndResumePaysAgain()
    {
        // An exit 600 minutes ago at stored offline level 2 yields a gift of 708. It appears on a
        // panel that keeps the start panel up and blocks throws until collected.
        LeftMinutesAgo(600);
        PlayerPrefs.SetInt("currentOfflineLevel", 2);
        Launch();
        Assert.True(scene.offlinePanel.activeSelf);
        Assert.Equal("708", scene.offlineGiftText.text);
        Throw(200);
        Assert.True(scene.startPanel.activeSelf);
        Do("click collect");
        Assert.Equal("708", scene.cashText.text);
        Assert.False(scene.offlinePanel.activeSelf);

        // Pausing saves the current time as the exit time, and resuming with an exit 10 minutes
        // back offers 11.
        Do("pause");
        Assert.InRange(UpgradeManager.instance.LastExitTime, DateTime.Now.AddMinutes(-1), DateTime.Now);
        LeftMinutesAgo(10);
        Do("resume");
        Assert.True(scene.offlinePanel.activeSelf);
        Assert.Equal("11", scene.offlineGiftText.text);

        // The language changes while the game is away: the saved exit time still reads, a moment ago.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Do("pause");
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        Do("resume");
        // The gap read after the culture switch is near zero and adds nothing, so the uncollected
        // 11 is still what is shown.
        Assert.Equal("11", scene.offlineGiftText.text);

        // A gift left uncollected over a pause is kept, and the next one is added to it.
        Do("pause");
        LeftMinutesAgo(10);
        Do("resume", "click collect");
        // The 708 collected earlier, plus the 11 kept and the 11 new, gives 730.
        Assert.Equal("730", scene.cashText.text);
    }

    [Fact]
    public void DebugKeys_TSavesNumberedScreenshotsAndSpaceEndsTheRound()
    {
        Launch();
        // The files are deleted first, so their existence afterwards shows that this run's two T
        // presses wrote them, numbered from 0.
        string first = Path.Combine(Application.persistentDataPath, "0Screenshot.png");
        string second = Path.Combine(Application.persistentDataPath, "1Screenshot.png");
        File.Delete(first);
        File.Delete(second);
        Do("key T", "key T");
        Assert.Contains(Application.persistentDataPath, output.ToString());
        Assert.True(File.Exists(first) && File.Exists(second));
        // Space ends the round at once without a throw, so the finish panel shows 0 gold.
        Do("key Space");
        Assert.True(scene.finishPanel.activeSelf);
        Assert.Equal("0", scene.goldText.text);
    }

    [Fact]
    public void AdTestSuite_Opens()
    {
        Launch();
        Do("click adtest");
        Assert.Contains("mediation test suite opened", output.ToString());
    }
}
