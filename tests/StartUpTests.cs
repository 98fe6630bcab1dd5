/*
 * Tests start-up behaviour that depends on device memory, graphics API and ad SDK settings. Each
 * test sets these before building its own scene, so the scene field is assigned inside the test
 * rather than at construction. Dispose restores the memory size, clears the graphics API and
 * resets the ad flags for the next test.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Xunit;

public class StartUpTests : IDisposable
{
    /// <summary>
    /// Captured before any test changes it, so Dispose can restore the real value.
    /// </summary>
    readonly int memory = SystemInfo.systemMemorySize;
    GameScene scene;

    public void Dispose()
    {
        scene.Unload();
        SystemInfo.systemMemorySize = memory;
        SystemInfo.graphicsDeviceType = GraphicsDeviceType.Null;
        SochoSdk.IsNoAds = false;
        SochoSdk.Instance.CurrentSdkType = AdSdkType.NONE;
    }

    [Fact]
    public void TheControllerStaysAwakeAcrossScenesAndASceneLoadCancelsTheReturnToTerminal()
    {
        // Set to the system value first, so the assert shows that building the scene itself
        // switched it to never sleep.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        scene = GameScene.Build();
        Time.Step(0.1f);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        GameStatusTests.StartLine(scene);
        // Entering and leaving the first three stops leaves the game returning to the terminal.
        for (int i = 0; i < 3; i++)
        {
            scene.EnterZone(scene.stops[i]);
            scene.ExitZone(scene.stops[i]);
        }
        Assert.True(scene.game.isReturningToTerminal);

        // After the load the game controller still exists but the lines panel is gone, and the
        // pending return is cancelled.
        SceneManager.LoadScene("NewMenu");
        Assert.True(scene.game != null);
        Assert.True(scene.linesPanel == null);
        Assert.False(scene.game.isReturningToTerminal);
    }

    [Theory]
    [InlineData(4096, GraphicsDeviceType.Vulkan, false, 1)]
    [InlineData(4096, GraphicsDeviceType.Metal, false, 2)]
    [InlineData(550, GraphicsDeviceType.Metal, false, 0)]
    [InlineData(512, GraphicsDeviceType.Vulkan, true, 1)]
    public void LowMemoryForcesTheLowestQualityOnceAndMetalTheHighest(int megabytes, GraphicsDeviceType api, bool changedBefore, int quality)
    {
        SystemInfo.systemMemorySize = megabytes;
        SystemInfo.graphicsDeviceType = api;
        // Marks quality as already changed, so the low-memory rule must not apply again.
        if (changedBefore) PlayerPrefs.SetInt("GraphicsQualityChanged", 1);
        scene = GameScene.Build();
        // 4096 MB gives 1 on Vulkan and 2 on Metal. At 550 MB the low-memory rule wins over Metal
        // and gives 0. At 512 MB with the flag already set, Vulkan keeps 1.
        Assert.Equal(quality, GameSettings.GetInstance().GetGraphicsQuality());
        // The flag exists after start-up only for 550 MB or less: either start-up set it or the
        // test stored it beforehand.
        Assert.Equal(megabytes <= 550, PlayerPrefs.HasKey("GraphicsQualityChanged"));
    }

    [Theory]
    [InlineData(false, AdSdkType.OPPO, true)]
    [InlineData(true, AdSdkType.OPPO, false)]
    [InlineData(false, AdSdkType.VIVO, false)]
    public void TheMoreGamesButtonShowsOnlyWithAdsOnOppo(bool noAds, AdSdkType sdk, bool shown)
    {
        // The button should appear only when ads are on and the SDK is OPPO.
        SochoSdk.IsNoAds = noAds;
        SochoSdk.Instance.CurrentSdkType = sdk;
        scene = GameScene.Build();
        Assert.Equal(shown, scene.moreGameButton.activeSelf);
    }
}
