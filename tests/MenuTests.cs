/*
 * Checks menu buttons through the calls SochoSdk records in its static list, which is cleared
 * before and after each test so calls from other tests don't count. Also checks that the game GUI
 * hides after backing out of the route menu and shows again once a line is selected.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests : IDisposable
{
    readonly GameScene scene = GameScene.Build();

    public MenuTests()
    {
        Time.Step(0.1f);
        SochoSdk.calls.Clear();
    }

    public void Dispose()
    {
        scene.Unload();
        SochoSdk.calls.Clear();
    }

    [Fact]
    public void MenuButtonsOpenPrivacyTheQuitDialogAndMoreGames()
    {
        scene.game.ShowPrivacy();
        scene.game.QuitGame();
        scene.game.MoreGame();
        // Three button actions record only two calls; quitting opens the dialog instead.
        Assert.Equal(new[] { "ShowYinSiContents", "JumpLeisureSubject" }, SochoSdk.calls);
        Assert.True(scene.quitDialog.activeSelf);
    }

    [Fact]
    public void TheGuiHidesWhileABusIsChosenAndShowsOnLineSelection()
    {
        Assert.True(scene.game.isGUILoaded);
        scene.linesPanel.Back();
        Assert.False(scene.gamePanel.gui.activeSelf);
        GameStatusTests.StartLine(scene);
        Assert.True(scene.gamePanel.gui.activeSelf);
    }
}
