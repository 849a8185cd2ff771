using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Who bought on a sale factor: a patient (CustomerId is the patient's number), a doctor
/// (CustomerId is the doctor's id) or anyone else.
/// </summary>
public enum SaleCustomerType
{
    [Display(Name = "بیمار")] Patient = 1,
    [Display(Name = "پزشک")] Doctor = 2,
    [Display(Name = "سایرین")] Others = 3
}
