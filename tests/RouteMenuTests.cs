/*
 * Checks LinesPanel's route menu: the card for each line, the stops and tasks shown for the
 * focused card, the lock panels for a missing bus or level, paging of the card strip by drag and
 * arrows, and the Back and SelectMap buttons. Task completion is read from a PlayerPrefs key
 * naming the line and task.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RouteMenuTests : LineScene
{
    [Fact]
    public void FocusListsStopsAndTasksAndStartSelectsTheLine()
    {
        // This key marks the second of the four tasks as done, as its doneMark shows.
        PlayerPrefs.SetInt("task_1_Line 1_CRASH", 1);
        OpenMenu();
        UILine card = Assert.Single(panel.levelsContent.GetComponentsInChildren<UILine>());
        Assert.Equal("Line 1", card.lineName.text);
        scene.Tap(card);
        Assert.Equal(new[] { "Market Square", "Old Bridge", "Hospital" }, panel.busStopcontent.GetComponentsInChildren<UIBusStop>().Select(r => r.stopName.text));
        Assert.Equal("Hospital", panel.lastStopName.text);
        Assert.False(panel.busLocked.activeSelf || panel.levelLocked.activeSelf);
        Assert.Equal(new[] { false, true, false, false }, panel.uiTasks.Select(t => t.doneMark.activeSelf));
        Assert.True(panel.startButtons.activeSelf && !panel.endButtons.activeSelf);
        // Selecting the line shows one more banner through CytarenSdk and hides the menu content.
        int banners = CytarenSdk.Instance.bannersShown;
        panel.SelectLine();
        Assert.Same(scene.line, game.currentLine);
        Assert.False(panel.content.gameObject.activeSelf);
        Assert.Equal(banners + 1, CytarenSdk.Instance.bannersShown);
    }

    [Theory]
    [InlineData(40, false, 1, "Buy", "")]
    [InlineData(40, true, 1, "ChangeVehicle", "")]
    [InlineData(20, false, 2, "", "you need to be on level 2")]
    [InlineData(40, false, 2, "Buy", "")]
    public void LocksShowTheBusToOwnOrTheLevelToReach(int seats, bool allUnlocked, int level, string button, string levelText)
    {
        scene.line.passengersReq = seats;
        scene.line.LevelReq = level;
        scene.garage.allVehicles.unlocked = allUnlocked;
        scene.garage.buses = scene.garage.buses.Reverse().ToArray();
        OpenMenu();
        // Above 20 seats the line needs the Articulated Bus. Without all vehicles unlocked, the
        // menu offers Buy at 6000. With all unlocked, it offers ChangeVehicle with an empty price.
        // With 20 seats and level 2, the level text shows instead. Start buttons appear only when
        // the required level is 1.
        Assert.Equal(seats > 20, panel.busLocked.activeSelf);
        Assert.Equal(levelText != "", panel.levelLocked.activeSelf);
        Assert.Equal(level == 1, panel.startButtons.activeSelf);
        if (seats > 20)
        {
            Assert.Equal("you need to own <b>Articulated Bus</b>", panel.vehicleName.text);
            Assert.Equal("Buses/long", panel.vehicleImage.sprite.name);
            Assert.Equal(button == "Buy", panel.buyButton.activeSelf);
            Assert.Equal(button != "Buy", panel.changeVehicleButton.activeSelf);
            Assert.Equal(button == "Buy" ? "6000" : "", panel.buyVehiclePrice.text);
        }
        else Assert.Equal(levelText, panel.levelName.text);
    }

    [Fact]
    public void DragSnapsAndArrowsPageOneCardAtATime()
    {
        // Two extra lines give three cards. After the menu is closed, the panel toggled and the
        // menu reopened, there are still three cards, not six.
        BusLine[] more = { GameScene.Add<BusLine>("Line 2", scene.lines.transform), GameScene.Add<BusLine>("Line 3", scene.lines.transform) };
        scene.lines.lines = new[] { scene.line, more[0], more[1] };
        OpenMenu();
        panel.Back();
        panel.gameObject.SetActive(false);
        panel.gameObject.SetActive(true);
        OpenMenu();
        Assert.Equal(3, panel.levelsContent.childCount);
        Transform strip = panel.levelsContent;
        // One card step is 538.0457, so drags to -300 and -438 both snap to the second card. Two
        // right taps stop at the third card, 2 × 538.0457 = 1076.0914, rather than going past it.
        // Three left taps stop at 0, and a drag to +300 snaps back to 0.
        Drag(-300, -538.0457f);
        Drag(-438, -538.0457f);
        panel.OnClickedRight();
        panel.OnClickedRight();
        Assert.Equal(-1076.0914f, strip.localPosition.x, 3);
        panel.OnClickedLeft();
        panel.OnClickedLeft();
        panel.OnClickedLeft();
        Assert.Equal(0, strip.localPosition.x, 3);
        Drag(300, 0);
    }

    /// <summary>
    /// Holds the mouse, moves the strip, steps once with the button held and releases it. Frames
    /// then run so the strip can settle before its x is checked.
    /// </summary>
    void Drag(float x, float rest)
    {
        Input.SetMouseButton(0, true);
        panel.levelsContent.localPosition = new Vector3(x, 0, 0);
        Time.Step(0.1f);
        Input.SetMouseButton(0, false);
        GameScene.Frames(5);
        Assert.Equal(rest, panel.levelsContent.localPosition.x, 3);
    }

    [Fact]
    public void BackHidesTheMenuAndSelectMapLoadsTheMapMenu()
    {
        OpenMenu();
        panel.Back();
        Assert.False(panel.content.gameObject.activeSelf);
        panel.SelectMap();
        // SelectMap loads NewMenu and sets showSelectMap. The panel is destroyed with the old
        // scene while the game controller remains.
        Assert.Equal("NewMenu", SceneManager.GetActiveScene().name);
        Assert.True(game.showSelectMap);
        Assert.True(panel == null && game != null);
    }
}
