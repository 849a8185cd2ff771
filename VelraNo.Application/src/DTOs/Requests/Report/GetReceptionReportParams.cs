/*
 * Filters, sorting and paging for the reception report. It narrows receptions by the date-time
 * filter, doctors, assistants, patient, services, insurance contracts and insurances, financial
 * state, account documents, approval, group, departments, rooms, external doctors, creators,
 * reagents and prescription date. Several filters appear both as a single id and as a collection,
 * such as DoctorId with DoctorIds and InsuranceId with InsuranceIds.
 */
using VelraNo.Shared.AppEnums;
using VelraNo.Application.DTOs.Requests.Gallery;

namespace VelraNo.Application.DTOs.Requests.Report;

public class GetReceptionReportParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public TimeSpan? FromTime { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public bool? IsDelete { get; set; }
    /// <summary>
    /// DoctorIds and AssistantIds are arrays while the later id filters are lists. None of them has
    /// an initializer, so each is null unless it is sent.
    /// </summary>
    public int[] DoctorIds { get; set; }
    public int[] AssistantIds { get; set; }
    public bool? IsConsolidatedAccountDocument { get; set; }
    /// <summary>
    /// When this member is not set, OrderBy holds DescendingDate rather than null.
    /// </summary>
    public OrderListType? OrderBy { get; set; } = OrderListType.DescendingDate;
    public int? CustomId { get; set; }
    public int? PatientCustomId { get; set; }
    public string? PatientName { get; set; }
    public bool? HasRentalDevice { get; set; }
    public int? ServiceId { get; set; }
    public int? InsuranceContractId { get; set; }
    public int[] InsuranceContractIds { get; set; }
    public bool? HaveElectronicPrescribe { get; set; }
    public bool? IsVisited { get; set; }
    public string SamadCode { get; set; }
    public int? PatientId { get; set; }
    public List<int> CenterServiceDetailIds { get; set; }
    public List<int> ServiceDetailIds { get; set; }
    public ReceptionFinancialState? ReceptionFinancialState { get; set; }
    public bool? HaveAccountDocument { get; set; }
    public bool? NeedApproval { get; set; }
    public int? GroupId { get; set; }
    public List<int> DepartmentIds { get; set; }
    public List<int> RoomIds { get; set; }
    public List<int> ExternalDoctorIds { get; set; }
    public List<int> SupplementInsuranceIds { get; set; }
    public List<int> SupplementInsuranceContractIds { get; set; }
    public List<int> CreatorIds { get; set; }
    public List<int> ReagentIds { get; set; }
    public List<int> InsuranceIds { get; set; }
    public DateTime? PrescriptionDate { get; set; }
    /// <summary>
    /// The non-nullable members from here on fall back to 0, false, null or DateTime.MinValue when
    /// they are not sent. They therefore cannot signal an absent filter the way the nullable
    /// members above can.
    /// </summary>
    public int CenterId { get; set; }
    public int ReceptionNumber { get; set; }
    public DateTime CreateDateFrom { get; set; }
    public DateTime CreateDateTo { get; set; }
    public int CenterInfactionId { get; set; }
    public int CenterServiceDetailId { get; set; }
    public int ReceptionTypeId { get; set; }
    /// <summary>
    /// Paging comes as CurrentPage, PageNumber and PageSize, with UseExcelPaginate, SortBy and
    /// LastId alongside.
    /// </summary>
    public int CurrentPage { get; set; }
    public int PageSize { get; set; }
    public int DoctorId { get; set; }
    public int InsuranceId { get; set; }
    public int SupplementaryInsuranceId { get; set; }
    public string DoctorUserName { get; set; }
    public string DoctorType { get; set; }
    public string PaymentType { get; set; }
    public bool UseExcelPaginate { get; set; }
    public string SortBy { get; set; }
    public int? LastId { get; set; }
    public int CompanyId { get; set; }
    public List<int> HaveFilledResumeIds { get; set; }
    public int PageNumber { get; set; }
    public DateTime ReceptionDateFrom { get; set; }
    public DateTime ReceptionDateTo { get; set; }
    public bool IsDeletedReception { get; set; }
}
