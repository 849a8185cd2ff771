/*
 * Filters, sorting and paging for the report of services done in receptions. Beside the date-time
 * filter, it narrows by reception, patient, insurance contracts and insurances, service details
 * and groups, device, assistants, creators, doctors, body organs, departments, lab test status,
 * answer date and whether a result exists. Most filters are nullable or collections with no
 * initializer, so they stay unset when they are not sent.
 */
using VelraNo.Shared.AppEnums;
using VelraNo.Application.DTOs.Requests.Gallery;

namespace VelraNo.Application.DTOs.Requests.Report;

public class GetReceptionDoneServicesReportParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public TimeSpan? FromTime { get; set; }
    public DateTime? UpTo { get; set; }
    public DateTime? From { get; set; }
    public int? CustomId { get; set; }
    public int? PatientCustomId { get; set; }
    public int? PatientId { get; set; }
    /// <summary>
    /// OrderBy has no default value here, so it stays null when it is not sent.
    /// </summary>
    public OrderListType? OrderBy { get; set; }
    public bool? LoadDrugs { get; set; }
    public bool? LoadBodyOrgans { get; set; }
    public int[] InsuranceContractIds { get; set; }
    public int[] SupplementInsuranceContractIds { get; set; }
    public List<int> CenterServiceDetailIds { get; set; }
    public int? DeviceId { get; set; }
    public List<int> ServiceDetailIds { get; set; }
    public int? ServiceDetailGroupId { get; set; }
    public bool? IsDelete { get; set; }
    public int? ReceptionId { get; set; }
    public bool? DentalReport { get; set; }
    public int[] AssistantIds { get; set; }
    public List<int> CreatorIds { get; set; }
    public List<int> InsuranceIds { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public List<int> SupplementInsuranceIds { get; set; }
    public int[] DoctorIds { get; set; }
    public List<int> BodyOrgans { get; set; }
    /// <summary>
    /// StatusId is a nullable LabTestStatus, so a missing value differs from every status.
    /// </summary>
    public LabTestStatus? StatusId { get; set; }
    public DateTime? AnswerDate { get; set; }
    public bool? HaveResult { get; set; }
    public List<int> DepartmentIds { get; set; }
    public int? ReceptionCustomId { get; set; }
    public int CenterId { get; set; }
    public int ReceptionNumber { get; set; }
    public DateTime CreateDateFrom { get; set; }
    public DateTime CreateDateTo { get; set; }
    public int CenterInfactionId { get; set; }
    public int CenterServiceDetailId { get; set; }
    public int ReceptionTypeId { get; set; }
    /// <summary>
    /// Paging is spread over CurrentPage, PageNumber, PageSize, UseExcelPaginate, SortBy and
    /// LastId. When not sent, these default to 0, false or null.
    /// </summary>
    public int CurrentPage { get; set; }
    public int PageSize { get; set; }
    public bool UseExcelPaginate { get; set; }
    public string SortBy { get; set; }
    public int? LastId { get; set; }
    public bool IsShowEndingTreatment { get; set; }
    public int DoctorId { get; set; }
    public int UserId { get; set; }
    public int PageNumber { get; set; }
}
