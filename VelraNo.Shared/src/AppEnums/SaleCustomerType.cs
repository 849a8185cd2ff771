using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Who bought on a sale factor: a patient (the factor's PatientId), a doctor (its DoctorId) or
/// anyone else.
/// </summary>
public enum SaleCustomerType
{
    [Display(Name = "بیمار")] Patient = 1,
    [Display(Name = "پزشک")] Doctor = 2,
    [Display(Name = "سایرین")] Others = 3
}
