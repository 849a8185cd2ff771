using VelraNo.Application.DTOs.Responses.InsuranceContract;

namespace VelraNo.Application.DTOs.Requests.Report;

public class GetDashboardAdminStatsDto
{
    public ICollection<global::VelraNo.Domain.Entities.Reception> Receptions { get; set; }
    public string VisitedReceptions { get; set; }
    public string NotVisitedReceptions { get; set; }
    public bool CancelledReceptions { get; set; }
    public ICollection<InsuranceContractServiceResponse>? Services { get; set; }
    public string NotPaidSalary { get; set; }
    public string PaidSalary { get; set; }
    public string NewPatients { get; set; }
    public string NotResultServices { get; set; }
    public string SmsCredit { get; set; }
    public string? User { get; set; }
}
