using DailyChallenges;

/// <summary>
/// Grants challenge rewards as pending currency.
/// </summary>
public class CurrencyReward : RewardCustomValue
{
    public override void GrantReward(double amount)
    {
        GameController.Instance.CurrencyToAdd += amount;
    }
}
