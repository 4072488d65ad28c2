using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace DailyChallenges
{
	/// <summary>
	/// Wrapper object for keeping both the current challenge and details of the challenge for easy readout.
	/// </summary>
	[Serializable]
	public class ActiveChallenge
	{
		public bool coolDownActive;
		public Challenge challenge;
		/// <summary>
		/// Stored as DateTime.ToBinary because JsonUtility cannot serialize DateTime; it keeps the
		/// kind, so local times restore as local.
		/// </summary>
		[SerializeField]
		private long resetTime;
		public int challengeID;
		public bool completed;
		public bool collected;
		public double challengeProgress;
		
		//Calculations that depend on current stats are pre-calculated as such.
		//These values are updated with the active challenge.
		public double finalChallengeGoal;
		public double finalRewardValue;
		/// <summary>
		/// Only meaningful when challenge.hasSecondValue; otherwise it keeps its previous or
		/// default value.
		/// </summary>
		public double finalSecondValue;
		
		public ActiveChallenge() { }

		public ActiveChallenge(Challenge challenge, bool coolDownActive, DateTime resetTime, int challengeID, bool completed, bool collected)
		{
			this.challenge = challenge;
			this.coolDownActive = coolDownActive;
			this.resetTime = resetTime.ToBinary();
			this.challengeID = challengeID;
			this.completed = completed;
			this.collected = collected;
		}

		public void SetResetTime(DateTime resetTime)
		{
			this.resetTime = resetTime.ToBinary();
		}

		public DateTime GetResetTime()
		{
			return DateTime.FromBinary(resetTime);
		}
		
		/// <summary>
		/// Get the final display name for the challenge.
		/// </summary>
		/// <returns>Challenge name as string.</returns>
		public string GetChallengeName()
		{
			string challengeName = challenge.challengeName;

			// "{X}" is replaced with the unrounded double, so a percentage goal can show decimals,
			// e.g. 7.5.
			challengeName = challengeName.Replace("{X}", finalChallengeGoal.ToString());
			if (challenge.hasSecondValue)
			{
				// "{Y}" is left in the text when the challenge has no second value.
				challengeName = challengeName.Replace("{Y}", finalSecondValue.ToString());
			}

			return challengeName;
		}
		
		/// <summary>
		/// Get the final display description for the challenge.
		/// </summary>
		/// <returns>Challenge description as string.</returns>
		public string GetChallengeDescription()
		{
			string challengeDescription = challenge.challengeDescription;

			challengeDescription = challengeDescription.Replace("{X}", finalChallengeGoal.ToString());
			if (challenge.hasSecondValue)
			{
				challengeDescription = challengeDescription.Replace("{Y}", finalSecondValue.ToString());
			}

			return challengeDescription;
		}
	}

	/// <summary>
	/// Challenge info wrapper for a challenge, includes details and data regarding goals, rewards etc.
	/// </summary>
	[Serializable]
	public class Challenge
	{
		[FoldoutGroup("$FullChallengeString", false)]
		public string challengeName;
		[FoldoutGroup("$FullChallengeString")]
		public string challengeDescription;
		[FoldoutGroup("$FullChallengeString")]
		[ValueDropdown("GetOptions")]
		public string statType;
		[FoldoutGroup("$FullChallengeString")]
		public ChallengeData.ChallengeTypes challengeType;
		[FoldoutGroup("$FullChallengeString")]
		[HideLabel]
		public VariableData goalData;
		
		[FoldoutGroup("$FullChallengeString")]
		[Tooltip("Enable if stat has a second value that must be matched.")]
		public bool hasSecondValue;
		
		[FoldoutGroup("$FullChallengeString")]
		[ShowIf("hasSecondValue")]
		[HideLabel]
		public VariableData specificGoalData;
	
		[FoldoutGroup("$FullChallengeString")]
		[Header("Reward")]
		[HideLabel]
		public DailyRewardData dailyReward;
		
		/// <summary>
		/// Progress added to the main reward each time this challenge is collected; it counts
		/// toward MainRewardData.goal.
		/// </summary>
		[FoldoutGroup("$FullChallengeString")]
		[ShowIf("MainRewardActive")]
		public int mainRewardProgress;

		
		[FoldoutGroup("$FullChallengeString")]
		[Header("Unlock Condition")]
		public bool hasUnlockConditions;
		[FoldoutGroup("$FullChallengeString")]
		[ShowIf("hasUnlockConditions")]
		public UnlockCondition[] unlockConditions;
	}
}
