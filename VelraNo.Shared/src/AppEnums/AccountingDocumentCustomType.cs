using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The custom type sent with an accounting document (its CustomType), telling what the document
/// was issued for. Reception is 1 as the reception document sends it; other callers send 2, 5, 6
/// and 8 as plain numbers, so the remaining members take values after them. Stored, keep stable.
/// </summary>
public enum AccountingDocumentCustomType
{
    [Display(Name = "سند پذیرش")] Reception = 1,
    [Display(Name = "اعلامیه درآمد")] IncomeDeclaration = 9,
    [Display(Name = "خروج از انبار")] OutComeWareHouse = 10,
    [Display(Name = "هزینه اداری")] AdministrativeCost = 11,
    [Display(Name = "انتقال وجه")] MoneyTransfer = 12,
    [Display(Name = "فروش")] Sale = 13,
    /// <summary>
    /// The document type whose tracking number AlbenorAccountingService numbers per day with the
    /// center's complete code.
    /// </summary>
    CarearOrder = 14
}
