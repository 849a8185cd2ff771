/*
 * Filters, sorting and paging for the report of materials used in receptions. It narrows by the
 * date-time filter, material, material insurance amount, creator, doctor, patient, insurance and
 * department, several of these both as one nullable id and as a collection, such as CreatorId with
 * CreatorIds. StartDate, EndDate, CenterId, CurrentPage, PageSize and UseExcelPaginate are
 * non-nullable and default to DateTime.MinValue, 0 or false when they are not sent.
 */
using VelraNo.Shared.AppEnums;
using VelraNo.Application.DTOs.Requests.Gallery;

namespace VelraNo.Application.DTOs.Requests.Report;

public class GetReceptionUsedMaterialReportParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public TimeSpan? FromTime { get; set; }
    public DateTime? UpTo { get; set; }
    public DateTime? From { get; set; }
    public OrderListType? OrderBy { get; set; }
    public int? MaterialId { get; set; }
    public int? CreatorId { get; set; }
    public int? DoctorId { get; set; }
    public int? PatientId { get; set; }
    public int? MaterialInsuranceAmountId { get; set; }
    public int? InsuranceId { get; set; }
    public List<int> InsuranceIds { get; set; }
    public int? DepartmentId { get; set; }
    public List<int> CreatorIds { get; set; }
    public int[] DoctorIds { get; set; }
    public int[] AssistantIds { get; set; }
    public List<int> DepartmentIds { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int CenterId { get; set; }
    public int CurrentPage { get; set; }
    public int PageSize { get; set; }
    public bool UseExcelPaginate { get; set; }
    public string SortBy { get; set; }
    public int? LastId { get; set; }
}
