/*
 * Query parameters for a doctor's reserve times between From and UpTo, with inherited center
 * fields.
 */
using VelraNo.Services.Dto.Requests;


namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class GetDoctorReserveTimeRangeParams : BaseCenterDto
{
    public int DoctorId { get; set; }
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
}
