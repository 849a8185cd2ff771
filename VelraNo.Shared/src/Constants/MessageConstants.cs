namespace VelraNo.Shared.Constants;

/// <summary>
/// Texts of the errors a sale's lines give; the material's name follows.
/// </summary>
public static class MessageConstants
{
    public const string MaterialCountOverLimitMessage = "تعداد درخواستی بیشتر از موجودی است";
}
