/*
 * Attaches insurance contract services to the treatment session named by TreatmentPeriodTimeId.
 * Services may be null.
 */
using VelraNo.Application.DTOs.Responses.InsuranceContract;

namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

public class AddTreatmentPeriodTimeServiceRangeDto
{
    public int TreatmentPeriodTimeId { get; set; }
    public ICollection<InsuranceContractServiceResponse>? Services { get; set; }
}
