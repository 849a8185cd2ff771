/*
 * Lists done services summed per service group, with the same amounts as
 * DoneServicesReportResponse.QueryResult plus a count and the group name.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

public class GetDoneServiceGroupReportResponse
{
    public List<ListDto> List { get; set; }

    public class ListDto
    {
        public int Count { get; set; }
        public string ServiceGroupName { get; set; }
        public long ServiceCost { get; set; }
        public long ServiceDiscount { get; set; }
        public long CenterDiscount { get; set; }
        public long Discount { get; set; }
        public long InsuranceContractDiscount { get; set; }
        public long SupplementInsuranceContractDiscount { get; set; }
        public long SupplementInsuranceShareAmount { get; set; }
        public long InsuranceShareAmount { get; set; }
        public long PatientShare { get; set; }
        /// <summary>
        /// Nullable, so a group's row can carry no difference amount.
        /// </summary>
        public long? DiffAmount { get; set; }
    }
}
