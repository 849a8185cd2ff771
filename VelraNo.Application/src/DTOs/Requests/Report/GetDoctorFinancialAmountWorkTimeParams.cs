/*
 * Date-time filters for one doctor's financial amounts and work time. IsDelete is nullable, so it
 * can stay unset.
 */
using VelraNo.Shared.AppEnums;
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetDoctorFinancialAmountWorkTimeParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public TimeSpan? FromTime { get; set; }
    public DateTime? UpTo { get; set; }
    public DateTime? From { get; set; }
    public int DoctorId { get; set; }
    public bool? IsDelete { get; set; }
}
