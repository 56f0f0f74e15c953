/*
 * Tests achievement progress, XP levels, gold, saving and the profile and notice UI by starting
 * the Game scene, driving AchievementsManager and AchievementsUI directly, and asserting on the
 * state that results. Each test begins with Start, which loads the scene and runs one frame before
 * anything else is called. The assembly-level attribute turns off parallel runs for every test
 * class. This matters because the manager, the UI instance, Time.timeScale and Screen size are
 * static and shared. Panel finds a panel by achievement id inside a ProfileWindow, so other
 * AchievementPanels, such as the notification, cannot match.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Jobs 1 to 10 of JOBS.md, each through the round scene as the example builds it.
/// </summary>
public class AchievementTests
{
    /// <summary>
    /// Loads the scene and runs one frame, so the scene's components have had a frame before the
    /// test reads or changes them.
    /// </summary>
    static void Start()
    {
        Scenes.Start("Game");
        Host.Frame();
    }

    static AchievementPanel Panel(string id)
    {
        // Single throws unless exactly one panel matches, so a duplicate panel for an id fails the
        // test as well as a missing one.
        return Object.FindObjectsOfType<AchievementPanel>().Single(p => p.achievement != null && p.achievement.id == id && p.GetComponentInParent<ProfileWindow>() != null);
    }

    [Fact]
    public void LoadsTheShippedAchievementsAndLevelCurve()
    {
        Start();
        // The shipped list has six entries, ids 1 to 5 and 9, in that order. The level curve is
        // sampled at four indexes: level 0 needs 0 XP, 1 needs 10, 3 needs 90, and 98 needs 96040.
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "9" }, AchievementsManager.achs.Select(a => a.id));
        Assert.Equal(new[] { 0, 10, 90, 96040 }, new[] { 0, 1, 3, 98 }.Select(i => AchievementsManager.PlayerLevels[i]));
    }

    [Fact]
    public void ProgressUnlocksOnceAndUnknownIdsAreLogged()
    {
        Start();
        List<string> unlocked = new List<string>();
        AchievementsManager.OnUnlock += a => unlocked.Add(a.id);
        // Nine of the ten points grant no XP. The tenth unlocks achievement 4 and grants its 100
        // XP. An eleventh point neither fires OnUnlock again nor pushes progress past 10.
        AchievementsManager.AddProgress("4", 9);
        Assert.Equal(9, AchievementsManager.GetAchievementByID("4").CurrentProgress);
        Assert.Equal(0, AchievementsManager.CurrentXP);
        AchievementsManager.AddProgress("4", 1);
        AchievementsManager.AddProgress("4", 1);
        Assert.Equal(new[] { "4" }, unlocked);
        Assert.Equal(10, AchievementsManager.GetAchievementByID("4").CurrentProgress);
        Assert.Equal(100, AchievementsManager.CurrentXP);
        // An unknown id does not throw; the manager logs the not-found message instead.
        AchievementsManager.AddProgress("no such id", 1);
        Assert.Contains("Achievement with given id not found.", Host.Logged);
    }

    [Fact]
    public void XPRaisesSeveralLevelsAtOnceAndStopsAtTheTop()
    {
        Start();
        List<int> levels = new List<int>();
        AchievementsManager.OnLevelUp += levels.Add;
        // A single grant of 95 passes the thresholds 10 and 90 from the curve, so OnLevelUp fires
        // once for each of levels 1, 2 and 3, not once per call.
        AchievementsManager.AddXP(95);
        Assert.Equal(new[] { 1, 2, 3 }, levels);
        Assert.Equal(160, AchievementsManager.XPToNextLevel);
        // A huge grant stops at level 98 with XP held at the top of the curve, 96040. A further 5
        // XP after the top changes neither value.
        AchievementsManager.AddXP(1000000);
        AchievementsManager.AddXP(5);
        Assert.Equal(98, AchievementsManager.CurrentLvl);
        Assert.Equal(96040, AchievementsManager.CurrentXP);
    }

    [Fact]
    public void GoldIsSpentOnlyWhenThereIsEnough()
    {
        Start();
        AchievementsManager.AddGold(50);
        AchievementsManager.RemoveGold(20);
        // 50 - 20 leaves 30, and removing 31 from 30 is refused instead of going below zero.
        AchievementsManager.RemoveGold(31);
        Assert.Equal(30, AchievementsManager.CurrentGold);
    }

    [Fact]
    public void LevelledAchievementsFollowTheirLevel()
    {
        Start();
        Achievement table = AchievementsManager.GetAchievementByID("2");
        Achievement curve = AchievementsManager.GetAchievementByID("3");
        // Achievement 2 reads its values from its level table: 2 fish, 10 gold and 20 XP at the
        // first level. Achievement 3 computes 1, 15 and 15 for its first level.
        Assert.Equal(new[] { 2, 10, 20 }, new[] { table.MaxProgress, table.RewardedGold, table.RewardedXP });
        Assert.Equal(new[] { 1, 15, 15 }, new[] { curve.MaxProgress, curve.RewardedGold, curve.RewardedXP });
        table.NextLevel();
        curve.NextLevel();
        curve.NextLevel();
        Assert.Equal("Catch 5 fish", table.Description);
        // After two NextLevel calls the computed entry gives 9, 45 and 45. Its gold and XP are
        // three times the first level's 15.
        Assert.Equal(new[] { 9, 45, 45 }, new[] { curve.MaxProgress, curve.RewardedGold, curve.RewardedXP });
        table.NextLevel();
        table.NextLevel();
        // A third NextLevel steps past the last of the table's three levels. The entry is then
        // unlocked, with no gold left to award.
        Assert.True(table.Unlocked);
        Assert.Equal(0, table.RewardedGold);
        Achievement shifted = new Achievement { id = "shifted", repeated = true, calculatingMethod = Achievement.CalculatingMethod.FUNCTION,
            progressAMod = 2, progressBMod = 3, progressCMod = 4, progressZMod = 1, progressPow = 2 };
        // The object is built from scratch, so the expected value 2 * 2 * 2 + 3 + 4 = 15 tests the
        // FUNCTION formula apart from the shipped data.
        Assert.Equal(2 * 2 * 2 + 3 + 4, shifted.MaxProgress);
    }

    [Fact]
    public void AnEditedListIsSavedAndReadBack()
    {
        Start();
        // Achievement 5 is deleted and a new entry, whose id is the literal "id", is added and
        // renamed. The list is saved and the in-memory copy cleared before LoadAchievements runs.
        // So the order, the new name, achievement 2's three table levels and the level curve must
        // all come back from the save.
        AchievementsManager.DeleteAchievement(AchievementsManager.GetAchievementByID("5"));
        AchievementsManager.AddAchievement();
        AchievementsManager.achs.Last().name = "Deep diver";
        AchievementsManager.Save();
        AchievementsManager.achs.Clear();
        AchievementsManager.LoadAchievements();
        Assert.Equal(new[] { "1", "2", "3", "4", "9", "id" }, AchievementsManager.achs.Select(a => a.id));
        Assert.Equal("Deep diver", AchievementsManager.achs.Last().name);
        Assert.Equal(3, AchievementsManager.GetAchievementByID("2").achLevels.Count);
        Assert.Equal(90, AchievementsManager.PlayerLevels[3]);
    }

    [Fact]
    public void ProfileWindowPausesTimeAndShowsEveryAchievement()
    {
        // The portrait size is set only while the scene starts and is restored right after. The
        // vertical window is still the one shown later, after the size is back to landscape.
        Screen.width = 720;
        Screen.height = 1280;
        try
        {
            Start();
        }
        finally
        {
            Screen.width = 1280;
            Screen.height = 720;
        }
        AchievementsManager.AddProgress("1", 1);
        AchievementsManager.AddProgress("2", 1);
        AchievementsManager.AddGold(7);
        // The window sets timeScale to 0 while open. Escape must restore the 0.5 set here, not 1.
        Time.timeScale = 0.5f;
        AchievementsUI.Instance.ShowProfileWindow();
        ProfileWindow window = AchievementsUI.Instance.profileWindowVertical;
        Assert.True(window.gameObject.activeSelf);
        Assert.False(AchievementsUI.Instance.profileWindowHorizontal.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(6, Object.FindObjectsOfType<AchievementPanel>().Count(p => p.GetComponentInParent<ProfileWindow>() == window));
        AchievementPanel angler = Panel("2");
        Assert.Equal(new[] { "Angler", "Catch 2 fish" }, new[] { angler.nameField.text, angler.descriptionField.text });
        // Achievement 2 needs 2 catches, so one point fills half its bar.
        Assert.Equal(0.5f, angler.progressImage.fillAmount);
        Assert.Equal(angler.lockedColor, angler.GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(angler.unlockedColor, Panel("1").GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(new[] { "2", "10 / 40", "17" }, new[] { window.playerLvlField.text, window.playerXPField.text, window.playerGoldField.text });
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(0.5f, Time.timeScale);
    }

    [Fact]
    public void ClaimingCreditsGoldOnceAndAdvancesRepeatables()
    {
        Start();
        AchievementsManager.AddProgress("1", 1);
        AchievementsManager.AddProgress("3", 1);
        // A MANUAL table that is not repeated pays its fixed gold once.
        Achievement fixedGold = AchievementsManager.GetAchievementByID("2");
        fixedGold.repeated = false;
        fixedGold.rewardedGold = 7;
        AchievementsManager.AddProgress("2", 1);
        AchievementsUI.Instance.ShowProfileWindow();
        int gold = AchievementsManager.CurrentGold;
        foreach (string id in new[] { "1", "2", "3" })
        {
            Assert.True(Panel(id).rewardButton.gameObject.activeSelf);
            // Buttons are clicked through onClick, so each claim runs whatever listener the panel
            // registered.
            Panel(id).rewardButton.onClick.Invoke();
        }
        // Claims pay 5 for achievement 1, the fixed 7 for the altered 2, and 15 for 3. Achievement
        // 3 is repeated, so its claim moves it to level 1 with a 4-fish description, and its
        // button hides until that level is reached.
        Assert.Equal(gold + 5 + 7 + 15, AchievementsManager.CurrentGold);
        Assert.False(Panel("1").rewardButton.gameObject.activeSelf);
        Assert.False(Panel("2").rewardButton.gameObject.activeSelf);
        Assert.Equal(1, AchievementsManager.GetAchievementByID("3").currentLevel);
        Assert.Equal("Catch 4 fish", Panel("3").descriptionField.text);
        Assert.False(Panel("3").rewardButton.gameObject.activeSelf);
    }

    [Fact]
    public void NoticeShowsForThreeSecondsOfRealTimeWhilePaused()
    {
        Start();
        AchievementsManager.AddXP(40);
        AchievementsManager.AddProgress("1", 1);
        AchievementPanel notice = AchievementsUI.Instance.notification;
        Assert.True(notice.gameObject.activeSelf);
        Assert.Equal("First catch", notice.nameField.text);
        // The first notice shows the achievement's gold reward, +5, on its button text.
        Assert.Equal("+5", notice.rewardButton.GetComponentInChildren<UnityEngine.UI.Text>().text);
        // With timeScale at 0 the level-up notice still closes: shown after 145 frames, hidden 10
        // frames later.
        Time.timeScale = 0;
        AchievementsManager.AddXP(50);
        Assert.Equal(new[] { "Level Up!", "Your level now is: 4" }, new[] { notice.nameField.text, notice.descriptionField.text });
        // A level-up notice hides the claim button, since there is nothing to claim.
        Assert.False(notice.rewardButton.gameObject.activeSelf);
        Host.Frames(145);
        Assert.True(notice.gameObject.activeSelf);
        Host.Frames(10);
        Assert.False(notice.gameObject.activeSelf);
        // The reused notice claims only the achievement it shows.
        AchievementsManager.AddProgress("9", 1);
        int gold = AchievementsManager.CurrentGold;
        notice.rewardButton.onClick.Invoke();
        Assert.Equal(gold + 20, AchievementsManager.CurrentGold);
        Assert.False(AchievementsManager.GetAchievementByID("1").rewardReceived);
    }

    [Fact]
    public void DebugOverlayAddsProgressXPAndGold()
    {
        Start();
        Assert.Contains("Achievements Debug Mode", Host.Gui);
        // The debug overlay's buttons run down from y 50, 30 pixels apart, so y 141 hits index 3.
        // That is achievement 4 in the list 1, 2, 3, 4, 5, 9.
        Host.ClickGUI(1, 50 + 30 * 3 + 1);
        Host.Frame();
        Assert.Equal(1, AchievementsManager.GetAchievementByID("4").CurrentProgress);
        // The top-right button adds 10000 XP, and the one 50 pixels below it adds 10000 gold.
        Host.ClickGUI(Screen.width - 1, 1);
        Host.Frame();
        Assert.Equal(10000, AchievementsManager.CurrentXP);
        int gold = AchievementsManager.CurrentGold;
        Host.ClickGUI(Screen.width - 1, 51);
        Host.Frame();
        Assert.Equal(gold + 10000, AchievementsManager.CurrentGold);
    }
}
