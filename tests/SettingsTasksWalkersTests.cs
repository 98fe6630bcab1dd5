/*
 * Tests the settings popup, task completion, pedestrian waypoint loops, clamped number types and
 * bus-stop mark layout against a scene built fresh for each test. Objects are made under a shared
 * inactive-capable "World" root, so that their fields can be wired before activation runs their
 * startup code. The Focus helper selects a profile slot, shows the lines panel and taps its first
 * line, which several tests need before they check panel state. Dispose tears down the world and
 * scene and puts the payment slot number back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTasksWalkersTests : IDisposable
{
    /// <summary>
    /// A separate scene per test instance, because xUnit makes a new class instance for each test.
    /// </summary>
    readonly GameScene scene = GameScene.Build();
    readonly GameObject world = new GameObject("World");

    public SettingsTasksWalkersTests()
    {
        // Advances simulated time one step before any test runs.
        Time.Step(0.1f);
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(world);
        scene.Unload();
        // Resets the payment slot to 1 so a later test does not inherit a slot changed here.
        MGPaymentSystem.getInstance().slotNum = 1;
    }

    /// <summary>
    /// Creates the object inactive so that components added next do not run their enable logic
    /// until their fields are assigned.
    /// </summary>
    GameObject Inactive(string name)
    {
        GameObject go = GameScene.Make(name, world.transform);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Builds a popup with three sliders, a steering label and a three-name steering list, then
    /// activates it so its enable logic reads the stored preferences into these controls.
    /// </summary>
    SettingsPopup Popup()
    {
        GameObject go = Inactive("SettingsPopup");
        SettingsPopup popup = go.AddComponent<SettingsPopup>();
        popup.soundSlider = GameScene.Add<Slider>("Sound", go.transform);
        popup.musicSlider = GameScene.Add<Slider>("Music", go.transform);
        popup.sensitivitySlider = GameScene.Add<Slider>("Sensitivity", go.transform);
        popup.steering = GameScene.Add<Text>("Steering", go.transform);
        popup.steeringName = new List<string> { "Arrows", "Wheel", "Tilt" };
        go.SetActive(true);
        return popup;
    }

    void Focus(int slot)
    {
        scene.game.SetSlot(scene.game.gameProfiles.profiles[slot]);
        scene.linesPanel.Show();
        // Lets half a second of frames pass so the panel's line entries exist before the tap.
        GameScene.Frames(0.5f);
        scene.Tap(scene.linesPanel.levelsContent.GetComponentInChildren<UILine>());
    }

    [Fact]
    public void SettingsPopupShowsStoredSettingsAndWritesSliderAndSteeringChangesBack()
    {
        // Only music and steering are stored, so sound and sensitivity show their defaults of 1
        // and 0.5.
        PlayerPrefs.SetFloat("music", 0.25f);
        PlayerPrefs.SetInt("steering", 1);
        SettingsPopup popup = Popup();
        Assert.Equal(new[] { 1f, 0.25f, 0.5f }, new[] { popup.soundSlider.value, popup.musicSlider.value, popup.sensitivitySlider.value });
        // Stored index 1 picks "Wheel" from the list, shown in upper case.
        Assert.Equal("WHEEL", popup.steering.text);

        popup.soundSlider.value = 0.1f;
        popup.SoundChanged();
        popup.musicSlider.value = 0.6f;
        popup.MusicChanged();
        popup.sensitivitySlider.value = 0.9f;
        popup.SensitivityChanged();
        // One step from index 1 gives 2, "Tilt", which the final assert also finds written back to
        // the "steering" preference.
        popup.SteeringChanged(1);
        // Disabling and enabling makes the popup read the preferences again, so the asserts show
        // what was saved, not just what the sliders were set to.
        popup.gameObject.SetActive(false);
        popup.gameObject.SetActive(true);
        Assert.Equal(new[] { 0.1f, 0.6f, 0.9f }, new[] { popup.soundSlider.value, popup.musicSlider.value, popup.sensitivitySlider.value });
        Assert.Equal("TILT", popup.steering.text);
        Assert.Equal(2, PlayerPrefs.GetInt("steering"));
    }

    [Theory]
    [InlineData(2, 1, 0, "ARROWS")]
    [InlineData(0, -1, 2, "TILT")]
    public void SteeringWrapsOneStepPastEitherEnd(int stored, int step, int expected, string name)
    {
        // Both rows step one past an end of the three-entry list: 2 + 1 wraps to 0 ("ARROWS"), and
        // 0 - 1 wraps to 2 ("TILT").
        PlayerPrefs.SetInt("steering", stored);
        SettingsPopup popup = Popup();
        popup.SteeringChanged(step);
        Assert.Equal(expected, GameSettings.GetInstance().GetSteeringValue());
        Assert.Equal(name, popup.steering.text);
    }

    [Fact]
    public void StoredSteeringIndexPastTheListIsResetOnEnable()
    {
        // Index 3 is one past the last entry, and the enable logic is expected to reset it to 0
        // and save that.
        PlayerPrefs.SetInt("steering", 3);
        SettingsPopup popup = Popup();
        Assert.Equal(0, PlayerPrefs.GetInt("steering", -1));
        Assert.Equal("ARROWS", popup.steering.text);
    }

    [Fact]
    public void TaskDoneSavesOnceRaisesTaskDoneAndShowsForItsProfileOnly()
    {
        List<LineTasks.Task> raised = new List<LineTasks.Task>();
        GameEvents.TaskAction onDone = raised.Add;
        GameEvents.OnTaskDone += onDone;
        Focus(0);
        LineTasks.Task task = new LineTasks.Task("Line 1", LineTasks.TaskType.CRASH);
        task.Done();
        // The second Done must neither raise the event nor change the saved flag again.
        task.Done();
        GameEvents.OnTaskDone -= onDone;
        Assert.Equal(new[] { task }, raised);
        Assert.Equal(1, PlayerPrefs.GetInt("task_1_Line 1_CRASH"));

        scene.Tap(scene.linesPanel.levelsContent.GetComponentInChildren<UILine>());
        // Only the second task entry of the line shows its done mark. Switching to profile 1 then
        // shows none, so completion is kept per profile.
        Assert.Equal(new[] { false, true, false, false }, scene.linesPanel.uiTasks.Select(t => t.doneMark.activeSelf));
        Focus(1);
        Assert.All(scene.linesPanel.uiTasks, t => Assert.False(t.doneMark.activeSelf));
    }

    [Fact]
    public void InitReadsTheSavedExp()
    {
        PlayerPrefs.SetInt("exp", 7);
        LineTasks tasks = new LineTasks();
        tasks.Init();
        Assert.Equal(7, tasks.currentExp);
    }

    [Fact]
    public void WalkersStartAtTheirNearestWaypointAndFollowTheLoopBackToTheFirst()
    {
        GameObject go = Inactive("Pedestrians");
        MGPedestrianWaypoints loop = go.AddComponent<MGPedestrianWaypoints>();
        Vector3[] corners = { Vector3.zero, new Vector3(4, 0, 0), new Vector3(4, 0, 4), new Vector3(0, 0, 4) };
        // Waypoints sit on the corners of a 4 by 4 square, in loop order 0 to 3.
        loop.waypoints = corners.Select((c, i) => GameScene.Add<MGPedestrianWaypoint>("Point" + i, go.transform, c)).ToArray();
        Transform a = GameScene.Add<MGPedestrian>("WalkerA", go.transform, new Vector3(1, 0, 5)).transform;
        Transform b = GameScene.Add<MGPedestrian>("WalkerB", go.transform, new Vector3(3, 0, -1)).transform;
        go.SetActive(true);
        // Walker A at (1,0,5) is nearest corner 3 at (0,0,4), and B at (3,0,-1) is nearest corner
        // 1 at (4,0,0). Each starts on that corner.
        Assert.Equal(new[] { corners[3], corners[1] }, new[] { a.position, b.position });

        GameScene.Frames(2.7f);
        // Each 2.7 seconds moves a walker one corner along the loop, and A goes from corner 3 back
        // to corner 0.
        Assert.Equal(new[] { corners[0], corners[2] }, new[] { a.position, b.position });
        GameScene.Frames(2.7f);
        Assert.Equal(new[] { corners[1], corners[3] }, new[] { a.position, b.position });
    }

    [Fact]
    public void LimitedValuesClampThroughCurrentAndOperatorsReturnClampedCopies()
    {
        LimitedFloat f = new LimitedFloat(8, 0, 10);
        LimitedInt i = new LimitedInt(8, 0, 10);
        // 8 + 5 = 13 clamps to 10 and 8 - 20 = -12 clamps to 0, while f still reads 8, so the
        // operators return new values.
        Assert.Equal(new[] { 10f, 0f, 8f }, new[] { (f + 5).Current, (f - 20).Current, f.Current });
        Assert.Equal(new[] { 10, 0, 8 }, new[] { (i + 5).Current, (i - 20).Current, i.Current });

        // A Max below the minimum of 0 reads back as 0, and setting Current to 4 is then clamped
        // to that Max.
        f.Max = -3;
        i.Max = -3;
        f.Current = 4;
        i.Current = 4;
        Assert.Equal(new[] { 0f, 0f }, new[] { f.Max, f.Current });
        Assert.Equal(new[] { 0, 0 }, new[] { i.Max, i.Current });
    }

    [Theory]
    [InlineData(2, 1, 1.923695f, -12.77873f, 1.5f, 5.5f)]
    [InlineData(1, 2, 0f, -11.91414f, 1f, 4.5f)]
    [InlineData(1, 3, 2.93994f, -14.91193f, 2f, 6.5f)]
    [InlineData(2, 7, 0f, -11.91414f, 1f, 4.5f)]
    public void StopZoneIsLaidOutByTheBusNumOnShow(int before, int num, float top, float bottom, float middle, float length)
    {
        // The bus number set before the first SelectLine differs from the one at the second, so
        // the asserts check that the mark is laid out again for the new number.
        scene.bus.truckObject = new SingleTruck { num = before, passengersNumber = 20, maxSatisfaction = 100 };
        Focus(0);
        scene.linesPanel.SelectLine();
        scene.bus.truckObject = new SingleTruck { num = num, passengersNumber = 20, maxSatisfaction = 100 };
        scene.linesPanel.SelectLine();

        BusStopMark mark = scene.stops[0].collider.GetComponent<BusStopMark>();
        Assert.Equal(new Vector3(top, 0, 0), mark.top.transform.localPosition);
        Assert.Equal(new Vector3(bottom, 0, 0), mark.bottom.transform.localPosition);
        Assert.Equal(new Vector3(middle, 1, 1), mark.middle.transform.localScale);
        Assert.Equal(new Vector3(1.7f, length, 4), mark.collider.size);
    }

    [Fact]
    public void AMapMarkShrunkForALineBeforeAnyBusIsChosenGetsItsSizeBack()
    {
        scene.game.SetSlot(scene.game.gameProfiles.profiles[0]);
        // The line is selected before the panel is shown and before any bus is chosen. Showing the
        // panel must still leave the stop's map mark at scale 3.
        GameEvents.GetInstance().BusLineSelected(scene.line);
        scene.linesPanel.Show();
        Assert.Equal(new Vector3(3, 3, 3), scene.stops[0].mapMark.transform.localScale);
    }
}
