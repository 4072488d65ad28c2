using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace DailyChallenges
{
	/// <summary>
	/// Tracks, rewards and rerolls the active daily challenges.
	/// </summary>
	public static class DailyChallengeManager
	{
		private static ChallengeSaveData challengeSaveData;
		
		private static Dictionary<string,ChallengeCustomValue> customValues = new Dictionary<string, ChallengeCustomValue>();
		
		private static Dictionary<string, RewardCustomValue> customRewards = new Dictionary<string, RewardCustomValue>();
		
		const string firstLaunchKey = "DailyChallengeFirstLaunchKey";

		private static bool initialized = false;
		private static bool challengesActive = false;
		
		private static UnityEvent challengeCompletedEvent = new UnityEvent();
		
		/// <summary>
		/// The feature is on only for players in the "TimelyChallenges" cohort; otherwise every
		/// public method returns early and challenge data is never loaded.
		/// </summary>
		static DailyChallengeManager()
		{
			if (VoodooSauce.IsPlayerPartOfCohort("TimelyChallenges"))
			{
				challengesActive = true;
			}
		}
		
		public static void InitializeDailyChallengeManager()
		{
			if (initialized || !challengesActive)
			{
				return;
			}

			// The key marks that a save was written before; its presence decides between loading
			// and building fresh challenges, so it is set after either path.
			if (PlayerPrefs.HasKey(firstLaunchKey))
			{
				LoadChallenges();
			}
			else
			{
				InitChallenges();
			}
			PlayerPrefs.SetInt(firstLaunchKey, 1);
			initialized = true;
		}

		public static ChallengeSaveData GetSaveData()
		{
			return challengeSaveData;
		}

		public static void SaveChallengeData()
		{
			if (!challengesActive)
			{
				return;
			}
			
			SaveChallenges();
		}

		/// <summary>
		/// Check if there are any completed challenges that need to be collected.
		/// </summary>
		/// <returns>bool</returns>
		public static bool ChallengesCompleted()
		{
			if (!challengesActive)
			{
				return false;
			}
			
			if (challengeSaveData== null || challengeSaveData.activeChallenges == null)
			{
				return false;
			}

			foreach (ActiveChallenge challengeWrapper in challengeSaveData.activeChallenges)
			{
				if (challengeWrapper.completed && !challengeWrapper.collected)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Primary function for stat updates that drives forward the challenge progress.
		/// </summary>
		/// <param name="statName">Stat the update is regarding.</param>
		/// <param name="value">Value of this stat for goal comparison.</param>
		/// <param name="secondValue">Second value for stat that may be needed, level for example.</param>
		public static void UpdateStat(StatOptions statName, double value = 1d, int secondValue = 0)
		{
			// Both checks are needed: challengeSaveData is null until initialization, and the loop
			// below dereferences it.
			if (!challengesActive || !initialized)
			{
				return;
			}
			// Cooldowns and reroll resets are refreshed before counting progress so a slot whose
			// cooldown ended can receive this update.
			UpdateDailyChallenges();

			for (int i = 0; i < challengeSaveData.activeChallenges.Length; i++)
			{
				//skip challenge if finished
				if (challengeSaveData.activeChallenges[i].completed ||
				    challengeSaveData.activeChallenges[i].coolDownActive)
				{
					continue;
				}

				if (challengeSaveData.activeChallenges[i].challenge.statType == statName.ToString())
				{
					// When the challenge needs a second value, only updates carrying exactly that
					// value count, e.g. a goal for level 8 ignores updates with secondValue 3.
					if (challengeSaveData.activeChallenges[i].challenge.hasSecondValue &&
					    challengeSaveData.activeChallenges[i].finalSecondValue != secondValue)
					{
						//not the right check value, for filling stats. (such as slamming balls only on level 8 etc)
						continue;
					}

					switch (challengeSaveData.activeChallenges[i].challenge.challengeType)
					{
						// Fill accumulates, so three updates of 4 reach 12; Toggle keeps only the
						// latest value, so the stat must reach the goal in a single update.
						case ChallengeData.ChallengeTypes.Fill:
							challengeSaveData.activeChallenges[i].challengeProgress += value;
							break;
						case ChallengeData.ChallengeTypes.Toggle:
							challengeSaveData.activeChallenges[i].challengeProgress = value;
							break;
					}

					// The goal is truncated to an integer for the comparison and the clamp, so a
					// goal of 7.6 completes at progress 7 and shows 7.
					if (challengeSaveData.activeChallenges[i].challengeProgress >=
					    (int) challengeSaveData.activeChallenges[i].finalChallengeGoal)
					{
						challengeSaveData.activeChallenges[i].completed = true;
						challengeSaveData.activeChallenges[i].challengeProgress =
							(int) challengeSaveData.activeChallenges[i].finalChallengeGoal;

						// Fires once per challenge that completes in this update, before the
						// reward is collected.
						challengeCompletedEvent.Invoke();
						Debug.Log("Challenge " + challengeSaveData.activeChallenges[i].challenge.challengeName +
						          " Completed! Waiting till reward is claimed on reward screen!");
					}
				}
			}
		}

		/// <summary>
		/// Collect reward for a completed daily challenge.
		/// </summary>
		/// <param name="challengeID">Challenge to collect.</param>
		public static void CollectDailyChallenge(int challengeID)
		{
			if (!challengesActive)
			{
				return;
			}
			
			// Out of range IDs are ignored; the tester relies on this when looping over the
			// configured count.
			if (challengeID < 0 || challengeID >= challengeSaveData.activeChallenges.Length)
			{
				return;
			}
			
			ActiveChallenge challengeWrapper = challengeSaveData.activeChallenges[challengeID];
			if (!challengeWrapper.completed || challengeWrapper.collected)
			{
				return;
			}

			Debug.Log("Collecting reward for challenge:"+challengeWrapper.challenge.challengeName);
			
			// The reward is granted before marking collected; if no matching reward type is
			// registered this throws and the challenge stays collectable.
			GrantReward(challengeWrapper.challenge.dailyReward.generalRewardData.rewardType, challengeWrapper.finalRewardValue);
			challengeWrapper.collected = true;
			
			// Reads the live asset setting, not the mainRewardActive flag stored in the save.
			if (ChallengeData.Instance.MainRewardActive())
			{
				GrantMainRewardProgress(challengeWrapper);
			}
			
			// The cooldown starts at collection, not completion, so an uncollected challenge
			// blocks its slot indefinitely.
			SetChallengeTimeout(challengeWrapper);
		}

		public static void ReRollChallenge(int challengeID)
		{
			if (!challengesActive)
			{
				return;
			}
			
			Debug.Log("Attempting to reroll challenge "+challengeID + " rerolls available:"+challengeSaveData.reRollsRemaining);
			if (challengeID < 0 || challengeID >= challengeSaveData.activeChallenges.Length)
			{
				return;
			}
			
			ActiveChallenge challengeWrapper = challengeSaveData.activeChallenges[challengeID];
			// Completed challenges cannot be rerolled, so a finished but unclaimed reward cannot
			// be discarded.
			if (challengeWrapper.completed || challengeWrapper.collected)
			{
				return;
			}

			if (challengeSaveData.reRollsRemaining < 1)
			{
				return;
			}

			// The reroll is spent before drawing; if drawing throws, the count stays decremented.
			challengeSaveData.reRollsRemaining -= 1;
			// With duplicates prevented, the current challenge still sits in this slot during the
			// draw and is therefore never drawn again for it.
			GetNewChallenge(challengeWrapper);
			
			Debug.Log("Challenge slot:"+challengeID + " rerolled, new Challenge:"+challengeWrapper.challenge.challengeName + " rerolls remaining:"+challengeSaveData.reRollsRemaining);
		}

		/// <summary>
		/// Function to update daily challenges status for timers and ui status.
		/// </summary>
		public static void UpdateDailyChallenges()
		{
			if (!challengesActive)
			{
				return;
			}
			for (int i = 0; i < challengeSaveData.activeChallenges.Length; i++)
			{
				// A slot is replaced only after it was collected and its reset time has passed;
				// all four flags are set together by collection and SetChallengeTimeout.
				if (challengeSaveData.activeChallenges[i].coolDownActive &&
				    challengeSaveData.activeChallenges[i].completed &&
				    challengeSaveData.activeChallenges[i].collected &&
				    UnbiasedTime.Instance.Now() >= challengeSaveData.activeChallenges[i].GetResetTime())
				{
					GetNewChallenge(challengeSaveData.activeChallenges[i]);
					Debug.Log("Challenge slot:"+i+" updated new Challenge:"+challengeSaveData.activeChallenges[i].challenge.challengeName);
				}
			}

            // Compares calendar days from the stored reset date, so rerolls refill once after
            // local midnight, not 24 hours after the last reset. Only when rerolls are active.
            if (challengeSaveData.reRollsActive && (UnbiasedTime.Instance.Now().Date - challengeSaveData.GetPreviousRerollTime()).Days > 0)
            {
				ResetRerolls();
            }
		}

		/// <summary>
		/// Flagging up for a registering custom value condition (such as player level which will later lock/unlock
		/// specific challenges.
		/// </summary>
		/// <param name="type">Custom value game object.</param>
		public static void RegisterChallenge(ChallengeCustomValue type)
		{
			if (!challengesActive)
			{
				return;
			}
			
			// Dictionary.Add throws if a type with the same name is already registered, e.g. a
			// second instance in the scene.
			customValues.Add(type.GetType().Name, type);
			
			Debug.Log("Registering challenge type:"+type.GetType().Name + " customValueTypes size:"+customValues.Count);
		}

		/// <summary>
		/// Flag a custom value as disabled (mandatory) or all associated information will become incorrect.
		/// </summary>
		/// <param name="type">Custom value to release.</param>
		public static void ReleaseChallenge(ChallengeCustomValue type)
		{
			if (!challengesActive)
			{
				return;
			}
			
			if (customValues.ContainsKey(type.GetType().Name))
			{
				customValues.Remove(type.GetType().Name);
			}
			Debug.Log("Released challenge type:"+type.GetType().Name + " customValueTypes size:"+customValues.Count);
		}

		public static void RegisterReward(RewardCustomValue type)
		{
			if (!challengesActive)
			{
				return;
			}
			
			customRewards.Add(type.GetType().Name, type);
			
			Debug.Log("Registering reward type:"+type.GetType().Name + " customRewardTypes size:"+customRewards.Count);
		}

		/// <summary>
		/// Flag a custom reward as disabled (mandatory) or all associated information will become incorrect.
		/// </summary>
		/// <param name="type">Custom reward to release.</param>
		public static void ReleaseReward(RewardCustomValue type)
		{
			if (!challengesActive)
			{
				return;
			}
			
			if (customRewards.ContainsKey(type.GetType().Name))
			{
				customRewards.Remove(type.GetType().Name);
			}
			Debug.Log("Released reward type:"+type.GetType().Name + " customRewardTypes size:"+customRewards.Count);
		}

		public static int GetAvailableRerolls()
		{
			if (!challengesActive)
			{
				return 0;
			}
			return challengeSaveData.reRollsRemaining;
		}

		/// <summary>
		/// Used for retrieving the object for accessing reward type functionality.
		/// </summary>
		/// <param name="name">Custom value name as string.</param>
		/// <returns>Custom value object from scene.</returns>
		public static RewardCustomValue GetRewardValueByName(string name)
		{
			if (!challengesActive)
			{
				return null;
			}
			if (customRewards.ContainsKey(name))
			{
				return customRewards[name];
			}

			return null;
		}

		/// <summary>
		/// Get the longest remaining cooldown, in seconds, among the challenges waiting to be replaced.
		/// </summary>
		/// <returns>Seconds left until the last cooldown is over.</returns>
		public static float GetEarliestChallengeTime()
		{
			float timeLeft = 0f;

			if (!challengesActive)
			{
				return 0;
			}
			
			for (int i = 0; i < challengeSaveData.activeChallenges.Length; i++)
			{
				if (challengeSaveData.activeChallenges[i].coolDownActive &&
				    challengeSaveData.activeChallenges[i].completed &&
				    challengeSaveData.activeChallenges[i].collected &&
				    UnbiasedTime.Instance.Now() < challengeSaveData.activeChallenges[i].GetResetTime())
				{
					double dif = (challengeSaveData.activeChallenges[i].GetResetTime() -
					              UnbiasedTime.Instance.Now()).TotalSeconds;
					if (dif > timeLeft)
					{
						timeLeft = (float) dif;
					}
				}
			}

			return timeLeft;
		}

		/// <summary>
		/// Subscribe to event for when a challenge is completed. (Moment it is completed, so when it is claimable,
		/// not when it is claimed.)
		/// </summary>
		/// <param name="call">Listener to add.</param>
		public static void AddOnChallengeCompleteListener(UnityEngine.Events.UnityAction call)
		{
			challengeCompletedEvent.AddListener(call);
		}

		public static void RemoveOnChallengeCompleteListener(UnityEngine.Events.UnityAction call)
		{
			challengeCompletedEvent.RemoveListener(call);
		}

		/// <summary>
		/// Currently uses "challenge" custom values registered into the manager using the "ChallengeCustomValue" class.
		/// <see cref="ChallengeCustomValue"/>.
		/// </summary>
		/// <param name="valueType">Custom value type to access.</param>
		/// <returns>floating point value</returns>
		private static float GetChallengeValueByName(string valueType)
		{
			var value = GetChallengeValueObjectByName(valueType);
			
			if (value == null)
			{
				// Throws instead of returning a default, so a missing custom value component
				// aborts challenge drawing or goal calculation.
				throw new Exception("Custom challenge value type :"+valueType+" could not be found, must be active in the scene");
			}

			return value.GetValue();
		}

		/// <summary>
		/// Get a new challenge from the challenge bank for the given active challenge.
		/// (Used for initializing challenge pool and rerolling active/daily challenges.)
		/// </summary>
		/// <param name="challengeWrapper">Target active challenge to update information for.</param>
		private static void GetNewChallenge(ActiveChallenge challengeWrapper)
		{
			// State is reset before drawing so a reused slot never carries completion or progress
			// from the previous challenge.
			challengeWrapper.completed = false;
			challengeWrapper.collected = false;
			challengeWrapper.coolDownActive = false;
			challengeWrapper.challengeProgress = 0;
			
			challengeWrapper.challenge = GetUnlockedChallenge();
			// Goal and reward are computed now from current custom values and stay fixed for the
			// lifetime of this challenge.
			challengeWrapper.finalChallengeGoal = GetVariableValues(challengeWrapper.challenge.goalData);
			
			if (challengeWrapper.challenge.hasSecondValue)
			{
				challengeWrapper.finalSecondValue = GetVariableValues(challengeWrapper.challenge.specificGoalData);
			}
			
			challengeWrapper.finalRewardValue = GetVariableValues(challengeWrapper.challenge.dailyReward.generalRewardData.variableData);
		}

		/// <summary>
		/// Get a random unlocked challenge, skipping active duplicates if prevented and challenges whose unlock
		/// conditions are not met.
		/// </summary>
		/// <returns>Challenge</returns>
		private static Challenge GetUnlockedChallenge()
		{
			// A copy is shuffled so the configured array order is left untouched and the first
			// eligible entry is random.
			List<Challenge> tempChallenges = new List<Challenge>(ChallengeData.Instance.GetAllChallenges());
			tempChallenges.Shuffle();

			for (int i = 0; i < tempChallenges.Count; i++)
			{
				if (ChallengeData.Instance.PreventActiveDuplicates)
				{
                    bool isDuplicate = false;
					for (int j = 0; j < challengeSaveData.activeChallenges.Length; j++)
					{
						// Null check is needed during InitChallenges, where slots are filled one
						// by one and later slots are still null.
						if (challengeSaveData.activeChallenges[j] != null &&
						    challengeSaveData.activeChallenges[j].challenge.challengeName == tempChallenges[i].challengeName)
						{
							isDuplicate = true;
							break;
						}
					}

					if (isDuplicate)
					{
						continue;
					}
				}

				if (tempChallenges[i].hasUnlockConditions)
				{
					bool fulfilled = true;
					// Conditions are ANDed; the break stops evaluating once one fails, avoiding
					// lookups of custom values no longer needed.
					foreach (var condition in tempChallenges[i].unlockConditions)
					{
						if (!fulfilled)
						{
							break;
						}
						
						float valueToCheck = GetChallengeValueByName(condition.conditionType);
						switch (condition.condition)
						{
							case ChallengeData.ConditionType.Equals:
								// Exact float equality, so Equals conditions suit whole-number
								// values such as levels.
								if (valueToCheck != condition.conditionValue)
								{
									fulfilled = false;
								}
								break;
							case ChallengeData.ConditionType.GreaterThan:
								// GreaterThan and LesserThan are strict: a level of 5 does not
								// satisfy GreaterThan 5.
								if (valueToCheck <= condition.conditionValue)
								{
									fulfilled = false;
								}
								break;
							case ChallengeData.ConditionType.LesserThan:
								if (valueToCheck >= condition.conditionValue)
								{
									fulfilled = false;
								}
								break;
						}
					}

					if (fulfilled)
					{
						return tempChallenges[i];
					}
				}
				else
				{
					return tempChallenges[i];
				}
			}
			
			// Reached when every challenge is a duplicate or locked, e.g. a pool of three with
			// four slots and duplicates prevented.
			throw new Exception("No challenge available to unlock, make sure the challenge data settings are valid.");
		}
		
		/// <summary>
		/// Initialize the first starting conditions of the challenges, and reset the pool.
		/// Used when the player is picking up their first daily challenge or if their save has been corrupted/failed.
		/// </summary>
		private static void InitChallenges()
		{
			challengeSaveData = new ChallengeSaveData();

			challengeSaveData.mainRewardProgress = 0;
			
			// The first main reward is random or index 0; currentReward is assigned again below
			// only when main rewards are active.
			if (ChallengeData.Instance.mainRewardRandomOrder)
			{
				// Throws if mainRewards is empty.
				int index = Random.Range(0, ChallengeData.Instance.mainRewards.Length);

				challengeSaveData.mainRewardIndex = index;
				challengeSaveData.currentReward = ChallengeData.Instance.mainRewards[challengeSaveData.mainRewardIndex];
			}
			else
			{
				challengeSaveData.mainRewardIndex = 0;
			}

			Debug.Log("InitChallenges! reward index:"+challengeSaveData.mainRewardIndex + " ChallengeData.Instance.mainRewardRandomOrder:"+ChallengeData.Instance.mainRewardRandomOrder);
			
			challengeSaveData.mainRewardActive = ChallengeData.Instance.MainRewardActive();

			if (challengeSaveData.mainRewardActive)
			{
                challengeSaveData.currentReward = ChallengeData.Instance.mainRewards[challengeSaveData.mainRewardIndex];
            }

			challengeSaveData.reRollsActive = ChallengeData.Instance.DailyRerollsAvailable;
			
			if (challengeSaveData.reRollsActive)
			{
				ResetRerolls();
			}
			
			// The array is sized first so GetUnlockedChallenge can read it while slots are filled.
			challengeSaveData.activeChallenges = new ActiveChallenge[ChallengeData.Instance.AmountOfDailyChallenges];
			
			for (int i = 0; i < ChallengeData.Instance.AmountOfDailyChallenges; i++)
			{
				challengeSaveData.activeChallenges[i] =
					new ActiveChallenge(GetUnlockedChallenge(), false, UnbiasedTime.Instance.Now(), i, false, false);
			}
			
			// Computes goals and rewards for all slots at once, since the constructor above leaves
			// them unset.
			GetChallengeData();
			DebugPrintActiveChallenges();
			
			SaveChallenges();
		}

		private static void ResetRerolls()
		{
			challengeSaveData.reRollsRemaining = ChallengeData.Instance.RerollsPerDay;
			// Stores only the date, so the day comparison in UpdateDailyChallenges counts calendar
			// days.
			challengeSaveData.SetLastRerollTime(UnbiasedTime.Instance.Now().Date);
		}

		/// <summary>
		/// Retrieve data for challenges that will last through a reroll, challenge and main reward values that won't
		/// be updated on a daily basis.
		/// </summary>
		private static void GetChallengeData()
		{
			foreach (var challengeWrapper in challengeSaveData.activeChallenges)
			{
				challengeWrapper.finalChallengeGoal = GetVariableValues(challengeWrapper.challenge.goalData);
				
				if (challengeWrapper.challenge.hasSecondValue)
				{
					challengeWrapper.finalSecondValue = GetVariableValues(challengeWrapper.challenge.specificGoalData);
				}
				
				challengeWrapper.finalRewardValue = GetVariableValues(challengeWrapper.challenge.dailyReward.generalRewardData.variableData);
			}

			if (challengeSaveData.mainRewardActive)
			{
				challengeSaveData.mainRewardAmount = GetVariableValues(challengeSaveData.currentReward.generalRewardData.variableData);
			}
		}

		/// <summary>
		/// Get next main reward data and set up the daily challenges data for it.
		/// </summary>
		private static void SetNextMainReward()
		{
			if (ChallengeData.Instance.mainRewardRandomOrder)
			{
				int rand = Random.Range(0, ChallengeData.Instance.mainRewards.Length);
				// Bounds the retry loop; with a single reward and repeats disallowed every draw
				// matches the current index, so it throws after 2000 tries.
				int counter = 2000;
				while (rand == challengeSaveData.mainRewardIndex && !ChallengeData.Instance.mainRewardRepeatPossible)
				{
					rand = Random.Range(0, ChallengeData.Instance.mainRewards.Length);
					counter -= 1;

					if (counter < 0)
					{
						throw new Exception("No new reward could be found in 2000 tries, please check your challenge settings.");
					}
				}

				challengeSaveData.mainRewardIndex = rand;
				challengeSaveData.currentReward =
					ChallengeData.Instance.mainRewards[challengeSaveData.mainRewardIndex];			
			}
			else
			{
				// In sequential order the index stops at the last reward, which then repeats
				// forever.
				if (challengeSaveData.mainRewardIndex < ChallengeData.Instance.mainRewards.Length - 1)
				{
					challengeSaveData.mainRewardIndex += 1;
				}

				challengeSaveData.currentReward =
					ChallengeData.Instance.mainRewards[challengeSaveData.mainRewardIndex];
			}
		}

		/// <summary>
		/// Load daily challenges from save.
		/// </summary>
		private static void LoadChallenges()
		{
			string json = DataController.Load();
			// Rerolls and the cooldown rules run on whatever was saved; asset changes to the slot
			// count do not resize a loaded save.
			challengeSaveData = JsonUtility.FromJson<ChallengeSaveData>(json);
		}

		/// <summary>
		/// Save daily challenges progress.
		/// </summary>
		private static void SaveChallenges()
		{
			// Indexes the first slot, so it throws if the configured slot count is zero.
			Debug.Log("Starting SaveChallenges! first challenge:"+challengeSaveData.activeChallenges[0].challenge.challengeName);
			
			DataController.Save(challengeSaveData);
		}

		/// <summary>
		/// Pass in the reward type name and reward value. (custom reward types.)
		/// </summary>
		/// <param name="customRewardType">Name of the reward type, custom reward in the scene should match this string.</param>
		/// <param name="rewardAmount">Amount to grant for this reward.</param>
		private static void GrantReward(string customRewardType, double rewardAmount)
		{
			RewardCustomValue reward = GetRewardValueByName(customRewardType);

			if (reward == null)
			{
				throw new Exception("Custom reward type :"+customRewardType+" could not be found, must be active in the scene");
			}

			reward.GrantReward(rewardAmount);
		}

		/// <summary>
		/// Set up the cool down for the challenge.
		/// </summary>
		/// <param name="challengeWrapper">Wrapper for target active challenge.</param>
		private static void SetChallengeTimeout(ActiveChallenge challengeWrapper)
		{
			challengeWrapper.coolDownActive = true;
			// Cooldown is measured from the collection time, e.g. a 60 minute setting collected at
			// 10:00 frees the slot at 11:00.
			challengeWrapper.SetResetTime(UnbiasedTime.Instance.Now().AddMinutes(ChallengeData.Instance.ChallengeResetTime));
			
			Debug.Log("Challenge timeout set:" + challengeWrapper.GetResetTime() + " currentTime:" +
			          UnbiasedTime.Instance.Now());
		}

		/// <summary>
		/// Grant progress towards the main reward, check if reward goal is completed to grant reward if it is,
		/// pass rolling reward to next availability.
		/// </summary>
		/// <param name="challengeWrapper">Wrapper for target collected challenge.</param>
		private static void GrantMainRewardProgress(ActiveChallenge challengeWrapper)
		{
			challengeSaveData.mainRewardProgress += challengeWrapper.challenge.mainRewardProgress;
			CheckMainRewardProgress();
		}

		/// <summary>
		/// Check the full completion of the main reward for the given milestone. (grant if full.)
		/// </summary>
		private static void CheckMainRewardProgress()
		{
			if (challengeSaveData.mainRewardProgress >= challengeSaveData.currentReward.goal)
			{
				Debug.Log("Main reward is completed! Granting reward! Progress:" +
				          challengeSaveData.mainRewardProgress + " goal:" + challengeSaveData.currentReward.goal);
				// Grants the amount computed when this reward became current, not a freshly
				// computed one.
				GrantReward(challengeSaveData.currentReward.generalRewardData.GetRewardType(), challengeSaveData.mainRewardAmount);

				// Surplus progress carries over: progress 130 on a goal of 100 leaves 30 toward
				// the next reward. Only one reward is granted per collection, even if the surplus
				// exceeds the next goal.
				challengeSaveData.mainRewardProgress -= challengeSaveData.currentReward.goal;
				
				SetNextMainReward();
				
				// The next reward's amount is fixed now from current custom values.
				challengeSaveData.mainRewardAmount =
					GetVariableValues(challengeSaveData.currentReward.generalRewardData.variableData);
			}
		}

		/// <summary>
		/// Retrieve the amount of stat required for a challengeWrapper or the amount of challenge that is to be rewarded.
		/// </summary>
		/// <param name="variableData">Relevant variable data (either goal to complete challenge, or reward amount.</param>
		/// <returns>Stat or reward amount.</returns>
		private static double GetVariableValues(VariableData variableData)
		{
			double minimumValue = 0;
			switch (variableData.goalType)
			{
				case ChallengeData.GoalType.Set:
					minimumValue = variableData.statValue;
					break;
				case ChallengeData.GoalType.Variable:
					// Variable goals start from a live custom value, then apply the modifier; None
					// leaves it unchanged.
					minimumValue = GetChallengeValueByName(variableData.variableGoalType);
					float modifier = variableData.variableModifier;
					
					switch (variableData.variableGoalModifierType)
					{
						case ChallengeData.ModifierType.Add:
							minimumValue += modifier;
							break;
						case ChallengeData.ModifierType.Subtract:
							minimumValue -= modifier;
							break;
						case ChallengeData.ModifierType.Percentage:
							// Percentage scales rather than adds: a value of 40 with modifier 150
							// gives 60.
							minimumValue *= (modifier * 0.01f);
							break;
					}
					break;
			}
			
			return minimumValue;
		}

		/// <summary>
		/// Get the value class from the custom challenge name.
		/// </summary>
		/// <param name="name">Name of the custom challenge type</param>
		/// <returns>Challenge custom value reference.</returns>
		private static ChallengeCustomValue GetChallengeValueObjectByName(string name)
		{
			Debug.Log("Getting challenge custom value: "+name);
			if (customValues.ContainsKey(name))
			{
				return customValues[name];
			}

			return null;
		}

		/// <summary>
		/// Debug tool for printing out daily challenge data in loaded challenges for testing purposes.
		/// </summary>
		public static void DebugPrintActiveChallenges()
		{
			if (challengeSaveData == null || challengeSaveData.activeChallenges == null)
			{
				return;
			}
			
			foreach (var challengeWrapper in challengeSaveData.activeChallenges)
			{
				Debug.Log("Challenge running!:" + challengeWrapper.challenge.challengeName + " Progress:" +
				          challengeWrapper.challengeProgress + " Goal:" + challengeWrapper.finalChallengeGoal +
				          " reward:" + challengeWrapper.finalRewardValue + " completed:" + challengeWrapper.completed +
				          " collected:" + challengeWrapper.collected + " Waiting for timing:" +
				          challengeWrapper.coolDownActive + " unlockTime:" + challengeWrapper.GetResetTime());
			}
		}
	}
}
