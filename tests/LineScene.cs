using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A built scene with profile slot 1 chosen, and the player's steps up to and along a line.
/// </summary>
public abstract class LineScene : IDisposable
{
    protected readonly GameScene scene = GameScene.Build();
    protected readonly List<int> paid = new List<int>();
    protected readonly List<GameObject> built = new List<GameObject>();
    protected GameController game { get { return scene.game; } }
    protected LinesPanel panel { get { return scene.linesPanel; } }

    protected LineScene()
    {
        GameEvents.OnBusStopDone += Paid;
        Time.Step(0.1f);
        game.SetSlot(game.gameProfiles.profiles[0]);
    }

    void Paid(float time, int coins) { paid.Add(coins); }

    protected void OpenMenu()
    {
        OpenMenu(scene);
    }

    protected void StartLine()
    {
        SelectLine(scene);
        GameScene.Frames(2);
    }

    static void OpenMenu(GameScene scene)
    {
        scene.linesPanel.Show();
        GameScene.Frames(0.5f);
    }

    /// <summary>
    /// The player opens the route menu, taps the line's card and starts it.
    /// </summary>
    public static void SelectLine(GameScene scene)
    {
        OpenMenu(scene);
        scene.Tap(scene.linesPanel.levelsContent.GetComponentInChildren<UILine>());
        scene.linesPanel.SelectLine();
    }

    protected void Arrive(BusStop stop)
    {
        scene.DriveTo(stop);
        scene.EnterZone(stop);
    }

    /// <summary>
    /// Opens the front door, then frames until the last counted rider is at the door and the
    /// clock runs again.
    /// </summary>
    protected void Board()
    {
        scene.Tap("DOOROPEN");
        WaitBoarded();
    }

    protected void WaitBoarded()
    {
        for (int i = 0; i < 300 && !game.isTimeActive; i++) Time.Step(0.1f);
    }

    protected void Hit(GameObject other)
    {
        scene.bus.gameObject.SendMessage("OnCollisionEnter", new Collision(other));
    }

    public void Dispose()
    {
        GameEvents.OnBusStopDone -= Paid;
        foreach (GameObject go in built) UnityEngine.Object.Destroy(go);
        Input.SetMouseButton(0, false);
        scene.Unload();
    }
}
