/*
 * SMS kinds sent by the system. Each Display Name holds a template code string rather than a
 * readable label, except WithoutPattern, whose name is "1".
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum SmsPatternType
{
    [Display(Name = "4707_013")]
    CreateArchive = 2,

    [Display(Name = "4707_014")]
    AddReserveTime = 3,
    /// <summary>
    /// AddReserveTime2 is 11 although it is declared next to AddReserveTime, so values do not
    /// follow declaration order and a lookup must go by number.
    /// </summary>
    [Display(Name = "4707_027")]
    AddReserveTime2 = 11,

    [Display(Name = "4707_015")]
    CancelReserveTime = 4,

    [Display(Name = "4707_016")]
    CancelAllReserveTime = 5,

    [Display(Name = "4707_018")]
    Prescribe = 6,

    [Display(Name = "4707_008")]
    ConfirmCode = 7,

    /// <summary>
    /// WithoutPattern takes 1 though it is declared after 7. Its name is a plain number, not a
    /// template code.
    /// </summary>
    [Display(Name = "1")] WithoutPattern = 1,
    [Display(Name = "4707_023")] RegisterNewDoctor = 8,

    [Display(Name = "4707_024")] ParaClinicReport = 9,
    [Display(Name = "4707_026")] AddGallery = 10,

    [Display(Name = "4707_030")] WithdrawWalletChargeNotification = 12,
    [Display(Name = "4707_029")] DepositWalletChargeNotification = 13,
    [Display(Name = "4707_031")] DebtSettlementNotification = 14,
    [Display(Name = "4707_032")] SendAccountingCheckNotification = 15,

    /// <summary>
    /// This member is 17, right after 15; no member takes 16.
    /// </summary>
    [Display(Name = "4707_033")] SendPatientBirthDayNotification = 17,

    [Display(Name = "4707_048")] SendPatientAfterReception = 18,

    /// <summary>
    /// Link to a patient's gallery images; its template code is not given here.
    /// </summary>
    SendGalleryImagesLink = 19
}
