/*
 * Checks the limits and branches behind play: the aim and steering clamps, presses that fire
 * nothing, flight speed above force level 22, ground scoring, refused upgrades, and the offline
 * gift's cap and negative gap. Each test seeds prefs where needed, launches, drives the same
 * commands as the play tests and checks one outcome.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches that play rests on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void Aim_PullBackTurnAndPowerStopAtTheirLimits()
    {
        Launch();
        // A pull of 400 with 200 sideways passes every limit: the arrow stops at -0.75, the yaw at
        // 6 degrees and the power at 1. The mirror drag to the right gives 354, six degrees the
        // other way.
        Do("press 540 1200", "drag 340 800");
        Assert.Equal(-0.75f, scene.arrow.transform.position.z, 3);
        Assert.Equal(6, scene.arrow.transform.eulerAngles.y, 3);
        Assert.Equal(1, scene.powerSlider.value, 3);
        Do("drag 740 800");
        Assert.Equal(354, scene.arrow.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void Aim_BottomPressAndReleaseWithoutPullFireNothing()
    {
        Launch();
        // A press at y 500, below the middle, does not aim at all. A drag below the press point is
        // a negative pull, so the release fires nothing, the start panel stays up and the arrow
        // keeps its start position.
        Do("press 540 500", "drag 540 100", "release");
        Assert.Equal(new Vector3(0, 1, 0), scene.arrow.transform.position);
        Assert.Equal(0, scene.powerSlider.value);
        Do("press 540 1200", "drag 540 1400", "release", "wait 1");
        Assert.True(scene.startPanel.activeSelf);
        Assert.Equal(new Vector3(0, 1, 0), scene.arrow.transform.position);
    }

    [Fact]
    public void Flight_SteeringStopsAtTenDegreesToTheLeft()
    {
        Launch();
        Throw(200);
        // The left limit mirrors the right one at ten degrees, which the transform reads as 350.
        Do("press 540 1200", "drag 0 1200", "wait 0.5");
        Assert.Equal(350, scene.arrow.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void Flight_AboveForceLevel22HorizontalSpeedGrowsBySevenALevel()
    {
        PlayerPrefs.SetInt("CurrentForceLevel", 25);
        Launch();
        Throw(200);
        // The throw's first step: from -0.75 at (175 + 3 * 7) units a second for one frame.
        Assert.Equal(-0.75f + 196 * Time.deltaTime, scene.arrow.transform.position.z, 3);
    }

    [Fact]
    public void Score_GroundPaysTheDistanceWithoutTheLabel()
    {
        Launch();
        // A pull of 100 lands short of the bonus zone, so the gold equals the distance of 7 and
        // the bonus label stays hidden.
        ThrowAndLand(100);
        Assert.Equal("7", scene.goldText.text);
        Assert.Equal(scene.distanceText.text, scene.goldText.text);
        Assert.False(scene.hitBonusText.enabled);
    }

    [Fact]
    public void Upgrade_WithoutEnoughCashSpendsNothingAndDisablesTheButton()
    {
        PlayerPrefs.SetInt("Cash", 11);
        Launch();
        // The button is enabled by hand so the click reaches the purchase check, where 11 cash is
        // below the price of 12.
        scene.buttons["force"].button.interactable = true;
        Do("click force");
        Assert.Equal(11, PlayerPrefs.GetInt("Cash"));
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentForceLevel"));
        Assert.False(scene.buttons["force"].button.interactable);
    }

    [Fact]
    public void Upgrade_LastForceLevelIsNeverBought()
    {
        // Level 49 is the last, so even with ample cash the click changes neither the level nor
        // the cash.
        PlayerPrefs.SetInt("CurrentForceLevel", 49);
        PlayerPrefs.SetInt("Cash", 100000);
        Launch();
        Do("click force");
        Assert.Equal(49, PlayerPrefs.GetInt("CurrentForceLevel"));
        Assert.Equal(100000, PlayerPrefs.GetInt("Cash"));
    }

    [Theory]
    [InlineData(5000, "2966")]
    [InlineData(-60, null)]
    public void Offline_GiftIsCappedAtTwoDaysAndNoneForANegativeGap(double minutes, string gift)
    {
        // 5000 minutes is past two days (2880 minutes), so the gift is capped at 2966 at the first
        // offline level. An exit time 60 minutes in the future gives no panel, and play stays on.
        LeftMinutesAgo(minutes);
        Launch();
        Assert.Equal(gift != null, scene.offlinePanel.activeSelf);
        Assert.Equal(gift != null, !ArrowController.isGamePlaying);
        if (gift != null) Assert.Equal(gift, scene.offlineGiftText.text);
    }
}
