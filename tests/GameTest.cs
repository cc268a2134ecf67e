using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The game's events and instances are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene, empty prefs and no subscribers to the game's events, and
/// reads what the stand-ins print.
/// </summary>
public abstract class GameTest
{
    protected Scene scene;
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        ArrowCollision.ArrowHitEvent = null;
        ArrowController.ArrowFiredEvent = null;
        ArrowManager.SessionFinishEvent = null;
        ArrowManager.MoveDistanceChangedEvent = null;
        UIManager.RestartGameEvent = null;
        Console.SetOut(output);
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    protected void Launch() => scene = Scene.Build();

    protected void Do(params string[] commands)
    {
        foreach (string command in commands) scene.Do(command);
    }

    // A later launch: the prefs that a session which left this long ago saved.
    protected static void LeftMinutesAgo(double minutes)
    {
        PlayerPrefs.SetInt("first", 1);
        PlayerPrefs.SetFloat("Force", 0.5f);
        PlayerPrefs.SetString("LastExitTime", DateTime.Now.AddMinutes(-minutes).ToString(CultureInfo.InvariantCulture));
    }

    // A pull straight down from the middle of the screen, then let go.
    protected void Throw(int pull) => Do("press 540 1200", $"drag 540 {1200 - pull}", "release");

    protected void ThrowAndLand(int pull)
    {
        Throw(pull);
        Do("wait 5");
    }
}
