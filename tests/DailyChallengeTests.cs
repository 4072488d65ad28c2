/*
 * Tests the daily-challenge system through DailyChallengeManager and the save data it exposes.
 * Most tests swap in a pool of hand-built challenges with UsePool before StartMain. They then feed
 * stats with UpdateStat, or collect, reroll and refresh, and check progress, rewards and slot
 * contents. The restart and cohort tests start a new process with a different cohort list to check
 * that challenges persist and that they stay off outside the cohort.
 */
using System.IO;
using System.Linq;
using Alrenix.CarMerger;
using DailyChallenges;
using UnityEngine;
using Xunit;

public class DailyChallengeTests : GameTest
{
    /// <summary>
    /// This is read fresh on each use and is null when challenges are off, as the cohort test
    /// expects.
    /// </summary>
    static ChallengeSaveData Save => DailyChallengeManager.GetSaveData();

    /// <summary>
    /// StartsWith lets a name with placeholders be found by its first word, and Single throws
    /// unless exactly one active challenge matches, so each lookup also checks the draw.
    /// </summary>
    static ActiveChallenge Active(string name) => Save.activeChallenges.Single(a => a.challenge.challengeName.StartsWith(name));

    /// <summary>
    /// Each built challenge pays 10 currency and 2 points toward the main reward, and by default
    /// has a goal of 1 and the Fill type.
    /// </summary>
    static Challenge MakeChallenge(string name, StatOptions stat, double goal = 1, ChallengeData.ChallengeTypes type = ChallengeData.ChallengeTypes.Fill)
    {
        return new Challenge
        {
            challengeName = name,
            challengeDescription = name,
            statType = stat.ToString(),
            challengeType = type,
            goalData = new VariableData { statValue = goal },
            specificGoalData = new VariableData(),
            dailyReward = new DailyRewardData { generalRewardData = new GeneralRewardData { variableData = new VariableData { statValue = 10 }, rewardType = "CurrencyReward" } },
            mainRewardProgress = 2,
            unlockConditions = new UnlockCondition[0]
        };
    }

    static void UsePool(params Challenge[] challenges)
    {
        // Each challenge is turned into JSON and the array is written over ChallengeData.Instance,
        // so the test's challenges replace the pool before the scene starts.
        JsonUtility.FromJsonOverwrite("{\"challenges\":[" + string.Join(",", challenges.Select(c => JsonUtility.ToJson(c))) + "]}", ChallengeData.Instance);
    }

    static Challenge Unlocked(string name, ChallengeData.ConditionType condition, float value)
    {
        Challenge challenge = MakeChallenge(name, StatOptions.BuyCars);
        challenge.hasUnlockConditions = true;
        // The single condition compares the player level value with value, using the given
        // comparison.
        challenge.unlockConditions = new[] { new UnlockCondition { conditionType = "PlayerLevelValue", condition = condition, conditionValue = value } };
        return challenge;
    }

    [Fact]
    public void AFreshStartDrawsThreeChallengesThatTheTesterAdvancesAndCollects()
    {
        StartMain();
        ActiveChallenge[] active = Save.activeChallenges;
        Assert.Equal(3, active.Select(a => a.challenge.challengeName).Distinct().Count());
        // Watching ads unlocks past level 1.
        Assert.DoesNotContain(active, a => a.challenge.statType == "WatchAds");

        ActiveChallenge first = active[0];
        // The tester message whose stat matches the first challenge gives the key that raises that
        // stat, so pressing it advances the challenge.
        string key = scene.tester.messages.First(m => m.statType.ToString() == first.challenge.statType).keycode.ToString();
        Program.Input(key);
        Frames(1);
        Assert.True(first.challengeProgress > 0);
        // This allows at most 30 more presses and stops as soon as the challenge completes.
        for (int i = 0; i < 30 && !first.completed; i++)
        {
            Program.Input(key);
            Frames(1);
        }
        Assert.True(first.completed);

        // These totals are taken before collecting, so they hold what collecting should grant.
        double rewards = active.Where(a => a.completed).Sum(a => a.finalRewardValue);
        int progress = active.Where(a => a.completed).Sum(a => a.challenge.mainRewardProgress);
        Program.Input("CollectCompletedChallenges");
        Assert.True(first.collected);
        Assert.True(scene.game.CurrencyToAdd == (Value)rewards);
        Assert.Equal(progress, Save.mainRewardProgress);
    }

