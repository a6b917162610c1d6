/*
 * Checks PlayerManager progress on MenuWorld's three levels. It verifies that progress survives
 * recreating the manager, that the current level stays on the last level, and that upgrades stop
 * at t1's maxLevel of 3.
 */
using UnityEngine;
using Xunit;

public class PlayerDataTests : MenuWorld
{
    [Fact]
    public void ProgressSurvivesAReload()
    {
        player.IncGold(7);
        player.AddChestToInventory(TypeChest.Drop, 2, 1);
        player.ActivateBooster(BoosterType.Armor);
        player.CompleteLevel(1);
        // Destroying the manager and making a new one makes it read progress back from storage.
        // The step lets the destroy take effect first.
        Object.Destroy(player.gameObject);
        Engine.Step();

        Make<PlayerManager>("PlayerManager");
        Assert.Equal(7, player.inventory.gold);
        Assert.Equal(2, player.inventory.chests[0].count);
        Assert.Equal(1, player.inventory.chests[0].levelIndex);
        Assert.Equal(BoosterType.Armor, player.inventory.boosters[0]);
        Assert.Equal(1, player.GetTankData("t1").level);
        Assert.Equal("t1", player.garage.selectedPlayTankId);
        // Completing level 1 selects level 2 and opens 2 levels.
        Assert.Equal(2, player.GetCurrentLevel());
        Assert.Equal(2, player.GetCountOpenedLevels());
    }

    [Fact]
    public void CompletingTheLastLevelKeepsItSelected()
    {
        player.CompleteLevel(3);
        // Completing the last of three levels keeps level 3 current.
        Assert.Equal(3, player.GetCurrentLevel());
        Assert.Equal("Level3", player.GetCurrentLevelInfo().nameScene);
    }

    [Fact]
    public void NoUpgradePastMaxLevel()
    {
        player.IncGold(10000);
        player.IncCountCards("t1", 100);
        // t1 goes from 1 to 2 and can still upgrade. After the second raise it is at maxLevel 3
        // and cannot, whatever gold and cards it holds.
        player.IncreaseTankLevel("t1");
        Assert.True(player.IsAvailableUpgradeTank("t1"));
        player.IncreaseTankLevel("t1");
        Assert.False(player.IsAvailableUpgradeTank("t1"));
    }
}
