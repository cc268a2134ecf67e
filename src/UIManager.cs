/*
 * Drives the start and finish panels and the score texts from ArrowManager and ArrowController
 * events. A finished session stores its score as lastSessionCash, which rewarded videos may
 * double. ReStart adds it to UpgradeManager's cash, then raises RestartGameEvent so the other
 * managers reset.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIManager : MonoBehaviour
{
    public GameObject startPanel;
    public GameObject finishPanel;
    public static Action RestartGameEvent;
    public Text distanceText;
    public Text goldText;
    public Text cashText;
    public Text hitBonusText;
    public Button videoButton;
    int lastSessionCash;

    public static UIManager instance;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        ArrowManager.SessionFinishEvent += OnSessionFinished;
        ArrowManager.MoveDistanceChangedEvent += OnDistanceChanged;
        ArrowController.ArrowFiredEvent += OnArrowFired;
    }

    private int screenshotCount;

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.T))
        {
            print(Application.persistentDataPath);
            // The running counter prefixes the file name, so repeated captures get distinct names.
            ScreenCapture.CaptureScreenshot(screenshotCount + "Screenshot.png");
            screenshotCount++;
        }
    }

    private void OnArrowFired(float hitPower)
    {
        startPanel.SetActive(false);
    }

    private void OnDistanceChanged(int currentDistance)
    {
        distanceText.text = currentDistance.ToString();
    }

    void OnSessionFinished(int score, int hitBonus)
    {
        // The multiplier label appears only for bonuses above 1.
        hitBonusText.enabled = hitBonus > 1;
        hitBonusText.text = "x" + hitBonus;

        lastSessionCash = score;
        goldText.text = score.ToString();
        startPanel.SetActive(false);
        finishPanel.SetActive(true);
    }

    int videoCount = 0;
    public void OnVideoWatched()
    {
        videoCount++;

        lastSessionCash *= 2;
        goldText.text = lastSessionCash.ToString();

        // The button is disabled after the second view, so a session's cash can be doubled at most
        // twice, for example 50 to 100 to 200.
        if (videoCount > 1)
        {
            videoButton.interactable = false;
        }
    }

    public void ReStart()
    {
        distanceText.text = "0";
        videoCount = 0;
        videoButton.interactable = true;
        startPanel.SetActive(true);
        finishPanel.SetActive(false);
        // Cash is added before RestartGameEvent, so UpgradeManager's handler sees the new balance
        // when it enables its buttons.
        UpgradeManager.instance.Cash += lastSessionCash;
        cashText.text = UpgradeManager.instance.Cash.ToString();
        RestartGameEvent();
    }
}
