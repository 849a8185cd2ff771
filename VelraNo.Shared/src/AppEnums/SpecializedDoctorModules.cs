/*
 * Specialized modules a doctor can use, numbered 1 to 3.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum SpecializedDoctorModules
{
    [Display(Name = "دندان پزشکی")] Dental = 1,

    [Display(Name = "فیزیوتراپی")] Physiotherapy = 2,

    [Display(Name = "تصویر برداری")] Imaging = 3
}
