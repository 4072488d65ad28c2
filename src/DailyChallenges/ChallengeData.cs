/*
 * Holds the settings for daily challenges as one asset that Instance loads lazily from Resources.
 * DailyChallengeManager reads it to size and fill the challenge slots, roll goals and rewards,
 * time cooldowns and refill rerolls.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;

namespace DailyChallenges
{
	[Serializable]
	[CreateAssetMenu(fileName = "ChallengeData", menuName = "Daily Challenges/Challenge Data")]
	public class ChallengeData : ScriptableObject
	{
		public enum ChallengeTypes
		{
			Fill,
			/// <summary>
			/// Each matching update replaces progress with its value, so only the latest report
			/// counts.
			/// </summary>
			Toggle
		}

		public enum ConditionType
		{
			GreaterThan,
			LesserThan,
			Equals
		}

		public enum GoalType
		{
			Set,
			Variable
		}

		public enum ModifierType
		{
			/// <summary>
			/// Scales the custom value by the modifier as a percent, so a value of 200 with
			/// modifier 50 gives 100.
			/// </summary>
			Percentage,
			Add,
			Subtract,
			None
		}

		public enum RewardAmountType
		{
			Percentage,
			Integer,
			Float
		}
		
		[SerializeField]
		[Header("Challenges")]
		private Challenge[] challenges;

		/// <summary>
		/// Minutes a collected challenge's slot waits before the manager fills it with a new
		/// challenge.
		/// </summary>
		[SerializeField]
		[LabelText("Challenge Reset Time(m)")]
		private int challengeResetTime;

		[SerializeField]
		private int dailyChallengeAmount;

		[SerializeField]
		private bool preventActiveDuplicates;
		
		[SerializeField] 
		[Header("Rerolls")]
		private bool rerollAvailable;
		[SerializeField] 
		[ShowIf("rerollAvailable")]
		private int dailyRerolls = 1;

		[SerializeField] 
		[Header("Reward")]
		public bool mainRewardActive;
		[SerializeField]
		[ShowIf("mainRewardActive")]
		public bool mainRewardRandomOrder;
		[SerializeField]
		[ShowIf("ShowRepeatsSetting")]
		[Tooltip("Should it be possible to get the same reward you just completed.")]
		public bool mainRewardRepeatPossible;
		
		[SerializeField] 
		[ShowIf("mainRewardActive")]
		public MainRewardData[] mainRewards;

		[SerializeField]
		[Header("Milestones")]
		public bool milestonesActive;
		[SerializeField]
		[ShowIf("milestonesActive")]
		public int[] milestonePercentages;
		
		[SerializeField]
		private static string[] challengeTypes;
		[SerializeField]
		private static string[] rewardTypes;
		

		/// <summary>
		/// Shown only when main rewards are active and drawn in random order, because repeats can
		/// only happen there.
		/// </summary>
		private bool ShowRepeatsSetting
		{
			get
			{
				if (mainRewardActive && mainRewardRandomOrder)
				{
					return true;
				}

				return false;
			}
		}

		public int AmountOfDailyChallenges
		{
			get { return dailyChallengeAmount; }
		}

		public Challenge[] GetAllChallenges()
		{
			return challenges;
		}

		private static ChallengeData _instance;

		public int ChallengeResetTime => challengeResetTime;

		public bool DailyRerollsAvailable => rerollAvailable;

		public int RerollsPerDay => dailyRerolls;

		public bool PreventActiveDuplicates => preventActiveDuplicates;

		public bool MainRewardActive()
		{
			return mainRewardActive;
		}
		
		public static ChallengeData Instance
		{
			get
			{
				// Uses Unity's object truth test, so a missing asset leaves this null and the load
				// is retried on every access.
				if (!_instance)
				{
					_instance = Resources.Load<ChallengeData>("ChallengeData");
				}

				return _instance;
			}
		}
	}
}
