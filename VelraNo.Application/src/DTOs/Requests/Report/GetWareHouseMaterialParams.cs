/*
 * Filters for the warehouse materials report: the date-time filter, insurance and supplementary
 * insurance each as one nullable id or a list, a center, a warehouse type string, and start and
 * end dates. StartDate and EndDate are DateTime.MinValue when they are not sent.
 */
using VelraNo.Shared.AppEnums;
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetWareHouseMaterialParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public TimeSpan? FromTime { get; set; }
    public DateTime? UpTo { get; set; }
    public DateTime? From { get; set; }
    public int? InsuranceId { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public List<int> SupplementInsuranceIds { get; set; }
    public List<int> InsuranceIds { get; set; }
    public int CenterId { get; set; }
    public string WareHouseType { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
