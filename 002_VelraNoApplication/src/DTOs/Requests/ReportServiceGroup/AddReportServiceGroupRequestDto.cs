using VelraNo.Application.DTOs.Responses.InsuranceContract;

namespace VelraNo.Application.DTOs.Requests.ReportServiceGroup;

public class AddReportServiceGroupRequestDto
{
    public ICollection<InsuranceContractServiceResponse>? Services { get; set; }
    public int DoctorId { get; set; }
}
