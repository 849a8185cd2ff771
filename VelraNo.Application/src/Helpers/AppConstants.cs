namespace VelraNo.Application.Helpers;

/// <summary>
/// Fixed values the accounting lists add beside the server's own objects.
/// </summary>
public static class AppConstants
{
    /// <summary>
    /// The card reader stands in the bank list as an account of its own; its id is kept as text
    /// and is negative so it never meets a real accounting object's id (cash is 0).
    /// </summary>
    public const string AlbenorCardReaderAccountId = "-1";
    public const string AlbenorCardReaderAccountCode = "cardReader";
    public const string AlbenorCardReaderAccountTitle = "کارتخوان";

    /// <summary>
    /// The insurance that stands for "no insurance": a reception under it counts as uninsured.
    /// </summary>
    public const int NoInsuranceId = 1;
}
