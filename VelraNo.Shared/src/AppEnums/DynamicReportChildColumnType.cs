/*
 * Lists the figures a child column of a dynamic report can show, each with a Persian label from
 * the DataAnnotations Display attribute. The values run from 0 to 42 with no gaps, so each choice
 * is identified by its number, not its member name.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Which figure a child column of a dynamic report shows.
/// </summary>
public enum DynamicReportChildColumnType
{
    /// <summary>
    /// None is 0, the default of any unset field of this enum. A column with no type chosen
    /// therefore reads as None rather than as a figure.
    /// </summary>
    [Display(Name = "هیچ")] None = 0,
    [Display(Name = "سفارشی")] Custom = 1,
    [Display(Name = "عنوان")] Title = 2,
    [Display(Name = "تعداد")] Count = 3,
    [Display(Name = "مبلغ کل")] TotalAmount = 4,
    [Display(Name = "بانک")] Bank = 5,
    [Display(Name = "تخفیف")] Discount = 6,
    [Display(Name = "بیمه")] Insurance = 7,
    [Display(Name = "بیمه تکمیلی")] SupplementInsurance = 8,
    [Display(Name = "اعتبار")] Credit = 9,
    [Display(Name = "سهم مرکز")] CenterShare = 10,
    [Display(Name = "سهم پزشک")] DoctorShare = 11,
    [Display(Name = "سهم پزشک با اضافات")] DoctorShareWithPlus = 12,
    [Display(Name = "سهم بیمار")] PatientShare = 13,
    [Display(Name = "سهم بیمار از بیمه")] PatientInsuranceShare = 14,
    [Display(Name = "سهم بیمار از بیمه تکمیلی")] PatientSupplementInsuranceShare = 15,
    [Display(Name = "سهم هفت درصد بیمار")] PatientSevenShare = 16,
    [Display(Name = "گروه")] Group = 17,
    [Display(Name = "گروه خدمت")] ServiceGroup = 18,
    [Display(Name = "گروه های گزارش خدمت")] ReportServiceGroups = 19,
    [Display(Name = "خدمت")] Service = 20,
    [Display(Name = "هزینه خدمت")] ServiceCost = 21,
    [Display(Name = "تعداد خدمت")] ServiceCount = 22,
    /// <summary>
    /// DoneServiceTitle is 23 here but 12 in DynamicReportHeadColumnType. The two enums' numbers do
    /// not line up, so a value of one cannot be cast to the other.
    /// </summary>
    [Display(Name = "عنوان خدمت")] DoneServiceTitle = 23,
    [Display(Name = "تخصص")] Profession = 24,
    [Display(Name = "قراردادهای بیمه")] InsuranceContracts = 25,
    [Display(Name = "قراردادهای بیمه تکمیلی")] SupplementInsuranceContracts = 26,
    [Display(Name = "ریز درآمد مرکز")] CenterIncomeDetails = 27,
    [Display(Name = "نقدی حضوری")] CashInPersonal = 28,
    [Display(Name = "تفاوت تعرفه تخفیف")] DifferenceInTariffDiscount = 29,
    [Display(Name = "نقدی بیمه پزشک")] DoctorCashInsurance = 30,
    [Display(Name = "نقدی بیمه تکمیلی پزشک")] DoctorCashSupplementInsurance = 31,
    [Display(Name = "حق الزحمه پزشک")] DoctorHonorarium = 32,
    [Display(Name = "سهم بیمه")] InsuranceShare = 33,
    [Display(Name = "مانده نهایی")] LastMoney = 34,
    [Display(Name = "مبلغ پیش از بیمه")] PreInsuranceAmount = 35,
    [Display(Name = "تعداد خدمت درخواستی")] RequestedServiceQuantity = 36,
    [Display(Name = "تعرفه خدمت درخواستی")] RequestedServiceTariff = 37,
    [Display(Name = "کسورات تعرفه")] TariffDeductibles = 38,
    [Display(Name = "سهم بیمه از تعرفه")] TariffInsuranceShare = 39,
    [Display(Name = "پرداخت نشده توسط بیمار")] UnpaidByPatient = 40,
    [Display(Name = "مقدماتی")] Preliminary = 41,
    /// <summary>
    /// Add new members after Supplement (42) so that no existing number shifts to a different
    /// member.
    /// </summary>
    [Display(Name = "تکمیلی")] Supplement = 42
}
