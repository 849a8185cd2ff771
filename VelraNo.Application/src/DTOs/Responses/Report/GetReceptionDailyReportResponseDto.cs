/*
 * Shapes the daily reception report: a state label with its count, grouped reception totals, and
 * per-creator and per-doctor rows of counts and received amounts.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

public class GetReceptionDailyReportResponseDto
{
    public string ReceptionState { get; set; }
    public int ReceptionStateCount { get; set; }
    public List<ReceptionDailyReportGetResponseDto> ReceptionRecords { get; set; }
    public List<GetReceptionDailyReportResponseDetailDto> List { get; set; }

    public class GetReceptionDailyReportResponseDetailDto
    {
        public int CreatorId { get; set; }
        public int DoctorId { get; set; }
        public string CreatorFullName { get; set; }
        public string DoctorFullName { get; set; }
        public int Count { get; set; }
        public long ReceivedAmount { get; set; }
    }
}

/// <summary>
/// One group of the day's receptions: how many, what they came to and what was paid.
/// </summary>
public class ReceptionDailyReportGetResponseDto
{
    /// <summary>
    /// Computes the totals once, at construction, so later changes to the list are not reflected in
    /// them.
    /// </summary>
    public ReceptionDailyReportGetResponseDto(List<VelraNo.Domain.Entities.Reception> receptions)
    {
        // A null list becomes empty, so the count and both sums come out as zero instead of
        // throwing.
        receptions ??= [];
        ReceptionCount = receptions.Count;
        // For two receptions with PayAble 100 and 250, TotalPayable is 350; TotalPaid sums Paid
        // the same way.
        TotalPayable = receptions.Sum(x => x.PayAble);
        TotalPaid = receptions.Sum(x => x.Paid);
    }

    public int ReceptionCount { get; set; }
    public long TotalPayable { get; set; }
    public long TotalPaid { get; set; }
}
