using UnityEngine;

namespace DailyChallenges
{
	/// <summary>
	/// A reward the game grants for challenges, found by its class name in GeneralRewardData.rewardType.
	/// </summary>
	public abstract class RewardCustomValue : MonoBehaviour
	{
		private void Start()
		{
			RegisterToManager();
		}

		public void RegisterToManager()
		{
			DailyChallengeManager.RegisterReward(this);
		}

		private void OnDestroy()
		{
			DailyChallengeManager.ReleaseReward(this);
		}

		public abstract void GrantReward(double amount);
	}
}
