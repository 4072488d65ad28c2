using System;

namespace DailyChallenges
{
	/// <summary>
	/// A goal or reward amount: statValue as it is (Set), or a registered custom value changed by the
	/// modifier (Variable).
	/// </summary>
	[Serializable]
	public class VariableData
	{
		public ChallengeData.GoalType goalType;
		public double statValue;
		/// <summary>
		/// The class name of a registered ChallengeCustomValue.
		/// </summary>
		public string variableGoalType;
		public float variableModifier;
		public ChallengeData.ModifierType variableGoalModifierType;
	}
}
