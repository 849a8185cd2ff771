/*
 * Date-time filter, insurances and paging for the used or sold materials report. Unlike the other
 * report filters here, PageNumber and PageSize are nullable.
 */
using VelraNo.Shared.AppEnums;
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetUsedOrSaleMaterialsReportParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public TimeSpan? FromTime { get; set; }
    public DateTime? UpTo { get; set; }
    public DateTime? From { get; set; }
    public List<int> InsuranceIds { get; set; }
    public int? PageNumber { get; set; }
    public int? PageSize { get; set; }
}
