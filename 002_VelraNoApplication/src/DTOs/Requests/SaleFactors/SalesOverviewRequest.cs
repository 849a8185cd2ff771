namespace VelraNo.Application.DTOs.Requests.SaleFactors;

public class SalesOverviewRequest
{
    public string? FromDate { get; set; }
    public string? ToDate { get; set; }
    public string DisableConsumableReceipts { get; set; }
    public string ResultMode { get; set; }
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
    public DateTime StartPersianDate { get; set; }
    public DateTime EndPersianDate { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public int? AccountingPersonId { get; set; }
}
