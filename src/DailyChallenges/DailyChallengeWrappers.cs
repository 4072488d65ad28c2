/*
 * Save state that the manager restores with JsonUtility. Dates are kept as long values through
 * ToBinary, because JsonUtility does not serialize DateTime.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace DailyChallenges
{
	[Serializable]
	public class ChallengeSaveData
	{
		public ActiveChallenge[] activeChallenges;

		public bool mainRewardActive;
		public MainRewardData currentReward;
		/// <summary>
		/// Keeps any surplus above a completed goal, because the manager subtracts the goal instead
		/// of resetting progress to zero.
		/// </summary>
		public int mainRewardProgress;
		public double mainRewardAmount;
		public int mainRewardIndex;
		public bool reRollsActive;
		public int reRollsRemaining;

		[SerializeField] private long previousReRollResetTime;

		public DateTime GetPreviousRerollTime()
		{
			return DateTime.FromBinary(previousReRollResetTime);
		}

		public void SetLastRerollTime(DateTime resetTime)
		{
			previousReRollResetTime = resetTime.ToBinary();
		}
	}
	
	[Serializable]
	public class DailyRewardData
	{
		[FoldoutGroup("$FullNameString")]
		[HideLabel]
		public GeneralRewardData generalRewardData;
	}
	
	[Serializable]
	public class GeneralRewardData
	{
		[SerializeField]
		[HideLabel]
		public VariableData variableData;
		[SerializeField]
		[ValueDropdown("GetRewardTypes")]
		public string rewardType;

		public string GetRewardType()
		{
			return rewardType;
		}
	}
}
