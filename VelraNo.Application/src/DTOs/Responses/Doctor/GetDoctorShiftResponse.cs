namespace VelraNo.Application.DTOs.Responses.Doctor;

public class GetDoctorShiftResponse
{
    /// <summary>
    /// The shift range's id, day and hours.
    /// </summary>
    public int Id { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    public VelraNo.Shared.AppEnums.ShiftType ShiftType { get; set; }
}
