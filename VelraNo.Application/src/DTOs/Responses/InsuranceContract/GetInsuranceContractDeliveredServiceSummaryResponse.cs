/*
 * One summary row per service: its count, total service cost and total insurance share.
 */
namespace VelraNo.Application.DTOs.Responses.InsuranceContract;

public class GetInsuranceContractDeliveredServiceSummaryResponse
{
    public string ServiceName { get; set; }
    public int Count { get; set; }
    public long TotalServiceCost { get; set; }
    public long TotalInsuranceShareAmount { get; set; }
}
