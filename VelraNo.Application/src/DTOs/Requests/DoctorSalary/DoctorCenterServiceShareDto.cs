namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

/// <summary>
/// The doctor's share of one service (Id is the service detail id), as DoctorCenterService holds it.
/// </summary>
public class DoctorCenterServiceShareDto
{
    public int Id { get; set; }
    public long? DoctorShare { get; set; }
    public decimal? DoctorSharePercent { get; set; }
    public int? HolidayDoctorSharePercent { get; set; }
    public long? HolidayDoctorShare { get; set; }
}
