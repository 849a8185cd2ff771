/*
 * Filters for listing services: an optional name and department, plus two flags that default to
 * false.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    public class GetServicesForReserveTimeParams
    {
        public string? ServiceName { get; set; }
        public int? DepartmentId { get; set; }
        public bool DoctorServices { get; set; }
        public bool CenterServices { get; set; }
    }
}
