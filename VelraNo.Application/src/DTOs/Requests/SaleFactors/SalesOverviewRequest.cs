namespace VelraNo.Application.DTOs.Requests.SaleFactors;

public class SalesOverviewRequest
{
    public DateTime? FromDate { get; set; }
    public DateTime? ToDate { get; set; }
    public string DisableConsumableReceipts { get; set; }
    public string ResultMode { get; set; }
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
    public DateTime StartPersianDate { get; set; }
    public DateTime EndPersianDate { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public List<int?>? AccountingPersonId { get; set; }
    /// <summary>Materials whose sales sum is below this amount are left out of the material overview list.</summary>
    public long MinimumSum { get; set; }
}
