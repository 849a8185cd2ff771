namespace VelraNo.Shared;

/// <summary>
/// Titles the reports show for a request whose type or insurance is not set.
/// </summary>
public static class RequestTypeNames
{
    public const string UnDefinedSupplementaryInsurance = "بدون بیمه تکمیلی";
}
