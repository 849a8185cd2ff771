using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Kind of a center department, values 1 to 4; receipt layouts and report filters are chosen by
/// it.
/// </summary>
public enum DepartmentType
{
    [Display(Name = "عمومی")] General = 1,
    [Display(Name = "آزمایشگاه")] Laboratory = 2,
    [Display(Name = "پاراکلینیک")] ParaClinic = 3,
    [Display(Name = "فیزیوتراپی")] Physiotherapy = 4
}
