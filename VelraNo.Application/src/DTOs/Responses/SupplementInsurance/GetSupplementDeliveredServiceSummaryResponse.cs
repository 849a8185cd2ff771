/*
 * One summary row per service: its count, total cost and total insurance share.
 */
namespace VelraNo.Application.DTOs.Responses.SupplementInsurance;

public class GetSupplementDeliveredServiceSummaryResponse
{
    public string ServiceName { get; set; }
    public int Count { get; set; }
    public long TotalServiceCost { get; set; }
    public long TotalInsuranceShareAmount { get; set; }
}
