/*
 * Filters for the municipality report: a required InsuranceId and many optional filters, with each
 * date bound split into a date and a separate time of day.
 */
namespace VelraNo.Application.DTOs.Requests.MunicipalityReport;

public class GetMunicipalityReportParams
{
    public int InsuranceId { get; set; }
    public OrderListType? OrderBy { get; set; }
    /// <summary>
    /// From and FromTime are separate nullable values, as are UpTo and UpToTime, so either part of
    /// a bound can be set without the other.
    /// </summary>
    public DateTime? From { get; set; }
    public TimeSpan? FromTime { get; set; }
    public int[] InsuranceContractIds { get; set; }
    public int[] SupplementInsuranceContractIds { get; set; }
    public DateTime? UpTo { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public List<int> CenterServiceDetailIds { get; set; }
    public int? DeviceId { get; set; }
    public List<int> ServiceDetailIds { get; set; }
    public int? PatientId { get; set; }
    public int? ServiceDetailGroupId { get; set; }
    public bool? IsDelete { get; set; }
    public int? ReceptionId { get; set; }
    public int[] AssistantIds { get; set; }
    public List<int> CreatorIds { get; set; }
    /// <summary>
    /// A single InsuranceId sits beside this InsuranceIds list, and SupplementInsuranceId beside
    /// SupplementInsuranceIds. The id collections mix arrays, lists and ICollection, and each stays
    /// null when absent.
    /// </summary>
    public List<int> InsuranceIds { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public List<int> SupplementInsuranceIds { get; set; }
    public int[] DoctorIds { get; set; }
    public ICollection<int> BodyOrgans { get; set; }
    public LabTestStatus? StatusId { get; set; }
    public DateTime? AnswerDate { get; set; }
    public bool? HaveResult { get; set; }
    public List<int> DepartmentIds { get; set; }
    public int? ReceptionCustomId { get; set; }
}
