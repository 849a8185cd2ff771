namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Where a patient was referred from, by its key as the receptions store it; All lists them in
/// order.
/// </summary>
public sealed class ReferralSourceTypes
{
    public static readonly ReferralSourceTypes SelfMotivation = new("selfmotivation", "مراجعه شخصی");
    public static readonly ReferralSourceTypes Doctor = new("doctor", "معرفی پزشک");
    public static readonly ReferralSourceTypes Reagent = new("reagent", "معرف");

    public static IReadOnlyList<ReferralSourceTypes> All { get; } = [SelfMotivation, Doctor, Reagent];

    private readonly string _key;
    private readonly string _displayName;

    private ReferralSourceTypes(string key, string displayName)
    {
        _key = key;
        _displayName = displayName;
    }

    /// <summary>
    /// The type whose key matches, ignoring case; an unknown key throws.
    /// </summary>
    public static ReferralSourceTypes Parse(string key) =>
        All.Single(x => string.Equals(x._key, key, StringComparison.OrdinalIgnoreCase));

    public string GetDisplayName() => _displayName;

    public override string ToString() => _key;
}
