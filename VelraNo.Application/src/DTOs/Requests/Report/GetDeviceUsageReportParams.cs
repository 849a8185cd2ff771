/*
 * Filters for the device usage report: the date-time filter, a center and asset item, doctors,
 * assistants, insurances and supplementary insurances, creator, patient by id or custom id,
 * department, devices and paging. CreatorId, PatientId, PatientCustomId, IsDelete and DepartmentId
 * are nullable, and the collections stay null unless they are sent. PageNumber and PageSize
 * default to 0.
 */
using VelraNo.Shared.AppEnums;
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetDeviceUsageReportParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public TimeSpan? FromTime { get; set; }
    public DateTime? UpTo { get; set; }
    public DateTime? From { get; set; }
    public int CenterId { get; set; }
    public int AssetItemId { get; set; }
    public int[] DoctorIds { get; set; }
    public int[] AssistantIds { get; set; }
    public List<int> InsuranceIds { get; set; }
    public List<int> SupplementInsuranceIds { get; set; }
    public int? CreatorId { get; set; }
    public int? PatientId { get; set; }
    public int? PatientCustomId { get; set; }
    public bool? IsDelete { get; set; }
    public int? DepartmentId { get; set; }
    public List<int> DeviceIds { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
