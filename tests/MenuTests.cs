/*
 * Checks the menu scenes built on MenuWorld's player data. It covers panel switching in
 * NewMainMenu, level and tank selection cells, the garage's upgrade and buy buttons, the free
 * timed chest, chest loot and its layout, inventory cells, badges and the rewarded booster. Each
 * test creates components with Make and runs Engine.Step so their start-up code builds cells and
 * text. It then clicks or calls menu methods and asserts on active flags, text, the player's
 * inventory and the progress saved under the GameProgress PlayerPrefs key. Logged events such as
 * GameStarted and UpgradeTank are captured by Log.
 */
using System;
using System.IO;
using Heyzap;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The menu scenes' player data: SoundManager, the tables (t1 Common owned at level 1, t2 Rare, t3 Epic)
// and three levels.
public abstract class MenuWorld : WorldTest
{
    /// <summary>
    /// The only passive skill belongs to t1 and opens at tank level 2. With t1 at level 1, the
    /// garage shows its icon at alpha 0.2.
    /// </summary>
    protected PassiveSkill skill = new PassiveSkill { icon = new Sprite(), ranks = new[] { new PassiveSkillRank { levelOpened = 2 } } };
    /// <summary>
    /// Both chest types draw from this one loot entry, so a chest opened in these tests yields its
    /// 50 gold. ChestLootCreditsAndLaysOutLoot adds gems and cards to it for its own run.
    /// </summary>
    protected LootChestInfo loot = new LootChestInfo { countGold = 50 };

    protected MenuWorld()
    {
        // SoundManager is made first, since MainMenuSwitchesPanels reads the clip from
        // SoundManager.instance once the menu starts.
        Make<SoundManager>("SoundManager");
        Make<HeroTanksManager>("HeroTanksManager", h =>
        {
            // The card prices 5, 10 and 15 drive the buy tests. t2 with 4 of its 10 cards shows a
            // price of 60. t3 with 20 cards keeps 20 - 15 = 5 after buying.
            h.tanks = new[]
            {
                new TankInfo { id = "t1", name = "Scout", rarity = Rarity.Common, maxLevel = 3, countCardsForBuy = 5, passiveSkills = new[] { skill } },
                new TankInfo { id = "t2", name = "Titan", rarity = Rarity.Rare, maxLevel = 3, countCardsForBuy = 10, passiveSkills = new PassiveSkill[0] },
                new TankInfo { id = "t3", name = "Ghost", rarity = Rarity.Epic, maxLevel = 3, countCardsForBuy = 15, passiveSkills = new PassiveSkill[0] }
            };
            // Entry i is the price to go from level i+1 to i+2: 100 gold and 2 cards for level 2,
            // then 300 gold and 4 cards for level 3. maxLevel 3 needs no further entry.
            h.countGoldForUpgrade = new[] { 100, 300 };
            h.countCardsForUpgrade = new[] { 2, 4 };
            h.chests = new[]
            {
                new ChestInfo { typeChest = TypeChest.Drop, lootFromLevels = new[] { loot } },
                new ChestInfo { typeChest = TypeChest.Hours4, lootFromLevels = new[] { loot } }
            };
        });
        // Three level scenes. GetCurrentLevel and SetCurrentLevel count from 1 while
        // CurrentLevelIndex counts from 0: level 2 is index 1 and loads Level2.
        Make<PlayerManager>("PlayerManager", p => p.levels = new[]
        {
            new LevelInfo { nameScene = "Level1" }, new LevelInfo { nameScene = "Level2" }, new LevelInfo { nameScene = "Level3" }
        });
        // Raising t1 to level 1 makes it owned. t2 and t3 stay unowned until a test buys or raises
        // them.
        player.IncreaseTankLevel("t1");
        player.garage.selectedPlayTankId = "t1";
        player.garage.selectedGarageTankId = "t1";
    }
}

public class MenuTests : MenuWorld
{
    /// <summary>
    /// The optional fill runs inside the same setup, after the pre-game panel and music are set.
    /// Callers use it to add the levels scroll or chest loot.
    /// </summary>
    NewMainMenu MainMenu(Action<NewMainMenu> fill = null)
    {
        return Make<NewMainMenu>("NewMainMenu", m =>
        {
            m.preGamePanel = Make<PreGameMenu>("PreGame");
            m.mainMenuMusic = new[] { new AudioClip() };
            fill?.Invoke(m);
        });
    }

