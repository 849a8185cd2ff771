namespace VelraNo.Shared.Constants;

/// <summary>
/// Texts of the not-found errors; NotFoundMessage is followed by the name of what was looked for.
/// </summary>
public static class GlobalMessage
{
    public const string NotFoundMessage = "اطلاعات یافت نشد";
    public const string MaterialNotFound = "کالا یافت نشد";
    public const string User = "کاربر";
    public const string Patient = "بیمار";
}
