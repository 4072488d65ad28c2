// Stand-in for the publisher's SDK (VoodooSauce): nothing can be bought here, so the player is not
// premium unless a test's own call says so; cohorts come from the VOODOO_COHORTS variable.
using System;
using System.Linq;
using UnityEngine;

public static class VoodooSauce
{
    static bool premium;

    public static bool IsPremium() => premium;

    /// <summary>
    /// For tests only.
    /// </summary>
    public static void SetPremiumForTests(bool value) => premium = value;

    /// <summary>
    /// True for the cohorts listed, comma-separated, in VOODOO_COHORTS.
    /// </summary>
    public static bool IsPlayerPartOfCohort(string cohortName)
    {
        string cohorts = Environment.GetEnvironmentVariable("VOODOO_COHORTS") ?? string.Empty;
        return cohorts.Split(',').Select(c => c.Trim()).Contains(cohortName);
    }
}

/// <summary>
/// The SDK's test object: present only in its test scene.
/// </summary>
public class VoodooTest : MonoBehaviour
{
    public static VoodooTest Instance;

    void Awake()
    {
        Instance = this;
    }
}
