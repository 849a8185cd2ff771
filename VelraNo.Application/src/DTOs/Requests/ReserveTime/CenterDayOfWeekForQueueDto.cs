namespace VelraNo.Application.DTOs.Requests.ReserveTime;

/// <summary>
/// One day of a center asked for a doctor's reserve times (DoctorId) or for one shift range
/// (CenterDoctorShiftRangeId), with the working span and the shift ranges of that day.
/// </summary>
public class CenterDayOfWeekForQueueDto
{
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public DateTime Date { get; set; }
    public int? DoctorId { get; set; }
    public int? CenterDoctorShiftRangeId { get; set; }
    /// <summary>
    /// The working span of the day: the first range's start to the last range's end.
    /// </summary>
    public CenterDayForQueueDto Day { get; set; } = new();
    public List<CenterDayForQueueDto> Days { get; set; } = [];
    public List<CenterDayShiftRange> ShiftRanges { get; set; } = [];
    /// <summary>
    /// The asked shift range, or with a doctor the whole day as one range.
    /// </summary>
    public ShiftRange CenterDoctorShiftRange { get; set; }
}

/// <summary>
/// A span of a day and its slot length.
/// </summary>
public class CenterDayForQueueDto
{
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    public TimeSpan TimeBetweenTwoVisit { get; set; }
    public int? MaxReserveForDay { get; set; }
}

/// <summary>
/// A shift range of a day: its span, slot length and capacity.
/// </summary>
public class ShiftRange
{
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    public TimeSpan TimeBetweenTwoAppointments { get; set; }
    public int CapacityPerShift { get; set; }
    public int DailyCapacity { get; set; }
}

/// <summary>
/// A shift range in its order of the day (ShiftRange, from 1), with its caps of reserved and
/// non-reserved visits.
/// </summary>
public class CenterDayShiftRange : ShiftRange
{
    public int ShiftRange { get; set; }
    public int? CenterDoctorShiftRangeId { get; set; }
    public int? MaxReserveForDay { get; set; }
    public int? MaxNonReserveForDay { get; set; }
}
