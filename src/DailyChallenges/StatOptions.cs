namespace DailyChallenges
{
	/// <summary>
	/// The game's stats; Challenge.statType holds these names.
	/// </summary>
	public enum StatOptions
	{
		BuyCars,
		MergeCars,
		WatchAds,
		ReachLevel
	}
}
