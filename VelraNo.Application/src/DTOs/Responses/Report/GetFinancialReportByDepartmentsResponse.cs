/*
 * Lists per-department financial totals: the discount, insurance and supplement insurance amounts,
 * and what was received.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

public class GetFinancialReportByDepartmentsResponse
{
    public List<ListDetail> List { get; set; }

    public class ListDetail
    {
        public string DepartmentName { get; set; }
        public long Discount { get; set; }
        public long SupplementInsuranceAmount { get; set; }
        public long InsuranceAmount { get; set; }
        public long Received { get; set; }
    }
}
