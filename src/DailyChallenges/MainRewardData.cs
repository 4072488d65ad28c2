using System;

namespace DailyChallenges
{
	[Serializable]
	public class MainRewardData
	{
		public GeneralRewardData generalRewardData;
		/// <summary>
		/// The main-reward progress this reward needs.
		/// </summary>
		public int goal;
	}
}
