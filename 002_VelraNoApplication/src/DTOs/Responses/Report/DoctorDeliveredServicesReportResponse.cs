namespace VelraNo.Application.DTOs.Responses.Report;

public class DoctorDeliveredServicesReportResponse
{
    public byte[] Data { get; set; }
    public string Insurances { get; set; }
}
