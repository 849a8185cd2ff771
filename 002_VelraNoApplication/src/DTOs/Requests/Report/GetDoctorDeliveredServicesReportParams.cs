namespace VelraNo.Application.DTOs.Requests.Report;

public class GetDoctorDeliveredServicesReportParams
{
    public int UserId { get; set; }
}
