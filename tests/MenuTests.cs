/*
 * Drives the example's menu through Menu.Open and Menu.Click, as the example host does, and checks
 * the texts, visibility, outline colours, fill amounts and PlayerPrefs keys that the scripts leave
 * behind. Saved progress is seeded with PlayerPrefs setters before Open, so the scripts read it as
 * they wake. Engine and PlayerPrefs hold static state shared by every test, which is why the
 * assembly turns off parallel runs and each test begins with Engine.Reset. Objects are looked up
 * by the names LayOut, Wire and Row give them, such as Mission1.ClaimBtn or
 * CharacterView.cards9.Lock.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, with no objects and nothing saved, lays the menu out with the
/// example's own layout and sends frames and clicks as the example does.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test. It leaves
    /// an empty, non-null prefs dictionary, so the PlayerPrefs file on disk is never read during
    /// the tests.
    /// </summary>
    public MenuTests() => Engine.Reset();

    static GameObject Find(string name) => Menu.Find(name);
    static string Text(string name) => Find(name).GetComponent<Text>().text;
    static bool Shown(string name) => Find(name).activeSelf;
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    /// <summary>
    /// A local timestamp the given number of hours before now, in the yyyy/MM/dd HH:mm:ss form that
    /// is stored under lastRewardTime.
    /// </summary>
    static string Ago(double hours) => DateTime.Now.AddHours(-hours).ToString("yyyy/MM/dd HH:mm:ss");

    [Fact]
    public void Mission_ShowsClampedProgressAndIsClaimedForGood()
    {
        // Nine kills against a maximum of 5, so the progress reads 5 / 5 and the fill is capped at
        // 1.
        PlayerPrefs.SetInt("已击杀0", 9);
        Menu.Open();
        Menu.Click("AchievementNotification OpenAchievemnts");
        // The click already ran one second; this adds 75 more frames before the mission texts are
        // read.
        Menu.Click("wait 1.5");
        Assert.Equal("任务 # 1", Text("Mission1.MissionNumberText"));
        Assert.Equal("击杀 5 骑士s 在对局中", Text("Mission1.MissionObjectiveText"));
        Assert.Equal("5 / 5", Text("Mission1.RemainingText"));
        Assert.Equal("现金", Text("Mission1.rewardnameText"));
        Assert.Equal("money", Get<Image>("Mission1.rewardImage").sprite.name);
        Assert.Equal("+500", Text("Mission1.RewardText"));
        Assert.Equal(1f, Get<Image>("Mission1.FillBar").fillAmount);
        Assert.Equal(Color.yellow, Get<Outline>("Mission1").effectColor);
        Assert.True(Get<Button>("Mission1.ClaimBtn").interactable);

        // Claiming pays 500 coins and records Achievement0 as 1; the tick then replaces the claim
        // button.
        Menu.Click("Mission1 Claim");
        Assert.Equal(500, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Achievement0"));
        Assert.True(Shown("Mission1.tick"));
        Assert.False(Shown("Mission1.ClaimBtn"));
    }

    [Fact]
    public void Mission_InProgressOrClaimedCannotBeClaimed()
    {
        // One of three spawns is done, and Achievement2 marks Mission3 as already claimed.
        PlayerPrefs.SetInt("已生成1", 1);
        PlayerPrefs.SetInt("Achievement2", 1);
        Menu.Open();
        Menu.Click("AchievementBox SetActive true");
        Assert.Equal("生成 3 弓手s 在对局中", Text("Mission2.MissionObjectiveText"));
        Assert.Equal("1 / 3", Text("Mission2.RemainingText"));
        Assert.Equal(Color.white, Get<Outline>("Mission2").effectColor);
        Assert.True(Shown("Mission2.ClaimBtn"));
        Assert.False(Get<Button>("Mission2.ClaimBtn").interactable);
        Assert.Equal("获胜 1 对局", Text("Mission3.MissionObjectiveText"));
        Assert.True(Shown("Mission3.tick"));
        Assert.False(Shown("Mission3.ClaimBtn"));
    }

    [Fact]
    public void RewardBox_GrantsXpAndCardsEachTimeItOpens()
    {
        PlayerPrefs.SetInt("已生成1", 3);
        PlayerPrefs.SetInt("胜利", 1);
        Menu.Open();
        Menu.Click("AchievementNotification OpenAchievemnts");
        Menu.Click("Mission2 Claim");
        Assert.Equal(100, PlayerPrefs.GetInt("Xp"));
        // Closing the box is needed for the next claim to reopen it, because the grant runs only
        // in OnEnable.
        Menu.Click("RewardBox Ok");
        Menu.Click("Mission3 Claim");
        // CardsFound8 counts from a default of 1, so 1 plus the mission's 2 cards gives 3.
        Assert.Equal(3, PlayerPrefs.GetInt("CardsFound8"));
        Assert.Equal("+2 巨龙", Text("RewardBox.RewardText"));
    }

    [Fact]
    public void Notification_CountsClaimedMissionsAndOpensTheBox()
    {
        PlayerPrefs.SetInt("Achievement0", 1);
        PlayerPrefs.SetInt("Achievement2", 1);
        Menu.Open();
        // Two claimed keys, Achievement0 and Achievement2, out of TotalAchievements 3.
        Assert.Equal("2 / 3", Text("AchievementNotification.notificationText"));
        Menu.Click("AchievementNotification OpenAchievemnts");
        Assert.True(Shown("AchievementBox"));
    }

    [Fact]
    public void Music_PlaysThemeAtTheCameraAndSwitches()
    {
        var console = Console.Out;
        var heard = new StringWriter();
        // Captures everything printed; the finally restores the real console even when a click
        // throws.
        Console.SetOut(heard);
        try
        {
            Menu.Open();
            Menu.Click("BGM BtnClickSFX");
            Menu.Click("BGM BtnClickSFX2");
            Menu.Click("BGM playGameOverMusic");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal(new[] { "♪ theme", "♪ click", "♪ click2", "♪ gameover" }, heard.ToString().Split('\n').Where(l => l.StartsWith("♪")));
        Assert.Equal("gameover", Get<AudioSource>("BGM").clip.name);
        Assert.Equal(Find("Camera").transform.position, Find("BGM").transform.position);
    }

    [Fact]
    public void CharacterBtn_ShowsItsStats()
    {
        Menu.Open();
        Assert.Equal("1", Text("CharacterBtn.LevelText"));
        Assert.Equal("10", Text("CharacterBtn.PriceText"));
        Assert.Equal("10", Text("CharacterBtn.PriceText2"));
        Assert.Equal("avatar2", Get<Image>("CharacterBtn.avatar").sprite.name);
        Assert.Equal("法师", Text("CharacterBtn.NameText"));
        // These match roster id 2 as derived in LayOut: 700 health, range 5, speed 2, damage 40.
        Assert.Equal("700", Text("CharacterBtn.HealthText"));
        Assert.Equal("5", Text("CharacterBtn.RangeText"));
        Assert.Equal("2", Text("CharacterBtn.SpeedText"));
        Assert.Equal("40", Text("CharacterBtn.DmgText"));
    }

    [Fact]
    public void CharacterView_ShowsTheFirstCardAndBrowses()
    {
        Menu.Open();
        Assert.Equal("骑士", Text("CharacterView.CardNameText"));
        Assert.Equal("1/2", Text("CharacterView.RemainingCardsText"));
        Assert.Equal("0", Text("CharacterView.coinText"));
        Assert.True(Shown("CharacterView.Characters0"));
        Assert.False(Shown("CharacterView.Hint"));

        Menu.Click("CharacterView NextCard");
        Assert.Equal("弓手", Text("CharacterView.CardNameText"));
        Assert.Equal("550", Text("CharacterView.HealthText"));
        // Id 1 has 550 health, shown as a fraction of 2000.
        Assert.Equal(550 / 2000f, Get<Image>("CharacterView.HealthFillBar").fillAmount);
        Assert.Equal("3", Text("CharacterView.CostText"));
        Assert.Equal(0.1f, Get<Scrollbar>("CharacterView.sc").value);
        Assert.Equal(Color.yellow, Get<Outline>("CharacterView.cards1").effectColor);
        Assert.Equal(Color.cyan, Get<Outline>("CharacterView.cards0").effectColor);
        Assert.False(Shown("CharacterView.Characters0"));
        Assert.True(Shown("CharacterView.Characters1"));
    }

    [Fact]
    public void CharacterView_StopsAtTheEndsSellsOnlyIdsAbove7AndHintsWhenEnough()
    {
        // Two cards found of id 0 is enough for the hint to show at start; PreCard at the first
        // card stays on it.
        PlayerPrefs.SetInt("CardsFound0", 2);
        Menu.Open();
        Assert.True(Shown("CharacterView.Hint"));
        Menu.Click("CharacterView PreCard");
        Assert.Equal("骑士", Text("CharacterView.CardNameText"));

        // Id 7 is the last one open from the start, so it shows no lock and no buy button.
        Menu.Click("CharacterView ShowInfo 7");
        Assert.False(Shown("CharacterView.BuyBtn"));
        Assert.False(Shown("CharacterView.cards7.Lock"));
        Menu.Click("CharacterView ShowInfo 9");
        // Id 9 is the last card, so NextCard stays on it.
        Menu.Click("CharacterView NextCard");
        Assert.Equal("魔像", Text("CharacterView.CardNameText"));
        Assert.True(Shown("CharacterView.cards9.Lock"));
        Assert.True(Shown("CharacterView.BuyBtn"));
        Assert.Equal("2400", Text("CharacterView.priceText"));
    }

    [Fact]
    public void CharacterView_UnLockSpendsCoinsOnlyWhenEnough()
    {
        Menu.Open();
        Menu.Click("CharacterView ShowInfo 8");
        // With no coins the purchase is refused and nothing is saved. With 2500 coins, buying id 8
        // leaves 500 and writes uCard8.
        Menu.Click("CharacterView UnLock");
        Assert.True(Shown("CharacterView.InsufficentCoins"));
        Assert.False(PlayerPrefs.HasKey("uCard8"));

        PlayerPrefs.SetInt("Coins", 2500);
        Menu.Click("CharacterView UnLock");
        Assert.Equal(500, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("uCard8"));
        Assert.True(Shown("CharacterView.CardUnlocked"));
        Assert.False(Shown("CharacterView.cards8.Lock"));
        Assert.False(Shown("CharacterView.BuyBtn"));
    }

    [Fact]
    public void Back_LoadsTheMenuAgainKeepingTheFirstRosterAndTheNewestMusic()
    {
        Menu.Open();
        var roster = GameCharacters.instance;
        var music = BGM.instance;
        var view = Get<CharacterView>("CharacterView");
        // Called directly rather than through Click, so no frame has run yet and only the loading
        // panel has changed.
        view.Back();
        Assert.True(view.Loading.activeSelf);

        // The queued load runs at the end of the first of these frames. The old view is then
        // destroyed and tests false, while the first roster survives as the only one.
        Engine.Run(1);
        Assert.False(view);
        Assert.NotSame(view, Get<CharacterView>("CharacterView"));
        Assert.Same(roster, GameCharacters.instance);
        Assert.Single(Engine.objects, g => g.GetComponent<GameCharacters>() != null);
        Assert.False(music);
        Assert.True(BGM.instance);
    }

    [Fact]
    public void DailyReward_FirstDayClaimedThenCountsDown()
    {
        Menu.Open();
        Assert.Equal("第 1天", Text("Day1.dayText"));
        Assert.Equal("+100", Text("Day1.rewardText"));
        Assert.Equal("cash", Get<Image>("Day1.avatarImg").sprite.name);
        Assert.Equal("avatar1", Get<Image>("Day2.avatarImg").sprite.name);
        Assert.Equal(Color.yellow, Get<Outline>("Day1").effectColor);
        Assert.True(Shown("DailyRewardManager.ClaimBtn"));
        Assert.False(Shown("DailyRewardManager.reaminigTime"));

        Menu.Click("DailyRewardManager Claim");
        Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
        Assert.True(Shown("Day1.tickmark"));
        Assert.False(Shown("DailyRewardManager.ClaimBtn"));
        Assert.True(Shown("DailyRewardManager.reaminigTime"));
        // Just claimed with about a second gone, so the countdown shows 23 h 59 min and a number
        // of seconds in the fifties.
        Assert.Matches("^23 时 59 分 5[0-9] 秒 $", Text("DailyRewardManager.TimeRemainingText"));
    }

    /// <summary>
    /// From slot 2 claimed 36 h ago the next day, Day 4, opens. From slot 6, the last, it wraps to
    /// Day 1. After 72 h, at least 48, the streak resets lastReward to -1 and Day 1 opens.
    /// </summary>
    [Theory]
    [InlineData(2, 36, 4)]
    [InlineData(6, 36, 1)]
    [InlineData(3, 72, 1)]
    public void DailyReward_OpensTheDayThatTheTimeSinceTheLastClaimGives(int lastReward, double hoursAgo, int day)
    {
        PlayerPrefs.SetInt("lastReward", lastReward);
        PlayerPrefs.SetString("lastRewardTime", Ago(hoursAgo));
        Menu.Open();
        Assert.Equal(Color.yellow, Get<Outline>("Day" + day).effectColor);
        Assert.True(Shown("DailyRewardManager.ClaimBtn"));
        Assert.Equal(hoursAgo >= 48 ? -1 : lastReward, PlayerPrefs.GetInt("lastReward"));
    }

    [Fact]
    public void DailyReward_FreeAdRewardGrantsTheSlotGiven()
    {
        PlayerPrefs.SetInt("lastReward", 0);
        PlayerPrefs.SetString("lastRewardTime", Ago(2));
        Menu.Open();
        // The ad stub rewards at once, so slot 3, one card of id 3, takes CardsFound3 from its
        // default of 1 to 2 and becomes the last reward.
        Menu.Click("DailyRewardManager ClaimFreeAdReward 3");
        Assert.Equal(2, PlayerPrefs.GetInt("CardsFound3"));
        Assert.Equal(3, PlayerPrefs.GetInt("lastReward"));
        Assert.True(Shown("Day4.tickmark"));
    }

    [Fact]
    public void Deck_ChangeThenSelectPutsTheCardIntoTheSlot()
    {
        Menu.Open();
        Assert.Equal("弓手", Get<Stats>("DeckManager.Deck_cards1").Name);
        Assert.Equal("3", Text("DeckManager.AvgCostText"));

        Menu.Click("DeckManager Change 1");
        Assert.Equal(Color.yellow, Get<Outline>("DeckManager.Deck_cards1").effectColor);
        // Only the select buttons of cards open on a fresh save appear, so id 7 shows and id 8
        // does not.
        Assert.True(Shown("DeckManager.selectBtns7"));
        Assert.False(Shown("DeckManager.selectBtns8"));

        Menu.Click("DeckManager Select 4");
        Assert.Equal("刺客", Get<Stats>("DeckManager.Deck_cards1").Name);
        Assert.Equal(4, PlayerPrefs.GetInt("DeckCard1"));
        Assert.Equal("4", Text("DeckManager.AvgCostText"));
    }

    [Fact]
    public void Deck_UsesTheSavedDeckAndIgnoresSelectBeforeChange()
    {
        PlayerPrefs.SetInt("DeckCard0", 9);
        Menu.Open();
        // Without a prior Change no slot is chosen, so Select saves nothing.
        Menu.Click("DeckManager Select 4");
        Assert.False(PlayerPrefs.HasKey("DeckCard1"));
        Assert.Equal("弓手", Get<Stats>("DeckManager.Deck_cards1").Name);

        // Hiding and showing the deck runs its OnEnable again, which reads the saved DeckCard0 of
        // 9.
        Menu.Click("DeckManager SetActive false");
        Menu.Click("DeckManager SetActive true");
        Assert.Equal("魔像", Get<Stats>("DeckManager.Deck_cards0").Name);
        Assert.Equal("4", Text("DeckManager.AvgCostText"));
    }

    [Fact]
    public void Tower_SinksAndIsRemovedLeavingItsSmoke()
    {
        Menu.Open();
        var tower = Find("Tower");
        // One second after layout the tower has sunk to between -3 and -2, and a smoke copy stands
        // at its starting position.
        Assert.InRange(tower.transform.position.y, -3f, -2f);
        Assert.Equal(new Vector3(5, 0, 0), Find("Smoke(Clone)").transform.position);
        Menu.Click("wait 8");
        Assert.False(tower);
        Assert.True(Find("Smoke(Clone)"));
    }

    [Fact]
    public void Video_UnlocksSlotsOneToEightOnly()
    {
        PlayerPrefs.SetInt("Ani5", 5);
        Menu.Open();
        Assert.False(Shown("UpdateAniManager.Lock4"));
        Assert.True(Get<Button>("UpdateAniManager.AniIntable4").interactable);
        var ani = Get<UpdateAniManager>("UpdateAniManager");
        // 9 is outside slots 1 to 8, so nothing unlocks and Lock0 stays shown.
        ani.ShowVideoBtn(9);
        Assert.True(Shown("UpdateAniManager.Lock0"));

        for (int n = 1; n <= 8; n++)
        {
            ani.ShowVideoBtn(n);
            Assert.Equal(n, PlayerPrefs.GetInt("Ani" + n));
            // Slot n unlocks card id n+7, so the eight slots cover ids 8 to 15 and never write id
            // 16.
            Assert.Equal(1, PlayerPrefs.GetInt("uCard" + (n + 7)));
            Assert.False(Shown("UpdateAniManager.Lock" + (n - 1)));
            Assert.True(Get<Button>("UpdateAniManager.AniIntable" + (n - 1)).interactable);
        }
        Assert.False(PlayerPrefs.HasKey("uCard16"));
    }

    [Fact]
    public void UnlockDisplay_HidesSavedUnlocksOnStart()
    {
        // Saved unlocks 1 and 3 hide Lock0 and Lock2 at start; Lock1 stays shown.
        PlayerPrefs.SetInt("Ani1", 1);
        PlayerPrefs.SetInt("Ani3", 3);
        Menu.Open();
        Assert.False(Shown("UpdateAniMManager.Lock0"));
        Assert.True(Shown("UpdateAniMManager.Lock1"));
        Assert.False(Shown("UpdateAniMManager.Lock2"));
        Assert.False(Shown("UpdateAniMManager.AniIntable"));
    }
}
