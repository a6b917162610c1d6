using UnityEngine;
using Xunit;

public class PlayerDataTests : MenuWorld
{
    [Fact]
    public void ProgressSurvivesAReload()
    {
        Player();
        PlayerManager.instance.IncGold(7);
        PlayerManager.instance.AddChestToInventory(TypeChest.Drop, 2, 1);
        PlayerManager.instance.ActivateBooster(BoosterType.Armor);
        PlayerManager.instance.CompleteLevel(1);
        Object.Destroy(PlayerManager.instance.gameObject);
        Engine.Step();

        Make<PlayerManager>("PlayerManager");
        PlayerManager player = PlayerManager.instance;
        Assert.Equal(7, player.inventory.gold);
        Assert.Equal(2, player.inventory.chests[0].count);
        Assert.Equal(1, player.inventory.chests[0].levelIndex);
        Assert.Equal(BoosterType.Armor, player.inventory.boosters[0]);
        Assert.Equal(1, player.GetTankData("t1").level);
        Assert.Equal("t1", player.garage.selectedPlayTankId);
        Assert.Equal(2, player.GetCurrentLevel());
        Assert.Equal(2, player.GetCountOpenedLevels());
    }

    [Fact]
    public void CompletingTheLastLevelKeepsItSelected()
    {
        Player();
        PlayerManager.instance.CompleteLevel(3);
        Assert.Equal(3, PlayerManager.instance.GetCurrentLevel());
        Assert.Equal("Level3", PlayerManager.instance.GetCurrentLevelInfo().nameScene);
    }

    [Fact]
    public void NoUpgradePastMaxLevel()
    {
        Player();
        PlayerManager.instance.IncGold(10000);
        PlayerManager.instance.IncCountCards("t1", 100);
        PlayerManager.instance.IncreaseTankLevel("t1");
        Assert.True(PlayerManager.instance.IsAvailableUpgradeTank("t1"));
        PlayerManager.instance.IncreaseTankLevel("t1");
        Assert.False(PlayerManager.instance.IsAvailableUpgradeTank("t1"));
    }
}
