using DailyChallenges;

/// <summary>
/// The player's level, for challenges' unlock conditions and variable goals.
/// </summary>
public class PlayerLevelValue : ChallengeCustomValue
{
    public override float GetValue()
    {
        return GameController.Instance.CurrLevel;
    }
}
