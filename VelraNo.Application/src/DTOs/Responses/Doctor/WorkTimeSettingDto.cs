namespace VelraNo.Application.DTOs.Responses.Doctor;

/// <summary>
/// The standard work days and hours of a staff member's month.
/// </summary>
public class WorkTimeSettingDto
{
    public int StandardWorkDays { get; set; }
    public decimal StandardWorkHours { get; set; }
}
