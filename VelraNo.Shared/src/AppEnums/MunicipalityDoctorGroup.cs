/*
 * Groups a doctor is filed under, numbered 1 to 5.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum MunicipalityDoctorGroup
{
    [Display(Name = "پزشک")] Doctor = 1,
    [Display(Name = "دندانپزشک")] Dentist = 2,
    [Display(Name = "ماما")] Midwife = 3,
    [Display(Name = "پيراپزشک")] Paramedic = 4,
    /// <summary>
    /// PublicClinics sits beside the person groups although its label names a clinic, not a person.
    /// </summary>
    [Display(Name = "درمانگاه عمومی")] PublicClinics = 5
}
