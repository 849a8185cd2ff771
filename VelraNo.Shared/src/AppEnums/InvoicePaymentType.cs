using System.ComponentModel;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// How an invoice was paid.
/// </summary>
public enum InvoicePaymentType
{
    [Description("درگاه اینترنتی")] Online = 1,
    [Description("کیف پول")] Wallet = 2
}
