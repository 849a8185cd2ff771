namespace VelraNo.Shared.Common;

/// <summary>
/// Messages of the card terminals, one nested class per terminal maker.
/// </summary>
public static class PcPosHelper
{
    /// <summary>
    /// Persian text for the ISO 8583 response codes a Parsian card terminal writes back; an unknown or
    /// empty code gives string.Empty.
    /// </summary>
    public static class Parsian
    {
        private static readonly Dictionary<string, string> Messages = new()
        {
            ["00"] = "تراکنش موفق",
            ["05"] = "تراکنش از طرف صادرکننده کارت پذیرفته نشد",
            ["12"] = "تراکنش نامعتبر",
            ["13"] = "مبلغ تراکنش نامعتبر است",
            ["14"] = "شماره کارت نامعتبر است",
            ["30"] = "قالب پیام نادرست است",
            ["33"] = "تاریخ انقضای کارت گذشته است",
            ["51"] = "موجودی حساب کافی نیست",
            ["54"] = "تاریخ انقضای کارت گذشته است",
            ["55"] = "رمز کارت نادرست است",
            ["56"] = "کارت نامعتبر است",
            ["57"] = "انجام این تراکنش برای دارنده کارت مجاز نیست",
            ["58"] = "انجام این تراکنش برای پایانه مجاز نیست",
            ["61"] = "مبلغ تراکنش بیش از سقف مجاز است",
            ["65"] = "تعداد تراکنش ها بیش از حد مجاز است",
            ["75"] = "تعداد دفعات ورود رمز نادرست بیش از حد مجاز است",
            ["91"] = "صادرکننده کارت پاسخگو نیست",
            ["96"] = "خطای سیستمی"
        };

        public static string GetMessageByCode(string code) =>
            code != null && Messages.TryGetValue(code, out var message) ? message : string.Empty;
    }

    /// <summary>
    /// Persian text for the reason codes a BehPardakht card terminal sends back; only codes whose
    /// meaning is known here are listed, any other gives string.Empty.
    /// </summary>
    public static class BehPardakht
    {
        private static readonly Dictionary<string, string> Messages = new()
        {
            ["0"] = "تراکنش موفق"
        };

        public static string GetMessageByCode(string code) =>
            code != null && Messages.TryGetValue(code, out var message) ? message : string.Empty;
    }
}
