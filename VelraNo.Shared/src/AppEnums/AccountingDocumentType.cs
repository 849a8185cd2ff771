using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The kind of an accounting document: a daily document, the document of one reception, or the
/// one document that gathers several receptions.
/// </summary>
public enum AccountingDocumentType
{
    [Display(Name = "روزانه")] Daily = 1,
    [Display(Name = "سند پذیرش")] ReceptionAccountDocument = 2,
    [Display(Name = "سند تجمیعی پذیرش")] ConsolidatedReceptionAccountDocument = 3,
    [Display(Name = "دریافت و پرداخت")] ReceiptAndPayment = 4,
    [Display(Name = "گردش حساب")] AccountTurnover = 5,
    [Display(Name = "ثبت آرتیکل")] ArticlesRecord = 6,
    [Display(Name = "حسابداری")] Accountant = 7,
    [Display(Name = "سند دائم")] PermanentDocument = 8,
    [Display(Name = "دریافت")] Receipt = 9,
    [Display(Name = "پرداخت بیمار")] PatientPayment = 10,
    [Display(Name = "قطعی")] Final = 11
}
