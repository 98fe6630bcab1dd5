/*
 * Checks that the chosen profile slot decides which coin balance MGPaymentSystem uses. A penalty
 * taken outside a line comes from that slot's PlayerPrefs balance and is copied into the slot's
 * profile. Starting a slot loads the PreGame scene. The payment system is one shared instance, so
 * Dispose puts its slot number back to 1.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProfileTests : IDisposable
{
    readonly GameScene scene = GameScene.Build();

    public ProfileTests()
    {
        Time.Step(0.1f);
    }

    public void Dispose()
    {
        scene.Unload();
        MGPaymentSystem.getInstance().slotNum = 1;
    }

    [Theory]
    [InlineData(false, 300)]
    [InlineData(true, 400)]
    public void APenaltyWithoutALineIsPaidFromTheChosenSlotAndItsProfileFollows(bool redLight, int left)
    {
        GameProfiles.GameProfile[] slots = scene.game.gameProfiles.profiles;
        // Slot index 1 reads coin key 2. From 500, a collision leaves 300 and a red light leaves
        // 400, while key 1 stays 0.
        PlayerPrefs.SetInt(MGPaymentSystem.CoinsKey(2), 500);
        scene.game.SetSlot(slots[1]);
        if (redLight)
            scene.bus.SendMessage("OnTriggerEnter", scene.lightController.lightSet1[0].GetComponentInChildren<Collider>());
        else
            scene.bus.SendMessage("OnCollisionEnter", new Collision(scene.ai.GetComponentInChildren<MGAIController>().gameObject));
        Assert.Equal(left, MGPaymentSystem.getInstance().getCoins());
        Assert.Equal(left, slots[1].coins);
        Assert.Equal(0, PlayerPrefs.GetInt(MGPaymentSystem.CoinsKey(1)));
    }

    [Fact]
    public void StartingFromASlotLoadsPreGame()
    {
        scene.game.SetSlot(scene.game.gameProfiles.profiles[2], true);
        Assert.Equal("PreGame", SceneManager.GetActiveScene().name);
        // profiles[2] gives slot number 3. The scene change destroys the lines panel, which
        // Unity's null check then reports.
        Assert.Equal(3, MGPaymentSystem.getInstance().slotNum);
        Assert.True(scene.linesPanel == null);
    }
}
