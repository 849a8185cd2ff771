/*
 * Report filter by date range and contract id, extending BaseCenterDto.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Responses.SupplementInsurance;

public class GetSupplementInsuranceReportParams : BaseCenterDto
{
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
    public int SupplementInsuranceContractId { get; set; }
}
