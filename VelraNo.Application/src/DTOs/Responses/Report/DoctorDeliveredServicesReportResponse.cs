/*
 * Pairs the doctor delivered-services rows with a single insurances text.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

public class DoctorDeliveredServicesReportResponse
{
    public List<DoctorDeliveredServicesReportDetails> Data { get; set; }
    public string Insurances { get; set; }
}
