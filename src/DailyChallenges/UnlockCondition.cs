using System;

namespace DailyChallenges
{
	[Serializable]
	public class UnlockCondition
	{
		/// <summary>
		/// The class name of a registered ChallengeCustomValue.
		/// </summary>
		public string conditionType;
		public ChallengeData.ConditionType condition;
		public float conditionValue;
	}
}