    Garage GarageScreen()
    {
        // Creates the garage with clickable upgrade and buy buttons. skillView starts hidden so
        // the passive-skill test can see it open.
        Garage garage = Make<Garage>("Garage", g =>
        {
            g.buttonUpgrade = Make<ButtonUpgradeTank>("Upgrade", Clickable);
            g.buttonBuy = Make<ButtonBuyTank>("Buy", Clickable);
            g.prefabSkillCell = Prefab<ButtonPassiveSkillCell>("SkillCell");
            g.skillView.SetActive(false);
        });
        Make<GarageTanksScroll>("GarageTanks", s => s.prefabCell = Prefab<ButtonTankCell>("TankCell"));
        // One step builds the tank cells and sets up the buttons before the test reads them.
        Engine.Step();
        return garage;
    }

    // What the action writes to the log.
    static string Log(Action action)
    {
        // Captures everything the action writes to Console.Out.
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            // Console.Out is restored in finally even if the action throws, so output from later
            // tests is not swallowed.
            Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void MainMenuSwitchesPanels()
    {
        // The base menu owns the top and bottom panels that the pre-game and debug panels hide.
        BaseMainMenu baseMenu = Make<BaseMainMenu>("BaseMainMenu", b => b.gameObject.AddComponent<RectTransform>());
        NewMainMenu menu = MainMenu();
        Engine.Step();
        Assert.True(menu.mainPanel.activeSelf);
        Assert.False(menu.preGamePanel.gameObject.activeSelf || menu.preGameBustersPanel.activeSelf || menu.debugWavesPanel.activeSelf);
        // Starting the menu plays its first music clip through SoundManager.
        Assert.Same(menu.mainMenuMusic[0], SoundManager.instance._music.clip);

        menu.OpenPreGame();
        Assert.True(menu.preGamePanel.gameObject.activeSelf);
        Assert.False(baseMenu.topPanel.activeSelf || baseMenu.bottomPanel.activeSelf);
        menu.OpenPreGameBusters();
        Assert.False(menu.preGamePanel.gameObject.activeSelf);
        Assert.True(menu.preGameBustersPanel.activeSelf);
        menu.BackToSelectLevelAndTank();
        Assert.True(menu.preGamePanel.gameObject.activeSelf);
        Assert.False(menu.preGameBustersPanel.activeSelf);
        // Escape is handled during a step, not inside PressKey, hence the Step before the asserts.
        // Closing pre-game restores both base panels.
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.False(menu.preGamePanel.gameObject.activeSelf);
        Assert.True(baseMenu.topPanel.activeSelf && baseMenu.bottomPanel.activeSelf);

        menu.OpenDebugWaves();
        Assert.True(menu.debugWavesPanel.activeSelf);
        Assert.False(baseMenu.topPanel.activeSelf);
        menu.CloseDebugWaves();
        Assert.False(menu.debugWavesPanel.activeSelf);
        Assert.True(baseMenu.topPanel.activeSelf);
    }

    [Fact]
    public void BattleLoadsTheSelectedLevel()
    {
        NewMainMenu menu = MainMenu(m => m.pregameLevelsScroll = Make<PregameLevelsScroll>("Levels", s => s.prefabCell = Prefab<ButtonSelectLevel>("LevelCell")));
        Engine.Step();
        player.SetCurrentLevel(2);
        // Setting a nonzero kill count lets the test see ClickBattle reset the static counter.
        SuperWaveSpawner.killedEnemies = 5;
        string log = Log(menu.ClickBattle);
        Engine.Step();

        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.True(SceneManager.GetSceneByName("InGameMenu").isLoaded);
        // The menu object is destroyed by the scene load, and Unity's bool conversion on
        // UnityEngine.Object reports a destroyed object as false.
        Assert.False(menu);
        Assert.Equal(1, player.CurrentLevelIndex);
        Assert.Equal(0, SuperWaveSpawner.killedEnemies);
        Assert.Contains("GameStarted Level=Level2 Tank=t1", log);
    }

    [Fact]
    public void LevelCellSelectsTheLevel()
    {
        // Completing level 1 opens level 2, so two cells appear and the newest level, 2, starts
        // selected.
        player.CompleteLevel(1);
        Make<PregameLevelsScroll>("Levels", s => s.prefabCell = Prefab<ButtonSelectLevel>("LevelCell"));
        Engine.Step();
        ButtonSelectLevel[] cells = All<ButtonSelectLevel>();
        Assert.Equal(new[] { "1", "2" }, Array.ConvertAll(cells, c => c.textNumber.text));
        Assert.True(cells[1].IsSelected());

        cells[0].Click();
        Assert.True(cells[0].IsSelected());
        Assert.False(cells[1].IsSelected());
        // Clicking the first cell deselects the other and makes level 1 current.
        Assert.Equal(1, player.GetCurrentLevel());
    }

    [Fact]
    public void TankCellSelectsTheTankToPlay()
    {
        // Owning t3 as well gives two cells in table order, with the unowned t2 left out.
        player.IncreaseTankLevel("t3");
        Make<PregameTanksScroll>("Tanks", s => s.prefabCell = Prefab<ButtonPregameTankCell>("TankCell"));
        Engine.Step();
        ButtonPregameTankCell[] cells = All<ButtonPregameTankCell>();
        Assert.Equal(new[] { "Scout", "Ghost" }, Array.ConvertAll(cells, c => c.textName.text));
        Assert.True(cells[0].IsSelected());

        cells[1].Click();
        Assert.False(cells[0].IsSelected());
        Assert.True(cells[1].IsSelected());
        // The selection is saved at once, so the progress string under GameProgress already holds
        // the new id.
        Assert.Contains("\"selectedPlayTankId\":\"t3\"", PlayerPrefs.GetString("GameProgress"));
    }

    [Fact]
    public void GarageCellShowsAndSelectsItsTank()
    {
        Garage garage = GarageScreen();
        ButtonTankCell[] cells = All<ButtonTankCell>();
        Assert.Equal(new[] { "Scout", "Titan", "Ghost" }, Array.ConvertAll(cells, c => c.textName.text));
        Assert.Equal("1", cells[0].textLevel.text);
        // t1 at level 1 needs 2 cards for its next level. The unowned t2 shows its 10 buy cards
        // instead.
        Assert.Equal("2", cells[0].textNeedCards.text);
        Assert.Equal("10", cells[1].textNeedCards.text);
        // The Rare t2 shows its second star but not its third.
        Assert.True(cells[1].imageStar2.gameObject.activeSelf && !cells[1].imageStar3.gameObject.activeSelf);
        Assert.True(cells[0].IsSelected());
        Assert.True(garage.buttonUpgrade.gameObject.activeSelf);
        Assert.False(garage.buttonBuy.gameObject.activeSelf);
        // The one skill opens at level 2, so at level 1 its icon is drawn at 0.2 alpha.
        Assert.Equal(0.2f, garage.skillsContent.GetComponentInChildren<ButtonPassiveSkillCell>().imageIcon.color.a);

        cells[1].Click();
        // Selecting the unowned t2 swaps the upgrade button for the buy button. Its empty skill
        // list leaves no skill cells once the step has rebuilt them.
        Engine.Step();
        Assert.False(cells[0].IsSelected());
        Assert.Contains("\"selectedGarageTankId\":\"t2\"", PlayerPrefs.GetString("GameProgress"));
        Assert.False(garage.buttonUpgrade.gameObject.activeSelf);
        Assert.True(garage.buttonBuy.gameObject.activeSelf);
        Assert.Equal(0, garage.skillsContent.childCount);
    }

    [Fact]
    public void UpgradeSpendsGoldAndCards()
    {
        // 150 gold and 3 cards cover the first upgrade (100 gold, 2 cards) but not the second (300
        // gold, 4 cards).
        player.IncGold(150);
        player.IncCountCards("t1", 3);
        Garage garage = GarageScreen();
        Button button = garage.buttonUpgrade.GetComponent<Button>();
        Assert.True(button.interactable);
        Assert.Equal("100", garage.buttonUpgrade.textUpgradePrice.text);

        Assert.Contains("UpgradeTank TankID=t1 Level=2 PriceCards=2 PriceGold=100", Log(garage.buttonUpgrade.Click));
        Assert.Equal(2, player.GetTankData("t1").level);
        // Traced through: 150 - 100 = 50 gold and 3 - 2 = 1 card left. The next price is 300,
        // which cannot be paid, so the button is no longer interactable.
        Assert.Equal(50, player.inventory.gold);
        Assert.Equal(1, player.GetCountCardsForTank("t1"));
        Assert.Equal("300", garage.buttonUpgrade.textUpgradePrice.text);
        Assert.False(button.interactable);
    }

    [Fact]
    public void BuyUnlocksWithCardsOrGems()
    {
        player.garage.selectedGarageTankId = "t2";
        // t2 has 4 of its 10 cards and 59 gems, one short of the 60 price shown.
        player.IncCountCards("t2", 4);
        player.IncGems(59);
        Garage garage = GarageScreen();
        Assert.False(garage.buttonBuy.GetComponent<Button>().interactable);
        Assert.Equal("60", garage.buttonBuy.textBuyPrice.text);

        player.IncGems(1);
        // RefreshGarage lets the buy button see the added gem before it is clicked.
        player.RefreshGarage();
        garage.buttonBuy.Click();
        Assert.Equal(1, player.GetTankData("t2").level);
        // Buying with gems spends all 60 and also uses up the 4 cards already held.
        Assert.Equal(0, player.inventory.gems);
        Assert.Equal(0, player.GetCountCardsForTank("t2"));
        Assert.True(garage.buttonUpgrade.gameObject.activeSelf);
    }

    [Fact]
    public void BuyWithEnoughCardsSpendsOnlyThePrice()
    {
        player.garage.selectedGarageTankId = "t3";
        // 20 cards cover the 15 needed, so the unlock text shows. Buying leaves 20 - 15 = 5 cards.
        player.IncCountCards("t3", 20);
        Garage garage = GarageScreen();
        Assert.True(garage.buttonBuy.textUnlock.gameObject.activeSelf);

        garage.buttonBuy.Click();
        Assert.Equal(1, player.GetTankData("t3").level);
        Assert.Equal(5, player.GetCountCardsForTank("t3"));
    }

    [Fact]
    public void PassiveSkillCellShowsItsSkill()
    {
        Garage garage = GarageScreen();
        Assert.False(garage.skillView.activeSelf);
        garage.skillsContent.GetComponentInChildren<ButtonPassiveSkillCell>().Click();
        Assert.True(garage.skillView.activeSelf);
        Assert.Same(skill.icon, garage.imageSkill.sprite);
    }

    [Fact]
    public void FreeChestOpensWhenDueAndRestarts()
    {
        MainMenu(m => m.chestLoot = Loot(TypeChest.Hours4));
        // The stored gift time is one second in the past, so the chest is due and shows the open
        // prompt.
        PlayerPrefs.SetInt("SmallChestTimeToGift", FreeChestWithTimer.GetCurrentTime() - 1);
        FreeChestWithTimer chest = Make<FreeChestWithTimer>("SmallChest", c => c.nameChest = "SmallChest");
        Engine.Step();
        Assert.Equal("click to\nopen chest", chest.textTimer.text);

        chest.Click();
        Assert.Equal(50, player.inventory.gold);
        // Opening sets the next gift 4 hours ahead, counted in seconds, with 2 s of slack for time
        // passing during the test.
        Assert.InRange(PlayerPrefs.GetInt("SmallChestTimeToGift") - FreeChestWithTimer.GetCurrentTime(), 4 * 3600 - 2, 4 * 3600);
        Engine.Run(1.1f);
        // After a second the countdown reads close to four hours: the pattern accepts 03:5x:xx and
        // 04:0x:xx.
        Assert.Matches(@"^0[34]:[05]\d:\d\d$", chest.textTimer.text);
        chest.Click();
        // A click before the chest is due again adds no gold.
        Assert.Equal(50, player.inventory.gold);
    }

    [Fact]
    public void ChestLootCreditsAndLaysOutLoot()
    {
        loot.chancePercentage = 100;
        // A 100% chance with fixed gems and 5 cards over two guaranteed rarities fixes the totals:
        // 50 gold, 3 gems and 5 cards spread over t1 and t2.
        loot.minGems = loot.maxGems = 3;
        loot.countCard = 5;
        loot.countGuaranteedCardTypes = 2;
        loot.guaranteedRarityCards.AddRange(new[] { Rarity.Common, Rarity.Rare });
        loot.weightCommon = loot.weightRare = 1;
        ChestLoot chestLoot = Loot(TypeChest.Drop);
        chestLoot.RefreshGenerateLoot();
        Assert.Equal(new[] { 50, 3, 5 }, new[] { player.inventory.gold, player.inventory.gems, player.GetCountCardsForTank("t1") + player.GetCountCardsForTank("t2") });
        // How the 5 cards split is not fixed, but both tanks get cards, t2 at least 2.
        Assert.True(player.GetCountCardsForTank("t1") >= 1 && player.GetCountCardsForTank("t2") > 1);

        LootFromChestCell[] cells = chestLoot.scrollRect.content.GetComponentsInChildren<LootFromChestCell>();
        // Four cells are laid out in rows of three, 130 apart, and the fourth wraps to x -130, 220
        // lower. The first cell shows the 50 gold.
        Assert.Equal(4, cells.Length);
        Func<int, Vector2> at = i => ((RectTransform)cells[i].transform).anchoredPosition;
        Assert.Equal(new[] { -130f, 0f, 130f, -130f }, Array.ConvertAll(new[] { 0, 1, 2, 3 }, i => at(i).x));
        Assert.Equal(at(0).y - 220f, at(3).y);
        Assert.Equal("50", cells[0].textCount.text);

        // Doubling the gold grants it again: 50 becomes 100.
        chestLoot.DoubleLoot("gold");
        Assert.Equal(100, player.inventory.gold);
    }

    [Fact]
    public void InventoryChestCellOpensOneChest()
    {
        // Adds 2 Drop chests with level index 0, plus an active Speed booster.
        player.AddChestToInventory(TypeChest.Drop, 2, 0);
        player.ActivateBooster(BoosterType.Speed);
        Inventory inventory = Make<Inventory>("Inventory", i =>
        {
            i.prefabCell = Prefab<ButtonInventoryCell>("Cell");
            i.spriteBoosters = new[] { new Sprite(), new Sprite(), new Sprite() };
            i.chestLoot = Loot(TypeChest.Drop);
        });
        Engine.Step();
        ButtonInventoryCell[] cells = All<ButtonInventoryCell>();
        Assert.Equal(new[] { ButtonInventoryCell.TYPE.Chest, ButtonInventoryCell.TYPE.Booster }, Array.ConvertAll(cells, c => c.type));
        // Level index 0 is shown as Level 1.
        Assert.Equal("Level 1", cells[0].textLevel.text);
        // The Speed booster takes the third sprite, index 2.
        Assert.Same(inventory.spriteBoosters[2], cells[1].imageIcon.sprite);

        cells[0].Click();
        Assert.True(inventory.chestLoot.gameObject.activeSelf);
        Assert.Equal(50, player.inventory.gold);
        // Opening one chest shows the loot panel, credits 50 gold and leaves 1 chest.
        Assert.Equal("1", cells[0].textCount.text);
        cells[0].Click();
        Engine.Step();
        Assert.Equal(100, player.inventory.gold);
        Assert.Empty(player.inventory.chests);
        // Opening the last chest removes the entry, and after a step only the booster cell
        // remains.
        Assert.Equal(ButtonInventoryCell.TYPE.Booster, Assert.Single(All<ButtonInventoryCell>()).type);
    }

    [Fact]
    public void BadgesShowUpgradeAndInventory()
    {
        player.IncGold(100);
        // 100 gold and 2 cards exactly meet the first upgrade price, so the upgrade badge shows.
        // The inventory badge counts 2.
        player.IncCountCards("t1", 2);
        player.AddChestToInventory(TypeChest.Drop, 1, 0);
        player.AddChestToInventory(TypeChest.Drop, 1, 1);
        AvailableSomething upgrade = Make<AvailableSomething>("UpgradeBadge", a => a.checkUpgradeTank = true);
        AvailableSomething inventory = Make<AvailableSomething>("InventoryBadge", a => a.checkInventory = true);
        Engine.Step();
        Assert.True(upgrade.viewAvailableUpgradeTank.activeSelf);
        Assert.True(inventory.viewAvailableInventory.activeSelf);
        Assert.Equal("2", inventory.textInventoryCount.text);

        player.IncGold(-1);
        // One gold less drops below 100, and Refresh hides the badge.
        upgrade.Refresh();
        Assert.False(upgrade.viewAvailableUpgradeTank.activeSelf);
    }

    [Fact]
    public void RewardedBoosterOnlyForAFinishedAd()
    {
        ButtonRewardedBooster button = Make<ButtonRewardedBooster>("Booster", Clickable);
        // Availability is set before each GetBooster. Only the complete result grants a booster:
        // here the Damage booster, after which the button is disabled.
        HZIncentivizedAd.SetAvailableForTest(true);
        button.GetBooster();
        HZIncentivizedAd.FinishForTest("incentivized_result_incomplete");
        Assert.Empty(player.inventory.boosters);

        HZIncentivizedAd.SetAvailableForTest(true);
        button.GetBooster();
        HZIncentivizedAd.FinishForTest("incentivized_result_complete");
        Assert.Equal(BoosterType.Damage, Assert.Single(player.inventory.boosters));
        Assert.False(button.GetComponent<Button>().interactable);
    }
}