    [Fact]
    public void FillAddsTogglesKeepTheLatestSecondValuesMatchAndCompletionFiresOnce()
    {
        Challenge merge = MakeChallenge("Merge", StatOptions.MergeCars, 4);
        merge.hasSecondValue = true;
        merge.specificGoalData.statValue = 3;
        UsePool(MakeChallenge("Buy", StatOptions.BuyCars, 10), MakeChallenge("Level", StatOptions.ReachLevel, 5, ChallengeData.ChallengeTypes.Toggle), merge);
        StartMain();
        DailyChallengeManager.UpdateStat(StatOptions.BuyCars, 4);
        DailyChallengeManager.UpdateStat(StatOptions.BuyCars, 4);
        // Fill adds each update, so 4 + 4 gives 8.
        Assert.Equal(8, Active("Buy").challengeProgress);
        DailyChallengeManager.UpdateStat(StatOptions.ReachLevel, 3);
        DailyChallengeManager.UpdateStat(StatOptions.ReachLevel, 2);
        // Toggle keeps the latest value, so 3 and then 2 leaves 2.
        Assert.Equal(2, Active("Level").challengeProgress);

        int completions = 0;
        DailyChallengeManager.AddOnChallengeCompleteListener(() => completions++);
        DailyChallengeManager.UpdateStat(StatOptions.MergeCars, 4, 2);
        // A second value of 2 does not match the required 3, so nothing is added.
        Assert.Equal(0, Active("Merge").challengeProgress);
        DailyChallengeManager.UpdateStat(StatOptions.MergeCars, 4, 3);
        DailyChallengeManager.UpdateStat(StatOptions.MergeCars, 4, 3);
        // The first matching update adds 4 and meets the goal of 4, and the second finds the
        // challenge already completed, so the listener runs only once.
        Assert.True(Active("Merge").completed);
        Assert.Equal(1, completions);
        Assert.True(DailyChallengeManager.ChallengesCompleted());
    }

    [Fact]
    public void CollectGrantsOnceAndTheMainRewardCarriesItsSurplusToTheNextReward()
    {
        UsePool(MakeChallenge("Buy", StatOptions.BuyCars), MakeChallenge("Merge", StatOptions.MergeCars), MakeChallenge("Ads", StatOptions.WatchAds));
        StartMain();
        foreach (StatOptions stat in new[] { StatOptions.BuyCars, StatOptions.MergeCars })
        {
            DailyChallengeManager.UpdateStat(stat);
        }
        int buy = Active("Buy").challengeID;
        DailyChallengeManager.CollectDailyChallenge(buy);
        // The repeated collect grants nothing more: currency stays at 10 and progress stays at 2.
        DailyChallengeManager.CollectDailyChallenge(buy);
        Assert.True(scene.game.CurrencyToAdd == (Value)10);
        Assert.Equal(2, Save.mainRewardProgress);

        DailyChallengeManager.CollectDailyChallenge(Active("Merge").challengeID);
        // Collecting Merge adds its 10 and brings progress to 4. The expected 1020 and the
        // leftover 1 mean the first main reward paid 1000 and used 3 points, and the next one
        // needs 5 points for 5000.
        Assert.True(scene.game.CurrencyToAdd == (Value)1020);
        Assert.Equal(1, Save.mainRewardProgress);
        Assert.Equal(1, Save.mainRewardIndex);
        Assert.Equal(5, Save.currentReward.goal);
        Assert.Equal(5000, Save.mainRewardAmount);
    }

    [Fact]
    public void RerollsAndCooldownsReplaceChallengesByTheirRules()
    {
        UsePool(MakeChallenge("Buy", StatOptions.BuyCars), MakeChallenge("Merge", StatOptions.MergeCars), MakeChallenge("Ads", StatOptions.WatchAds), MakeChallenge("Level", StatOptions.ReachLevel));
        StartMain();
        ActiveChallenge[] slots = Save.activeChallenges;
        string[] drawn = slots.Select(a => a.challenge.challengeName).ToArray();
        DailyChallengeManager.UpdateStat((StatOptions)System.Enum.Parse(typeof(StatOptions), slots[0].challenge.statType));
        DailyChallengeManager.ReRollChallenge(0);
        Assert.Equal(1, DailyChallengeManager.GetAvailableRerolls());

        DailyChallengeManager.ReRollChallenge(1);
        Assert.Equal(0, DailyChallengeManager.GetAvailableRerolls());
        Assert.DoesNotContain(slots[1].challenge.challengeName, drawn);
        string rerolled = slots[2].challenge.challengeName;
        // With no rerolls left, this request leaves slot 2 unchanged.
        DailyChallengeManager.ReRollChallenge(2);
        Assert.Equal(rerolled, slots[2].challenge.challengeName);

        DailyChallengeManager.CollectDailyChallenge(0);
        DailyChallengeManager.UpdateDailyChallenges();
        Assert.True(slots[0].collected);
        // A collected slot refills about an hour later, and the range from 3590 to 3600 seconds
        // allows for time passing during the test.
        Assert.InRange(DailyChallengeManager.GetEarliestChallengeTime(), 3590, 3600);
        // Moving the reset time a minute into the past makes the next update refill the slot, here
        // with the challenge that was rerolled out of slot 1.
        slots[0].SetResetTime(System.DateTime.Now.AddMinutes(-1));
        DailyChallengeManager.UpdateDailyChallenges();
        Assert.False(slots[0].collected);
        Assert.Equal(drawn[1], slots[0].challenge.challengeName);

        // A last reroll time on the previous day gives back one reroll at the next update.
        Save.SetLastRerollTime(System.DateTime.Now.Date.AddDays(-1));
        DailyChallengeManager.UpdateDailyChallenges();
        Assert.Equal(1, DailyChallengeManager.GetAvailableRerolls());
    }

