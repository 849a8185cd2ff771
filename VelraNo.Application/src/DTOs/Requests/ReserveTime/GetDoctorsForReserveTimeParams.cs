/*
 * Query parameter for the doctor list; DepartmentId is optional and nullable.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class GetDoctorsForReserveTimeParams
{
    public int? DepartmentId { get; set; }
}
