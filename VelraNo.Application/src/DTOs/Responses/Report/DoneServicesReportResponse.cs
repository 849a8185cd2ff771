/*
 * Defines the row type of the done-services report and, nested in it, the sum type QueryResult. A
 * paged list carries rows of the one type and a list of the other side by side.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// One done service of the done-services report, with its amounts; QueryResult holds the sums of
/// one reception's services.
/// </summary>
public class DoneServicesReportResponse
{
    public int Id { get; set; }
    public int ReceptionId { get; set; }
    public int Count { get; set; }
    public long ServiceCost { get; set; }
    public long ServiceDiscount { get; set; }
    public long CenterDiscount { get; set; }
    public long Discount { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public long PatientShare { get; set; }
    public DateTime CreateDate { get; set; }

    /// <summary>
    /// Splits discounts more finely than a row does, adding the insurance and supplement insurance
    /// contract discounts. DiffAmount is nullable, so a sum may carry no difference at all.
    /// </summary>
    public class QueryResult
    {
        public long ServiceCost { get; set; }
        public long ServiceDiscount { get; set; }
        public long CenterDiscount { get; set; }
        public long Discount { get; set; }
        public long InsuranceContractDiscount { get; set; }
        public long SupplementInsuranceContractDiscount { get; set; }
        public long SupplementInsuranceShareAmount { get; set; }
        public long InsuranceShareAmount { get; set; }
        public long PatientShare { get; set; }
        public long? DiffAmount { get; set; }
    }
}