    [Fact]
    public void UnlockConditionsAreStrictAndVariableGoalsFollowTheirModifiers()
    {
        Challenge greater = Unlocked("GreaterThan4", ChallengeData.ConditionType.GreaterThan, 4);
        greater.goalData = new VariableData { goalType = ChallengeData.GoalType.Variable, variableGoalType = "PlayerLevelValue", variableModifier = 2, variableGoalModifierType = ChallengeData.ModifierType.Add };
        Challenge lesser = Unlocked("LesserThan6", ChallengeData.ConditionType.LesserThan, 6);
        lesser.goalData = new VariableData { goalType = ChallengeData.GoalType.Variable, variableGoalType = "PlayerLevelValue", variableModifier = 1, variableGoalModifierType = ChallengeData.ModifierType.Subtract };
        Challenge equals = Unlocked("Equals5 {X} of {Y}", ChallengeData.ConditionType.Equals, 5);
        equals.goalData = new VariableData { goalType = ChallengeData.GoalType.Variable, variableGoalType = "PlayerLevelValue", variableModifier = 150, variableGoalModifierType = ChallengeData.ModifierType.Percentage };
        equals.hasSecondValue = true;
        equals.specificGoalData.statValue = 3;
        UsePool(Unlocked("GreaterThan5", ChallengeData.ConditionType.GreaterThan, 5), greater, Unlocked("LesserThan5", ChallengeData.ConditionType.LesserThan, 5),
            lesser, Unlocked("Equals4", ChallengeData.ConditionType.Equals, 4), equals);
        // The expected goals (7 = 5 + 2, 4 = 5 - 1, 7.5 = 150% of 5) show that the player level
        // value is 5 with this setting. The conditions are strict, so GreaterThan5, LesserThan5
        // and Equals4 are left out, and exactly the other three fill the slots.
        StartMain(s => MainScene.Set(s.game, "highestCarLevelUnlock", 4));

        Assert.Equal(7, Active("GreaterThan4").finalChallengeGoal);
        Assert.Equal(4, Active("LesserThan6").finalChallengeGoal);
        // {X} becomes the goal, 7.5, and {Y} becomes the second value, 3.
        Assert.Equal("Equals5 7.5 of 3", Active("Equals5").GetChallengeName());
        // The description has no placeholders, so it comes back exactly as given.
        Assert.Equal("GreaterThan4", Active("GreaterThan4").GetChallengeDescription());
    }

    [Fact]
    public void ARestartLoadsTheSameChallenges()
    {
        StartMain();
        DailyChallengeManager.UpdateStat(StatOptions.MergeCars, 1, 3);
        string[] names = Save.activeChallenges.Select(a => a.challenge.challengeName + a.challengeProgress).ToArray();
        Engine.Quit();
        // A new process with TimelyChallenges in its cohort list must reload the same names and
        // progress from the save.
        NewProcess("TimelyChallenges,PrestigeMode");
        StartMain();
        Assert.Equal(names, Save.activeChallenges.Select(a => a.challenge.challengeName + a.challengeProgress));
    }

    [Fact]
    public void OutsideTheCohortChallengesStayOff()
    {
        // Without TimelyChallenges in the list, the challenge calls do nothing, there is no save
        // data, and quitting writes no dailychallenges.json.
        NewProcess("PrestigeMode");
        StartMain();
        DailyChallengeManager.UpdateStat(StatOptions.BuyCars);
        DailyChallengeManager.CollectDailyChallenge(0);
        Assert.Null(Save);
        Assert.False(DailyChallengeManager.ChallengesCompleted());
        Assert.Equal(0, DailyChallengeManager.GetAvailableRerolls());
        Engine.Quit();
        Assert.False(File.Exists(saveFolder + "/dailychallenges.json"));
    }
}
