using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class GetDoctorReserveTimeParamsV2
{
    public int DepartmentId { get; set; }
    /// <summary>
    /// کد پزشک
    /// </summary>
    public int DoctorId { get; set; }

    /// <summary>
    /// Optional narrowing to one shift range. Null leaves it unset.
    /// </summary>
    public int? CenterDoctorShiftRangeId { get; set; }

    /// <summary>
    /// تاریخ درخواستی
    /// </summary>
    public DateTime? InputDate { get; set; }

    /// <summary>
    /// Same 1 to 7 rule as the assistant query; an omitted value, bound as 0, fails.
    /// </summary>
    [Range(1, 7)]
    public int NextDays { get; set; }

    /// <summary>
    /// Null lists every slot of a shift; true caps them at the shift's MaxReserveForDay, false at
    /// its MaxNonReserveForDay.
    /// </summary>
    public bool? IsTurnOutRange { get; set; }
}
