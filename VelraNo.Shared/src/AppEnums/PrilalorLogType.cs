/*
 * Action codes for log entries, each paired with a Persian label through DisplayAttribute. Values
 * run without gaps from 0 to 52 in declaration order, so the number is what a stored entry refers
 * to. Names and labels do not always match: some labels end in a trailing space, and several
 * members with different names share almost the same label.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum PrilalorLogType
{
    /// <summary>
    /// LoginFailed is 0, so an uninitialized value of this type reads as a failed login, not as an
    /// unset value.
    /// </summary>
    [Display(Name     = "ورود ناموفق به سیستم")]
    LoginFailed = 0,

    [Display(Name     = "ورود به سیستم")]
    Login = 1,

    [Display(Name     = "خروج از سیستم")]
    Logout = 2,
    [Display(Name     = "ثبت بیمار در سیستم")]
    AddPatient = 3,
    [Display(Name = "ویرایش پرونده")]
    EditPatient = 4,

    [Display(Name = "حذف بیمار")]
    DeletePatient = 5,

    [Display(Name = "ثبت پزشک جدید")]
    AddDoctor = 6,

    [Display(Name = "ویرایش اطلاعات پزشک ")]
    EditDoctor = 7,

    [Display(Name = "حذف اطلاعات پزشک ")]
    DeleteDoctor = 8,

    [Display(Name = "افزودن تصویر در پرونده بیمار")]
    AddGallery = 9,

    [Display(Name = "ویرایش تصویر پرونده بیمار")]
    EditGallery = 10,

    [Display(Name = "حذف تصویر پرونده بیمار")]
    DeleteGallery = 11,

    /// <summary>
    /// AddReception (12) and CreateReception (49) carry nearly the same label but are different
    /// values, so code checking for a reception entry must test the exact number it wrote.
    /// </summary>
    [Display(Name = "ثبت پذیرش")] AddReception = 12,

    [Display(Name = "ویرایش پذیرش")] EditReception = 13,

    [Display(Name = "ابطال پذیرش")] RevokeReception = 14,

    /// <summary>
    /// The doctor reservation codes are 15, 16 and 32. The bulk delete is not next to the single
    /// ones because 17 to 31 were placed in between.
    /// </summary>
    [Display(Name = "ثبت نوبت پزشک ")]
    ReserveTime = 15,

    [Display(Name = "حذف نوبت پزشک ")]
    DeleteReserveTime = 16,

    [Display(Name = "ثبت نسخه دارویی")]
    AddDrugElectronicPrescribe = 17,

    [Display(Name = "ویرایش نسخه دارویی")]
    EditDrugElectronicPrescribe = 18,

    [Display(Name = "حذف نسخه دارویی")]
    DeleteDrugElectronicPrescribe = 19,

    [Display(Name = "ثبت نسخه پاراکلینیک")]
    AddParaClinicElectronicPrescribe = 20,

    [Display(Name = "ویرایش نسخه پاراکلینیک")]
    EditParaClinicElectronicPrescribe = 21,

    [Display(Name = "حذف نسخه پاراکلینیک")]
    DeleteParaClinicElectronicPrescribe = 22,

    [Display(Name = "ثبت اطلاعات آزمایش")]
    AddTextLaboratory = 23,

    [Display(Name = "ویرایش اطلاعات آزمایش")]
    EditTextLaboratory = 24,

    [Display(Name = "حذف اطلاعات آزمایش")]
    DeleteTextLaboratory = 25,
    [Display(Name = "ثبت علائم حیاتی ")]
    AddTextVitalSign = 26,
    [Display(Name = "ویرایش علائم حیاتی ")]
    EditVitalSign = 27,
    [Display(Name = "حذف علائم حیاتی ")]
    DeleteVitalSign = 28,
    [Display(Name = "حذف بیمار از صف")]
    DeleteFromQueue = 29,
    [Display(Name = "تشکیل پرونده")]
    AssignPatientToCenterOrDoctor = 30,
    [Display(Name = "ویزیت")]
    Visit = 31,
    [Display(Name = "حذف کلی نوبت پزشک ")]
    DeleteAllReserveTime = 32,
    /// <summary>
    /// Device reservation codes 33 to 35 follow the doctor pattern of add, delete one and delete
    /// all.
    /// </summary>
    [Display(Name = "ثبت نوبت دستگاه ")]
    ServiceDeviceReserveTime = 33,
    [Display(Name = "حذف نوبت دستگاه ")]
    ServiceDeviceDeleteReserveTime = 34,
    [Display(Name = "حذف کلی نوبت دستگاه ")]
    ServiceDeviceDeleteAllReserveTime = 35,
    /// <summary>
    /// Assistant reservation codes 36 to 38 repeat the same add, delete one and delete all pattern
    /// as the device group.
    /// </summary>
    [Display(Name = "ثبت نوبت دستیار ")]
    AssistantReserveTime = 36,
    [Display(Name = "حذف نوبت دستیار ")]
    AssistantDeleteReserveTime = 37,
    [Display(Name = "حذف کلی نوبت دستیار ")]
    AssistantDeleteAllReserveTime = 38,
    [Display(Name = "ثبت تعرفه ")]
    CreateCenterTariff = 39,
    [Display(Name = "ویرایش تعرفه ")]
    UpdateCenterTariff = 40,
    [Display(Name = "حذف تعرفه ")]
    DeleteCenterTariff = 41,
    [Display(Name = "ثبت قرارداد ")]
    CreateInsuranceContract = 42,
    [Display(Name = "ویرایش قرارداد ")]
    UpdateInsuranceContract = 43,
    [Display(Name = "حذف قرارداد ")]
    DeleteInsuranceContract = 44,
    [Display(Name = "ثبت آزمایش تجویزی ")]
    AddPrescribedLaboratory = 45,
    [Display(Name = "حذف آزمایش تجویزی ")]
    DeletePrescribedLaboratory = 46,
    /// <summary>
    /// The name WaitingVisit holds only the wait state, while its label describes removing the
    /// patient from the visit waiting list.
    /// </summary>
    [Display(Name = "حذف از لیست انتظار ویزیت ")]
    WaitingVisit = 47,
    [Display(Name = "ویرایش تعرفه پیش فرض ")]
    CenterTariffDefaultUpdate = 48,
    [Display(Name = "ثبت پذیرش ")]
    CreateReception = 49,
    [Display(Name = "ویرایش کلی برنامه زمانی پزشک ")]
    UpdateDoctorTimeTableFullLog = 50,
    /// <summary>
    /// StartTime and EndTime, 51 and 52, log the start and end of work rather than a record change.
    /// </summary>
    [Display(Name = "شروع کار")]
    StartTime = 51,
    [Display(Name = "پایان کار")]
    EndTime = 52
}
